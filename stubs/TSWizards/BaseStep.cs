// Stand-in for the TSWizards library: the steps a wizard shows, and their events.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TSWizards
{
	public class ShowStepEventArgs : EventArgs
	{
	}

	public delegate void ShowStepEventHandler(object sender, ShowStepEventArgs e);

	/// <summary>
	/// One page of a wizard. Next raises ValidateStep, then shows the NextStep and raises its
	/// ShowStep; Back shows the PreviousStep.
	/// </summary>
	public class BaseStep : UserControl
	{
		protected Label Description;

		public event CancelEventHandler ValidateStep;
		public event ShowStepEventHandler ShowStep;

		public BaseStep()
		{
			Description = new Label();
			Description.Name = "Description";
			Description.SetBounds(16, 8, 440, 40);
			Controls.Add(Description);
			Size = new Size(472, 233);
		}

		public string StepTitle { get; set; }

		public string StepDescription { get; set; }

		public string NextStep { get; set; }

		public string PreviousStep { get; set; }

		/// <summary>A finished step can neither go back nor be cancelled.</summary>
		public bool IsFinished { get; set; }

		public BaseWizard Wizard { get; internal set; }

		internal bool RaiseValidateStep()
		{
			CancelEventArgs e = new CancelEventArgs();
			if (ValidateStep != null)
			{
				ValidateStep(this, e);
			}
			return !e.Cancel;
		}

		internal void RaiseShowStep()
		{
			if (ShowStep != null)
			{
				ShowStep(this, new ShowStepEventArgs());
			}
		}
	}

	/// <summary>A step inside the wizard, below the banner with the wizard's Logo.</summary>
	public class BaseInteriorStep : BaseStep
	{
		/// <summary>One line at the top: the step's own controls start below it.</summary>
		public BaseInteriorStep()
		{
			Description.SetBounds(24, 0, 424, 16);
		}
	}

	/// <summary>A first or last step, with the wizard's SideBarImage at its side.</summary>
	public class BaseExteriorStep : BaseStep
	{
		internal PictureBox sideBar;

		public BaseExteriorStep()
		{
			Description.Size = new Size(280, 80);
			sideBar = new PictureBox();
			sideBar.Dock = DockStyle.Right;
			sideBar.Width = 160;
			sideBar.SizeMode = PictureBoxSizeMode.Zoom;
			Controls.Add(sideBar);
		}
	}
}
