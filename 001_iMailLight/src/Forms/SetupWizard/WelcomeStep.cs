/*
 * First page of the setup wizard: a welcome heading and explanatory text whose final wording comes
 * from the Wizard resources. It leads to BuildCategoriesStep by name.
 */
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
	/// iMailLight Setup wizard's Welcome step
	/// </summary>
	[ComVisible(false)]
    public class WelcomeStep: BaseExteriorStep
	{
        /// <summary>
        /// Holds the explanatory text, placed at 24,104 with room for several lines.
        /// </summary>
        private System.Windows.Forms.Label label1;
        private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Only the description and the subtext come from resources. The German texts set in
		/// InitializeComponent serve as fallbacks that these assignments overwrite.
		/// </summary>
		public WelcomeStep()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
			// resources
			ResourceManager manager = new ResourceManager("iMailLight.Resources.Wizard", this.GetType().Assembly);
			base.StepDescription = manager.GetString("WelcomeStep.StepDescription");
			this.label1.Text = manager.GetString("WelcomeStep.Subtext");
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Disposes the designer container when it exists, then lets the base step release the
            // rest.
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
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();

            this.Description.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Description.Name = "Description";
            this.Description.Text = "Willkommen zum iMailLight Setup Assistenten";

            this.label1.BackColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(24, 104);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(280, 200);
            this.label1.TabIndex = 1;
            this.label1.Text = "Dieser Assistent wird Sie durch die Einrichtung von iMailLight führen. Bitte klicke" +
                "n auf Weiter um fortzufahren.";

            this.BackColor = System.Drawing.Color.White;

            
            this.Controls.Add(this.label1);
			this.Name = "WelcomeStep";
			this.NextStep = "BuildCategoriesStep";
			this.StepDescription = "Willkommen zum iMailLight Setup Assistenten";
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.Description, 0);
            this.ResumeLayout(false);
        }
		#endregion
	}
}
