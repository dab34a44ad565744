using System;
using System.Resources;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;
using System.Runtime.InteropServices;

using TSWizards;

namespace iMailLight.Forms.SetupWizard
{
	/// <summary>
	/// iMailLight setup wizard's finish step.
	/// </summary>
	[ComVisible(false)]
	public class FinishSetupStep : BaseExteriorStep
	{
        private System.ComponentModel.IContainer components = null;
		
        public FinishSetupStep()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
			// resources
			ResourceManager manager = new ResourceManager("iMailLight.Resources.Wizard", this.GetType().Assembly);
			// Resource text replaces the designer defaults; a missing key leaves the text null.
			base.StepDescription = manager.GetString("FinishSetupStep.StepDescription");
			base.StepTitle       = manager.GetString("FinishSetupStep.StepTitle");
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Description.Font = new Font("Tahoma", 12F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
			this.Description.Name = "Description";
			this.Description.Text = "Setup erfolgreich abgeschlossen";
			this.BackColor = Color.White;
			this.IsFinished = true;
			this.Name = "FinishSetupStep";
			this.NextStep = "FINISHED";
			this.StepDescription = "Setup erfolgreich abgeschlossen";
			this.StepTitle = "iMailLight Setup erfolgreich abgeschlossen.";
        }
		#endregion
	}
}
