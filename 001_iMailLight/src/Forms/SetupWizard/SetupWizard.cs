/*
 * Hosts the iMailLight setup as a TSWizards wizard that starts at WelcomeStep. The steps chain by
 * name through BuildCategoriesStep and TrainCategoriesStep to FinishSetupStep. The constructor
 * applies the logo, the sidebar images and the caption from resources, and Dispose also disposes
 * every registered step.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;
using System.Runtime.InteropServices;

using TSWizards;

namespace iMailLight.Forms.SetupWizard
{
	/// <summary>
	/// iMailLight Setup wizard
	/// </summary>
	[ComVisible(false)]
    public partial class SetupWizard: BaseWizard
	{
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		private System.ComponentModel.IContainer components = null;

		public SetupWizard()
		{
			InitializeComponent();
			ResourceManager manager = new ResourceManager("iMailLight.Resources.Wizard", this.GetType().Assembly);
			// Applied after InitializeComponent, so these resources override the designer's
			// defaults, including the window text.
			base.Logo        = (Image)manager.GetObject("logo_tallevex");
			base.SideBarImage= (Image)manager.GetObject("sidebarlogo");
			base.SideBarLogo = (Image)manager.GetObject("sidebarmini");
			this.Text        = manager.GetString("setupCaption");
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                log.Debug("Disposing SetupWizard...");
                if (components != null)
                    components.Dispose();
                // dispose all steps => the wizard won't do this!
                foreach (BaseStep step in Steps.Values)
                    step.Dispose();
            }
            base.Dispose(disposing);
        }
		#region Windows Form Designer generated code

		/// <summary>
		/// Fixes the client area at 488 by 354 pixels (317 plus 37) and disables closing and the
		/// minimize and maximize boxes. It also hooks the LoadSteps event.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SetupWizard));  
			System.Resources.ResourceManager globalResources = new System.Resources.ResourceManager("iMailLight.Resources.Global",this.GetType().Assembly);
			// 
			// wizardTop
			// 
			this.wizardTop.Name = "wizardTop";
			this.cancel.Name = "cancel";
			this.back.Name = "back";
			this.next.Name = "next";
			this.panelStep.BackColor = Color.White;
			this.panelStep.DockPadding.All = 8;
			this.panelStep.Location = new System.Drawing.Point(0, 66);
			this.panelStep.Name = "panelStep";
			this.panelStep.Size = new System.Drawing.Size(488, 249);
			// 
			// this
			// 
			this.AllowClose = TSWizards.AllowClose.No;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(488, 317+37);
			this.FirstStepName = "WelcomeStep";
			this.Icon = (System.Drawing.Icon)globalResources.GetObject("iMailLight.ico");
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SetupWizard";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "iMailLight Setup";
            this.LoadSteps += new EventHandler(SetupWizard_LoadSteps);
		}
		#endregion
    }
}
