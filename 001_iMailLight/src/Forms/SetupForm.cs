/*
 * Setup dialog for the categoriser, built from four tabs: categories, statistics, extended options
 * and an about page. The constructor localises every caption from the Global resources and loads
 * the stop words and the three processing flags into controls. It passes the categoriser's
 * categories to a CategoryChooser and fills the statistics list. On OK, the edited values are
 * written back to the categoriser and the shared Configuration. The categoriser is retrained when
 * categories or stop words changed, and only if at least two categories remain. The configuration
 * is then saved and the dialog closes with an OK result.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using iText.Knowledge;
using iMailLight.Model;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace iMailLight.Forms
{
	/// <summary>
	/// iMailLight Setup Dialog
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	internal class SetupForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel bottomPanel;
        private TabControl optionsTabControl;
		private System.Windows.Forms.TabPage categoriesTabPage;
		private System.Windows.Forms.Label versionLabel;
		private System.Windows.Forms.TabPage aboutTabPage;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		/// <summary>
		/// The categoriser being configured, kept so the statistics view and the OK handler can
		/// read and update its categories and stop words.
		/// </summary>
		private OutlookCategoriser m_OutlookCategoriser = null;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Created on each OK click and used only for the validation message box.
		/// </summary>
		private System.Resources.ResourceManager res_man = null;
		private TabPage extendedTabPage;
		private Label aboutHeaderLabel;
		private Label label1;
		private Label label2;
		private Label label3;
		private Label label4;
		private LinkLabel linkLabel2;
		private LinkLabel linkLabel3;
		private Label homepageLabelLabel;
		private Panel logoPanel;
		private GroupBox stopWordsGroupBox;
		private TextBox stopWordsTextBox;
		private GroupBox processEmailsGroupBox;
		private CheckBox stripSignatureCheckBox;
		private CheckBox stripHtmlCheckBox;
		private CheckBox useSubjectCheckBox;
		private TabPage statisticTabPage;
		/// <summary>
		/// Created in the constructor rather than in InitializeComponent, so it is added to the
		/// categories tab by hand after the designer layout runs.
		/// </summary>
		private CategoryChooser categoryChooser;
		private ListView statisticListView;
		private Button resetStatisticButton;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private ColumnHeader columnHeader3;
		private ColumnHeader columnHeader4;
		private ColumnHeader columnHeader5;
        private Label frameworkLabel;

		public SetupForm(OutlookCategoriser outlookCategoriser)
		{
			InitializeComponent();

			// Add the CategoryChooser control
			this.categoryChooser = new CategoryChooser();
			// Filling the tab page lets the chooser resize with the dialog.
			this.categoryChooser.Dock = DockStyle.Fill;
			this.categoryChooser.Name = "categoryChooser";
			this.categoriesTabPage.Controls.Add(this.categoryChooser);

			System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("iMailLight.Resources.Global", this.GetType().Assembly);
			this.Icon = (Icon) resourceManager.GetObject("iMailLight.ico");
			this.Text = resourceManager.GetString("setupForm.Title");
			this.okButton.Text = resourceManager.GetString("global.okButton");
			this.cancelButton.Text = resourceManager.GetString("global.cancelButton");
			this.categoriesTabPage.Text = resourceManager.GetString("setupForm.categoriesTabPage");
			this.extendedTabPage.Text = resourceManager.GetString("setupForm.extendedTabPage");
			this.statisticTabPage.Text = resourceManager.GetString("setupForm.statisticTabPage");
			this.resetStatisticButton.Text = resourceManager.GetString("setupForm.resetStatisticButton");
			this.aboutTabPage.Text = resourceManager.GetString("setupForm.aboutTabPage");

			this.logoPanel.BackgroundImage = (Bitmap) resourceManager.GetObject("setupForm.aboutTabPage.Logo");
			
			this.processEmailsGroupBox.Text = resourceManager.GetString("setupForm.processEmailsGroupBox");
			this.stripSignatureCheckBox.Text = resourceManager.GetString("setupForm.stripSignatureCheckBox");
			this.stripHtmlCheckBox.Text = resourceManager.GetString("setupForm.stripHtmlCheckBox");
			this.useSubjectCheckBox.Text = resourceManager.GetString("setupForm.useSubjectCheckBox");
			this.stopWordsGroupBox.Text = resourceManager.GetString("setupForm.stopWordsGroupBox");

			this.columnHeader1.Text = resourceManager.GetString("setupForm.columnHeader1");
			this.columnHeader2.Text = resourceManager.GetString("setupForm.columnHeader2");
			this.columnHeader3.Text = resourceManager.GetString("setupForm.columnHeader3");
			this.columnHeader4.Text = resourceManager.GetString("setupForm.columnHeader4");
			this.columnHeader5.Text = resourceManager.GetString("setupForm.columnHeader5");

			this.label2.Text = resourceManager.GetString("setupForm.label2");
			this.label3.Text = resourceManager.GetString("setupForm.label3");
			this.label4.Text = resourceManager.GetString("setupForm.label4");
			this.linkLabel2.Text = resourceManager.GetString("setupForm.linkLabel2");
			this.linkLabel3.Text = resourceManager.GetString("setupForm.linkLabel3");
			this.homepageLabelLabel.Text = resourceManager.GetString("setupForm.homepageLabelLabel");
			this.aboutHeaderLabel.Text = resourceManager.GetString("setupForm.aboutHeaderLabel");
           
			// Shows the version of the assembly holding this form, and the next line shows the
			// version of the running runtime.
			this.versionLabel.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
            this.frameworkLabel.Text = "Framework " + Environment.Version.ToString();

			Configuration config = Configuration.GetInstance();
			
			// Stop words are read from the parameter, before the field is assigned, and shown as
			// one comma-separated line.
			this.stopWordsTextBox.Text = this.GetWordList(outlookCategoriser.StopWords);
			this.useSubjectCheckBox.Checked = config.UseSubject;
			this.stripHtmlCheckBox.Checked = config.StripHtml;
			this.stripSignatureCheckBox.Checked = config.StripSignature;
			
			this.categoryChooser.ShowManualTraining = true;
			
			// Must be assigned before updateStatisticView runs, because that method enumerates
			// this field's categories.
			this.m_OutlookCategoriser = outlookCategoriser;
			this.categoryChooser.Categories = outlookCategoriser.Categories;

			this.updateStatisticView();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
	
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.bottomPanel = new System.Windows.Forms.Panel();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.optionsTabControl = new TabControl();
			this.categoriesTabPage = new System.Windows.Forms.TabPage();
			this.extendedTabPage = new TabPage();
			this.processEmailsGroupBox = new GroupBox();
			this.stripSignatureCheckBox = new CheckBox();
			this.stripHtmlCheckBox = new CheckBox();
			this.useSubjectCheckBox = new CheckBox();
			this.stopWordsGroupBox = new GroupBox();
			this.stopWordsTextBox = new TextBox();
			this.statisticTabPage = new TabPage();
			this.resetStatisticButton = new Button();
			this.statisticListView = new ListView();
			this.columnHeader1 = new ColumnHeader();
			this.columnHeader2 = new ColumnHeader();
			this.columnHeader3 = new ColumnHeader();
			this.columnHeader4 = new ColumnHeader();
			this.columnHeader5 = new ColumnHeader();
			this.aboutTabPage = new System.Windows.Forms.TabPage();
            this.frameworkLabel = new Label();
			this.label4 = new Label();
			this.linkLabel3 = new LinkLabel();
			this.linkLabel2 = new LinkLabel();
			this.label3 = new Label();
			this.label2 = new Label();
			this.label1 = new Label();
			this.logoPanel = new Panel();
			this.homepageLabelLabel = new Label();
			this.aboutHeaderLabel = new Label();
			this.versionLabel = new System.Windows.Forms.Label();
            this.bottomPanel.SuspendLayout();
            this.optionsTabControl.SuspendLayout();
            this.extendedTabPage.SuspendLayout();
            this.processEmailsGroupBox.SuspendLayout();
            this.stopWordsGroupBox.SuspendLayout();
            this.statisticTabPage.SuspendLayout();
            this.aboutTabPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// bottomPanel
			// 
			this.bottomPanel.Controls.Add(this.okButton);
			this.bottomPanel.Controls.Add(this.cancelButton);
			this.bottomPanel.Dock = DockStyle.Bottom;
			this.bottomPanel.Location = new System.Drawing.Point(0, 283);
			this.bottomPanel.Name = "bottomPanel";
			this.bottomPanel.Size = new System.Drawing.Size(514, 40);
			this.bottomPanel.TabIndex = 1;
			// 
			// okButton
			// 
			this.okButton.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.okButton.Location = new System.Drawing.Point(352, 8);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(432, 8);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "&Abbrechen";
			// 
			// optionsTabControl
			// 
			this.optionsTabControl.Controls.Add(this.categoriesTabPage);
			this.optionsTabControl.Controls.Add(this.statisticTabPage);
			this.optionsTabControl.Controls.Add(this.extendedTabPage);
			this.optionsTabControl.Controls.Add(this.aboutTabPage);
			this.optionsTabControl.Dock = DockStyle.Fill;
			this.optionsTabControl.Location = new System.Drawing.Point(0, 0);
			this.optionsTabControl.Name = "optionsTabControl";
			this.optionsTabControl.SelectedIndex = 0;
			this.optionsTabControl.Size = new System.Drawing.Size(514, 283);
			this.optionsTabControl.TabIndex = 0;
			// 
			// categoriesTabPage
			// 
			this.categoriesTabPage.Location = new System.Drawing.Point(4, 22);
			this.categoriesTabPage.Name = "categoriesTabPage";
			this.categoriesTabPage.Size = new System.Drawing.Size(506, 257);
			this.categoriesTabPage.TabIndex = 0;
			this.categoriesTabPage.Text = "Kategorien";
			this.categoriesTabPage.Click += new System.EventHandler(this.categoriesTabPage_Click);
			// 
			// extendedTabPage
			// 
			this.extendedTabPage.Controls.Add(this.processEmailsGroupBox);
			this.extendedTabPage.Controls.Add(this.stopWordsGroupBox);
			this.extendedTabPage.Location = new System.Drawing.Point(4, 22);
			this.extendedTabPage.Name = "extendedTabPage";
			this.extendedTabPage.Size = new System.Drawing.Size(506, 257);
			this.extendedTabPage.TabIndex = 2;
			this.extendedTabPage.Text = "Erweiterte Optionen";
			// 
			// processEmailsGroupBox
			// 
			this.processEmailsGroupBox.Controls.Add(this.stripSignatureCheckBox);
			this.processEmailsGroupBox.Controls.Add(this.stripHtmlCheckBox);
			this.processEmailsGroupBox.Controls.Add(this.useSubjectCheckBox);
			this.processEmailsGroupBox.Location = new System.Drawing.Point(16, 152);
			this.processEmailsGroupBox.Name = "processEmailsGroupBox";
			this.processEmailsGroupBox.Size = new System.Drawing.Size(472, 96);
			this.processEmailsGroupBox.TabIndex = 1;
			this.processEmailsGroupBox.TabStop = false;
			this.processEmailsGroupBox.Text = "E-Mail Verarbeitung";
			// 
			// stripSignatureCheckBox
			// 
			this.stripSignatureCheckBox.Location = new System.Drawing.Point(16, 64);
			this.stripSignatureCheckBox.Name = "stripSignatureCheckBox";
			this.stripSignatureCheckBox.Size = new System.Drawing.Size(400, 24);
			this.stripSignatureCheckBox.TabIndex = 2;
			this.stripSignatureCheckBox.Text = "Signatur nicht auswerten";
			// 
			// stripHtmlCheckBox
			// 
			this.stripHtmlCheckBox.Location = new System.Drawing.Point(16, 40);
			this.stripHtmlCheckBox.Name = "stripHtmlCheckBox";
			this.stripHtmlCheckBox.Size = new System.Drawing.Size(400, 24);
			this.stripHtmlCheckBox.TabIndex = 1;
			this.stripHtmlCheckBox.Text = "HTML Tags nicht auswerten";
			// 
			// useSubjectCheckBox
			// 
			this.useSubjectCheckBox.Location = new System.Drawing.Point(16, 16);
			this.useSubjectCheckBox.Name = "useSubjectCheckBox";
			this.useSubjectCheckBox.Size = new System.Drawing.Size(400, 24);
			this.useSubjectCheckBox.TabIndex = 0;
			this.useSubjectCheckBox.Text = "E-Mail Betreff auswerten";
			// 
			// stopWordsGroupBox
			// 
			this.stopWordsGroupBox.Controls.Add(this.stopWordsTextBox);
			this.stopWordsGroupBox.Location = new System.Drawing.Point(16, 8);
			this.stopWordsGroupBox.Name = "stopWordsGroupBox";
			this.stopWordsGroupBox.Size = new System.Drawing.Size(472, 128);
			this.stopWordsGroupBox.TabIndex = 0;
			this.stopWordsGroupBox.TabStop = false;
			this.stopWordsGroupBox.Text = "Nicht relevante Wörter";
			// 
			// stopWordsTextBox
			// 
			this.stopWordsTextBox.Dock = DockStyle.Fill;
			this.stopWordsTextBox.Location = new System.Drawing.Point(3, 16);
			this.stopWordsTextBox.Multiline = true;
			this.stopWordsTextBox.Name = "stopWordsTextBox";
			this.stopWordsTextBox.ScrollBars = ScrollBars.Vertical;
			this.stopWordsTextBox.Size = new System.Drawing.Size(466, 109);
			this.stopWordsTextBox.TabIndex = 0;
			this.stopWordsTextBox.Text = "textBox1";
			// 
			// statisticTabPage
			// 
			this.statisticTabPage.Controls.Add(this.resetStatisticButton);
			this.statisticTabPage.Controls.Add(this.statisticListView);
			this.statisticTabPage.Location = new System.Drawing.Point(4, 22);
			this.statisticTabPage.Name = "statisticTabPage";
			this.statisticTabPage.Size = new System.Drawing.Size(506, 257);
			this.statisticTabPage.TabIndex = 3;
			this.statisticTabPage.Text = "Statistik";
			// 
			// resetStatisticButton
			// 
			this.resetStatisticButton.Location = new System.Drawing.Point(328, 224);
			this.resetStatisticButton.Name = "resetStatisticButton";
			this.resetStatisticButton.Size = new System.Drawing.Size(160, 23);
			this.resetStatisticButton.TabIndex = 1;
			this.resetStatisticButton.Text = "resetStatisticButton";
			this.resetStatisticButton.Click += new System.EventHandler(this.resetStatisticButton_Click);
			// 
			// statisticListView
			// 
			this.statisticListView.Columns.AddRange(new ColumnHeader[] {
																														 this.columnHeader1,
																														 this.columnHeader2,
																														 this.columnHeader3,
																														 this.columnHeader4,
																														 this.columnHeader5});
			this.statisticListView.Location = new System.Drawing.Point(16, 16);
			this.statisticListView.Name = "statisticListView";
			this.statisticListView.Size = new System.Drawing.Size(472, 200);
			this.statisticListView.TabIndex = 0;
			this.statisticListView.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Kategorie";
			this.columnHeader1.Width = 130;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Trainingsmenge";
			this.columnHeader2.Width = 90;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Richtig";
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Falsch";
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "Genauigkeit";
			this.columnHeader5.Width = 80;
			// 
			// aboutTabPage
			// 
			this.aboutTabPage.BackColor = System.Drawing.Color.White;
			this.aboutTabPage.Controls.Add(this.frameworkLabel);
			this.aboutTabPage.Controls.Add(this.label4);
			this.aboutTabPage.Controls.Add(this.linkLabel3);
			this.aboutTabPage.Controls.Add(this.linkLabel2);
			this.aboutTabPage.Controls.Add(this.label3);
			this.aboutTabPage.Controls.Add(this.label2);
			this.aboutTabPage.Controls.Add(this.label1);
			this.aboutTabPage.Controls.Add(this.logoPanel);
			this.aboutTabPage.Controls.Add(this.homepageLabelLabel);
			this.aboutTabPage.Controls.Add(this.aboutHeaderLabel);
			this.aboutTabPage.Controls.Add(this.versionLabel);
			this.aboutTabPage.Location = new System.Drawing.Point(4, 22);
			this.aboutTabPage.Name = "aboutTabPage";
			this.aboutTabPage.Size = new System.Drawing.Size(506, 257);
			this.aboutTabPage.TabIndex = 1;
			this.aboutTabPage.Text = "Informationen";
			// 
			// frameworkLabel
			// 
			this.frameworkLabel.Location = new System.Drawing.Point(176, 232);
			this.frameworkLabel.Name = "frameworkLabel";
			this.frameworkLabel.Size = new System.Drawing.Size(248, 16);
			this.frameworkLabel.TabIndex = 9;
			this.frameworkLabel.Text = "frameworkLabel";
			this.frameworkLabel.TextAlign = ContentAlignment.BottomLeft;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(232, 192);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(64, 23);
			this.label4.TabIndex = 7;
			this.label4.Text = "3/2005";
			// 
			// linkLabel3
			// 
			this.linkLabel3.Location = new System.Drawing.Point(352, 176);
			this.linkLabel3.Name = "linkLabel3";
			this.linkLabel3.Size = new System.Drawing.Size(136, 23);
			this.linkLabel3.TabIndex = 4;
			this.linkLabel3.TabStop = true;
			this.linkLabel3.Text = "http://www.imaillight.example";
			this.linkLabel3.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel3_LinkClicked);
			// 
			// linkLabel2
			// 
			this.linkLabel2.Location = new System.Drawing.Point(352, 152);
			this.linkLabel2.Name = "linkLabel2";
			this.linkLabel2.Size = new System.Drawing.Size(136, 23);
			this.linkLabel2.TabIndex = 3;
			this.linkLabel2.TabStop = true;
			this.linkLabel2.Text = "http://www.tallevex.example";
			this.linkLabel2.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(216, 40);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(280, 112);
			this.label3.TabIndex = 2;
			this.label3.Text = "iMailLight ist ein voll funktionsfähiges Werkzeug zur automatischen Kategorisieru" +
				"ng von E-Mails. iMailLight ist ausschließlich für den privaten Gebrauch vorgesehen. " +
				"Für den professionellen Einsatz in öffentlichen Einrichtungen und Unternehmen, d" +
				"ie mehr als 5.000 E-Mails pro Monat erhalten, empfehlen wir den Einsatz von " +
				"tallevex iMAIL (TM). Weitere Informationen unter:";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(168, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(64, 23);
			this.label2.TabIndex = 1;
			this.label2.Text = "Hinweis:";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(176, 192);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 16);
			this.label1.TabIndex = 6;
			this.label1.Text = "Copyright:";
			// 
			// logoPanel
			// 
			this.logoPanel.Dock = DockStyle.Left;
			this.logoPanel.Location = new System.Drawing.Point(0, 0);
			this.logoPanel.Name = "logoPanel";
			this.logoPanel.Size = new System.Drawing.Size(164, 257);
			this.logoPanel.TabIndex = 0;
			// 
			// homepageLabelLabel
			// 
			this.homepageLabelLabel.Location = new System.Drawing.Point(176, 176);
			this.homepageLabelLabel.Name = "homepageLabelLabel";
			this.homepageLabelLabel.Size = new System.Drawing.Size(176, 23);
			this.homepageLabelLabel.TabIndex = 5;
			this.homepageLabelLabel.Text = "iMailLight Support-Webseite:";
			// 
			// aboutHeaderLabel
			// 
			this.aboutHeaderLabel.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
			this.aboutHeaderLabel.Location = new System.Drawing.Point(168, 8);
			this.aboutHeaderLabel.Name = "aboutHeaderLabel";
			this.aboutHeaderLabel.Size = new System.Drawing.Size(256, 23);
			this.aboutHeaderLabel.TabIndex = 0;
			this.aboutHeaderLabel.Text = "tallevex iMailLight";
			// 
			// versionLabel
			// 
			this.versionLabel.Location = new System.Drawing.Point(176, 216);
			this.versionLabel.Name = "versionLabel";
			this.versionLabel.Size = new System.Drawing.Size(248, 16);
			this.versionLabel.TabIndex = 8;
			this.versionLabel.Text = "versionLabel";
			this.versionLabel.TextAlign = ContentAlignment.BottomLeft;
			// 
			// SetupForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(514, 323);
			this.Controls.Add(this.optionsTabControl);
			this.Controls.Add(this.bottomPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SetupForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "iMailLight Konfiguration";
            this.bottomPanel.ResumeLayout(false);
            this.optionsTabControl.ResumeLayout(false);
            this.extendedTabPage.ResumeLayout(false);
            this.processEmailsGroupBox.ResumeLayout(false);
            this.stopWordsGroupBox.ResumeLayout(false);
            this.statisticTabPage.ResumeLayout(false);
            this.aboutTabPage.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		// Events

		private void okButton_Click(object sender, System.EventArgs e)
		{
			Configuration config = Configuration.GetInstance();
			// Stop words and the three flags are written before the category check. If that check
			// returns early, these values stay on the objects, but config.Save is never reached.
			m_OutlookCategoriser.StopWords = this.GetWordHash(this.stopWordsTextBox.Text);

			config.UseSubject = this.useSubjectCheckBox.Checked;
			config.StripHtml = this.stripHtmlCheckBox.Checked;
			config.StripSignature = this.stripSignatureCheckBox.Checked;

			this.res_man = new System.Resources.ResourceManager("iMailLight.Resources.Wizard", this.GetType().Assembly);

			// Retraining is needed only when the category set or the stop-word text was edited.
			// Toggling just the flags skips it.
			if (this.categoryChooser.Changed || this.stopWordsTextBox.Modified)
			{
				if (this.categoryChooser.Count < 2)
				{
					MessageBox.Show(this, this.res_man.GetString("BuildCategoriesStep.Validate.Text"), this.res_man.GetString("BuildCategoriesStep.Validate.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					// Returning without setting DialogResult keeps the dialog open so the user can
					// add categories.
					return;
				}
				else
				{
					m_OutlookCategoriser.ReTrain(this.categoryChooser.Categories);
				}
			}
			// This check is separate from the branch above, so a model the chooser retrained is
			// reloaded even when no ReTrain call was made here.
			if (this.categoryChooser.Retrained)
				m_OutlookCategoriser.Load();
			config.Save();

			this.DialogResult = DialogResult.OK;

			this.Close();
		}

		private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Passes the link text to the shell, which opens it as the target.
			Process.Start(this.linkLabel2.Text);
		}

		/// <summary>
		/// Joins the table's keys with ", " in the table's enumeration order, not insertion order.
		/// For keys "a" and "b" this builds "a, b, ", then drops the trailing two characters to
		/// give "a, b". An empty table gives "".
		/// </summary>
		private string GetWordList(Hashtable words)
		{
			StringBuilder result = new StringBuilder();
			foreach (string word in words.Keys)
			{
				result.Append(word + ", ");
			}
			if (result.Length >= 2)
				result.Remove(result.Length - 2, 2);
			return result.ToString();
		}
		/// <summary>
		/// Parses the stop-word text back into a key set: the text is split at each comma plus any
		/// following spaces, then each piece is trimmed and lowercased. For "the,  a, The" the
		/// pieces are "the", "a" and "The". The second "the" makes Hashtable.Add throw, which is
		/// ignored, leaving two keys. An empty box yields one empty key.
		/// </summary>
		private Hashtable GetWordHash(string input)
		{
			Hashtable result = new Hashtable();
			if (input == null) return result;

			foreach (string word in Regex.Split(input, ", *"))
			{
				try
				{
					result.Add(word.Trim().ToLower(), null);
				}
				catch (ArgumentException)
				{
					// in case of double values we ignore
				}
			}
			return result;
		}

		/// <summary>
		/// Rebuilds the list from scratch: one row per category, then a Total row. The Total row's
		/// counts are the per-category sums collected in a fresh Statistic.
		/// </summary>
		private void updateStatisticView()
		{
			this.statisticListView.Items.Clear();
			Statistic total = new Statistic();
			foreach (OutlookCategory cat in this.m_OutlookCategoriser.Categories)
			{
				Statistic stat = cat.Statistic;
				total.TrainedDocs += stat.TrainedDocs;
				total.CorrectDocs += stat.CorrectDocs;
				total.WrongDocs += stat.WrongDocs;

				ListViewItem item = new ListViewItem(new string[]{cat.Name, stat.TrainedDocs.ToString(), stat.CorrectDocs.ToString(),
																														stat.WrongDocs.ToString(),
																														String.Format("{0:0.0%}", stat.Precision)});
				this.statisticListView.Items.Add(item);
			}
			ListViewItem totalItem = new ListViewItem(new string[]{"Total", total.TrainedDocs.ToString(), total.CorrectDocs.ToString(),
															 total.WrongDocs.ToString(),
															 String.Format("{0:0.0%}", total.Precision)});
			this.statisticListView.Items.Add(totalItem);
		}

		private void resetStatisticButton_Click(object sender, EventArgs e)
		{
			foreach (OutlookCategory cat in this.m_OutlookCategoriser.Categories)
			{
				// Clears every category's counters in memory. The list is then redrawn so it shows
				// the zeroed values at once.
				cat.Statistic.Reset();
			}
			this.updateStatisticView();
		}

		private void linkLabel3_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Same as the other link handler: the label's text is handed to the shell as the
			// target to open.
			Process.Start(this.linkLabel3.Text);
		}

		private void categoriesTabPage_Click(object sender, EventArgs e)
		{
		}
	}
}
