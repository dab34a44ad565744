/*
 * First interior step of the setup wizard, where the user builds the categories that will later be
 * trained. It adds a CategoryChooser in code, seeds it with the default inbox, and loads localized
 * texts from the Wizard resources. Its validation handler refuses to move on with fewer than two
 * categories. TrainCategoriesStep then reads the result through the Categories property.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using TSWizards;
using iText.Knowledge;
using iMailLight.Forms;

namespace iMailLight.Forms.SetupWizard
{
	/// <summary>
	/// iMailLight setup wizard step for building initial categories.
	/// </summary>
	[ComVisible(false)]
	public class BuildCategoriesStep : BaseInteriorStep
	{
        private System.Resources.ResourceManager Resources = null;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Created in the constructor rather than in InitializeComponent, and placed at 24,16 in a
        /// 424 by 208 area of the step.
        /// </summary>
        private CategoryChooser categoryChooser1;
        /// <summary>
        /// Warning text and caption shown when validation fails, loaded once from resources.
        /// </summary>
        private string message = null, caption = null;

        public BuildCategoriesStep()
		{
			InitializeComponent();
            categoryChooser1 = new CategoryChooser();
			this.categoryChooser1.Location		= new System.Drawing.Point(24,16);
			this.categoryChooser1.Name	= "categoryChooser1";
			this.categoryChooser1.Size	= new System.Drawing.Size(424, 208);
			this.categoryChooser1.TabIndex = 1;
            base.Controls.Add(this.categoryChooser1);
			// resources
			Resources = new ResourceManager("iMailLight.Resources.Wizard", this.GetType().Assembly);
			// Runs after InitializeComponent, so these resource strings replace the German
			// defaults set there.
			base.StepDescription = Resources.GetString("BuildCategoriesStep.StepDescription");
			base.StepTitle		 = Resources.GetString("BuildCategoriesStep.StepTitle");
            message = Resources.GetString("BuildCategoriesStep.Validate.Text");
            caption = Resources.GetString("BuildCategoriesStep.Validate.Caption");
            // Seeds the chooser with the default inbox, so one category may already exist when the
            // step first appears.
            categoryChooser1.AddDefaultInbox();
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

        /// <summary>
        /// Read by TrainCategoriesStep, which looks this step up by name and trains on what the
        /// user chose here.
        /// </summary>
        public Categories Categories
        {
            get { return categoryChooser1.Categories; }
        }

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BuildCategoriesStep));
            //
            // BuildCategoriesStep
            //
            this.SuspendLayout();
            this.Description.Name = "Description";
            this.Description.Text = "Bitte erstellen Sie zwei oder mehr Kategorien, die iMailLight erkennen soll.";
            this.Name = "BuildCategoriesStep";
            this.NextStep = "TrainCategoriesStep";
            this.PreviousStep = "WelcomeStep";
            this.StepDescription = "Bitte erstellen Sie zwei oder mehr Kategorien, die iMailLight erkennen soll.";
            this.StepTitle = "Kategorien erstellen";
            this.ValidateStep += new System.ComponentModel.CancelEventHandler(this.BuildCategoriesStep_ValidateStep);
            this.ResumeLayout(false);
		}
		#endregion

        /// <summary>
        /// Setting Cancel keeps the wizard on this step. With one category, for example, the
        /// warning is shown and the user stays here; with two or more, nothing happens and
        /// navigation goes on.
        /// </summary>
        private void BuildCategoriesStep_ValidateStep(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // at least 2 categories!
            if (categoryChooser1.Count<2)
            {
                MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
            }
        }
    }
}
