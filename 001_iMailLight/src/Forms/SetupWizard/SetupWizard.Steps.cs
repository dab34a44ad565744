using System;

namespace iMailLight.Forms.SetupWizard
{
	public partial class SetupWizard
	{
		/// <summary>
		/// Adds the steps under the names their NextStep, PreviousStep and GetStep use.
		/// </summary>
		private void SetupWizard_LoadSteps(object sender, EventArgs e)
		{
			this.Steps.Add("WelcomeStep", new WelcomeStep());
			this.Steps.Add("BuildCategoriesStep", new BuildCategoriesStep());
			this.Steps.Add("TrainCategoriesStep", new TrainCategoriesStep());
			this.Steps.Add("FinishSetupStep", new FinishSetupStep());
		}
	}
}
