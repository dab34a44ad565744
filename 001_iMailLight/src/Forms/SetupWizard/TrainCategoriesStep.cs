/*
 * Wizard step that trains an OutlookCategoriser on the categories chosen in BuildCategoriesStep as
 * soon as the step is shown, then moves straight on to FinishSetupStep. Training runs
 * synchronously on the UI thread. The two progress handlers pump pending window messages and move
 * one bar for loading mail and one for training.
 */
using System.Resources;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

using TSWizards;
using iMailLight.Model;
using iText.Knowledge;

namespace iMailLight.Forms.SetupWizard
{
	/// <summary>
	/// Setup wizard step that trains the categoriser.
	/// </summary>
	[ComVisible(false)]
    public class TrainCategoriesStep : BaseInteriorStep
	{
        private System.Windows.Forms.ProgressBar emailLoadProgressBar;
        private System.Windows.Forms.ProgressBar trainingProgressBar;
        private System.Windows.Forms.Label emailLoadLabel;
        private System.Windows.Forms.Label trainingLabel;
        private IContainer components = null;

        /// <summary>
        /// Resource strings set after InitializeComponent replace its German label, title and
        /// description texts.
        /// </summary>
        public TrainCategoriesStep()
		{
			// This call is required by the Windows Forms Designer.
			InitializeComponent();

			// resources
			ResourceManager manager = new ResourceManager("iMailLight.Resources.Wizard", this.GetType().Assembly);
			base.StepDescription = manager.GetString("TrainCategoriesStep.StepDescription");
			base.StepTitle       = manager.GetString("TrainCategoriesStep.StepTitle");
            this.emailLoadLabel.Text = manager.GetString("TrainCategoriesStep.emailLoadLabel");
            this.trainingLabel.Text  = manager.GetString("TrainCategoriesStep.trainingLabel");
        }

		#region Component Designer generated code
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.emailLoadProgressBar = new System.Windows.Forms.ProgressBar();
            this.trainingProgressBar  = new System.Windows.Forms.ProgressBar();
            this.emailLoadLabel       = new System.Windows.Forms.Label();
            this.trainingLabel        = new System.Windows.Forms.Label();
            this.SuspendLayout();
 
            this.Description.Name = "Description";
            this.Description.Text = "iMailLight lernt jetzt aus den E-Mails in den angegebenen Kategorien";
 
            this.emailLoadProgressBar.Location = new System.Drawing.Point(24, 64);
            this.emailLoadProgressBar.Name = "emailLoadProgressBar";
            this.emailLoadProgressBar.Size = new System.Drawing.Size(424, 23);
            this.emailLoadProgressBar.TabIndex = 1;
 
            this.trainingProgressBar.Location = new System.Drawing.Point(24, 152);
            this.trainingProgressBar.Name = "trainingProgressBar";
            this.trainingProgressBar.Size = new System.Drawing.Size(424, 23);
            this.trainingProgressBar.TabIndex = 2;
 
            this.emailLoadLabel.Location = new System.Drawing.Point(24, 48);
            this.emailLoadLabel.Name = "emailLoadLabel";
            this.emailLoadLabel.Size = new System.Drawing.Size(288, 23);
            this.emailLoadLabel.TabIndex = 3;
            this.emailLoadLabel.Text = "Lese E-Mails ein...";

            this.trainingLabel.Location = new System.Drawing.Point(24, 136);
            this.trainingLabel.Name = "trainingLabel";
            this.trainingLabel.Size = new System.Drawing.Size(288, 23);
            this.trainingLabel.TabIndex = 4;
            this.trainingLabel.Text = "Trainiere iText Engine...";
 
            this.Controls.Add(this.trainingProgressBar);
            this.Controls.Add(this.emailLoadProgressBar);
            this.Controls.Add(this.trainingLabel);
            this.Controls.Add(this.emailLoadLabel);
            this.Name = "TrainCategoriesStep";
            this.StepDescription = "iMailLight lernt jetzt aus den E-Mails in den angegebenen Kategorien";
            this.StepTitle = "Initiales Training";
            this.ShowStep += new TSWizards.ShowStepEventHandler(this.TrainCategoriesStep_ShowStep);
            this.Controls.SetChildIndex(this.emailLoadLabel, 0);
            this.Controls.SetChildIndex(this.trainingLabel, 0);
            this.Controls.SetChildIndex(this.Description, 0);
            this.Controls.SetChildIndex(this.emailLoadProgressBar, 0);
            this.Controls.SetChildIndex(this.trainingProgressBar, 0);
            this.ResumeLayout(false);
        }
		#endregion

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Fetches the category step by its name from the wizard, so that step must be registered
        /// under "BuildCategoriesStep". Both progress handlers are attached before ReTrain so that
        /// every update reaches the bars.
        /// </summary>
        private void TrainCategories()
        {
            BuildCategoriesStep buildCategories = (BuildCategoriesStep)this.Wizard.GetStep("BuildCategoriesStep");
            
            Categories categories = buildCategories.Categories;

            OutlookCategoriser categoriser = new OutlookCategoriser();

            // attach event handler
            categoriser.LoadProcess += new ProgressUpdateHandler(HandleLoadProgress);
            categoriser.TrainingProcess += new ProgressUpdateHandler(HandleTrainingProgress);

            categoriser.ReTrain(categories);
        }

        /// <summary>
        /// Training starts as soon as the step appears and blocks until it completes. The wait
        /// cursor covers that time, and afterwards the wizard advances by itself without the user
        /// pressing Next.
        /// </summary>
        private void TrainCategoriesStep_ShowStep(object sender, TSWizards.ShowStepEventArgs e)
        {
            this.Wizard.Cursor = Cursors.WaitCursor;

            // Train the categoriser with the chosen categories.
            TrainCategories();

            // Return the cursor back to default
            this.Wizard.Cursor = Cursors.Default;

            // Specify the next step to display.
            NextStep = "FinishSetupStep";

            // Move to the next step.
            Wizard.MoveNext();
        }

        /// <summary>
        /// DoEvents lets the form repaint while the synchronous training holds the UI thread. The
        /// cast drops any fraction, and the value must stay within the bar's default 0 to 100
        /// range, or setting it throws.
        /// </summary>
        private void HandleLoadProgress(ProgressEventArgs e)
        {
            Application.DoEvents();
            emailLoadProgressBar.Value = (int)e.Percent;
        }

        /// <summary>
        /// Same pattern for the training bar: pump pending messages, then show the percentage.
        /// </summary>
        private void HandleTrainingProgress(ProgressEventArgs e)
        {
            Application.DoEvents();
            trainingProgressBar.Value = (int)e.Percent;
        }
	}
}
