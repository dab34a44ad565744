/*
 * Shows an exception in a fixed modal dialog, with its message in a label and its full text in a
 * read-only scrolling box. Publish logs the exception before showing it.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

using log4net;

namespace iMailLight.Forms
{
	/// <summary>
	/// Zeigt eine Ausnahme modal mit Meldung und Details an und protokolliert sie.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ErrorForm : System.Windows.Forms.Form
	{
		private static readonly ILog Logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

		private System.Windows.Forms.Label messageLabel;
		private System.Windows.Forms.TextBox detailsTextBox;
		private System.Windows.Forms.Button okButton;

		public ErrorForm(Exception e)
		{
			InitializeComponent();
			this.messageLabel.Text = e.Message;
			// ToString adds the exception type, inner exceptions and stack trace to the message.
			this.detailsTextBox.Text = e.ToString();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.messageLabel = new System.Windows.Forms.Label();
			this.detailsTextBox = new System.Windows.Forms.TextBox();
			this.okButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// messageLabel
			// 
			this.messageLabel.Location = new System.Drawing.Point(8, 8);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(416, 40);
			this.messageLabel.TabIndex = 0;
			// 
			// detailsTextBox
			// 
			this.detailsTextBox.Location = new System.Drawing.Point(8, 56);
			this.detailsTextBox.Multiline = true;
			this.detailsTextBox.Name = "detailsTextBox";
			this.detailsTextBox.ReadOnly = true;
			this.detailsTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.detailsTextBox.Size = new System.Drawing.Size(416, 160);
			this.detailsTextBox.TabIndex = 1;
			this.detailsTextBox.WordWrap = false;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(349, 224);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 2;
			this.okButton.Text = "OK";
			// 
			// ErrorForm
			// 
			this.AcceptButton = this.okButton;
			this.CancelButton = this.okButton;
			this.ClientSize = new System.Drawing.Size(432, 256);
			this.Controls.Add(this.messageLabel);
			this.Controls.Add(this.detailsTextBox);
			this.Controls.Add(this.okButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ErrorForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "iMailLight Fehler";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Protokolliert die Ausnahme und zeigt sie modal ueber dem aktiven Fenster an.
		/// </summary>
		/// <param name="e">Die aufgetretene Ausnahme.</param>
		public static void Publish(Exception e)
		{
			Logger.Error(e.Message, e);
			using(ErrorForm form = new ErrorForm(e))
			{
				// ShowDialog does not dispose the form, so the using block disposes it once the
				// dialog closes.
				form.ShowDialog(iMailLight.Util.ActiveWindow.Active);
			}
		}
	}
}
