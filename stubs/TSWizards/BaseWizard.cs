// Stand-in for the TSWizards library: the wizard form, which shows its named steps one at a time
// below a banner, with Back, Next and Cancel buttons.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace TSWizards
{
	/// <summary>
	/// Whether the user may close the wizard from its title bar.
	/// </summary>
	public enum AllowClose
	{
		Yes,
		No
	}

	/// <summary>
	/// A wizard form. Its steps are added by name in the LoadSteps event
	/// (Steps.Add("name", step)); the FirstStepName step is shown first.
	/// </summary>
	public class BaseWizard : Form
	{
		protected Panel wizardTop;
		protected Panel panelStep;
		protected Button back;
		protected Button next;
		protected Button cancel;
		private PictureBox topImage;
		private Label topText;
		private Hashtable steps = new Hashtable();
		private BaseStep current;
		private bool ending = false;

		/// <summary>Raised when the wizard loads: the handler adds the steps to Steps.</summary>
		public event EventHandler LoadSteps;

		public BaseWizard()
		{
			topImage = new PictureBox();
			topImage.Dock = DockStyle.Right;
			topImage.Width = 64;
			topImage.SizeMode = PictureBoxSizeMode.Zoom;
			topText = new Label();
			topText.Dock = DockStyle.Fill;
			topText.Padding = new Padding(8);
			wizardTop = new Panel();
			wizardTop.BackColor = Color.White;
			wizardTop.SetBounds(0, 0, 488, 64);
			wizardTop.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			wizardTop.Controls.Add(topText);
			wizardTop.Controls.Add(topImage);
			panelStep = new Panel();
			panelStep.SetBounds(0, 66, 488, 249);
			panelStep.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			back = NewButton("< Back", 232);
			next = NewButton("Next >", 312);
			cancel = NewButton("Cancel", 400);
			back.Click += delegate { ShowStep(current.PreviousStep); };
			next.Click += delegate { MoveNext(); };
			cancel.Click += delegate { End(DialogResult.Cancel); };
			ClientSize = new Size(488, 354);
			Controls.AddRange(new Control[] { wizardTop, panelStep, back, next, cancel });
		}

		private Button NewButton(string text, int x)
		{
			Button button = new Button();
			button.Text = text;
			button.SetBounds(x, 322, 75, 23);
			button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			return button;
		}

		/// <summary>Banner image beside interior steps.</summary>
		public Image Logo { get; set; }

		/// <summary>Image at the side of exterior steps.</summary>
		public Image SideBarImage { get; set; }

		/// <summary>Banner image beside exterior steps.</summary>
		public Image SideBarLogo { get; set; }

		public AllowClose AllowClose { get; set; }

		public string FirstStepName { get; set; }

		/// <summary>The steps by name (string -> BaseStep). The wizard does not dispose them.</summary>
		public Hashtable Steps
		{
			get { return steps; }
		}

		public BaseStep GetStep(string name)
		{
			return (BaseStep)steps[name];
		}

		/// <summary>
		/// Validates the current step; unless that is cancelled, shows its NextStep or, for
		/// "FINISHED", closes the wizard with OK.
		/// </summary>
		public void MoveNext()
		{
			if (!current.RaiseValidateStep())
			{
				return;
			}
			if (current.NextStep == "FINISHED")
			{
				End(DialogResult.OK);
			}
			else
			{
				ShowStep(current.NextStep);
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			if (LoadSteps != null)
			{
				LoadSteps(this, EventArgs.Empty);
			}
			foreach (BaseStep step in steps.Values)
			{
				step.Wizard = this;
			}
			ShowStep(FirstStepName);
			base.OnLoad(e);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (AllowClose == AllowClose.No && !ending)
			{
				e.Cancel = true;
			}
			base.OnFormClosing(e);
		}

		private void End(DialogResult result)
		{
			ending = true;
			DialogResult = result;
		}

		private void ShowStep(string name)
		{
			current = GetStep(name);
			panelStep.Controls.Clear();
			current.Dock = DockStyle.Fill;
			panelStep.Controls.Add(current);
			BaseExteriorStep exterior = current as BaseExteriorStep;
			if (exterior != null)
			{
				exterior.sideBar.Image = SideBarImage;
			}
			topImage.Image = exterior != null ? SideBarLogo : Logo;
			topText.Text = current.StepTitle + "\n" + current.StepDescription;
			back.Enabled = !string.IsNullOrEmpty(current.PreviousStep) && !current.IsFinished;
			cancel.Enabled = !current.IsFinished;
			next.Text = current.NextStep == "FINISHED" ? "Finish" : "Next >";
			// raised last: a step may move on from here
			current.RaiseShowStep();
		}
	}
}
