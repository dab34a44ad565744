/*
 * Dialog for creating a category. Every folder below the profile's stores is listed by path in two
 * drop-down lists, one for the training folder and one for the target folder. The chosen folders,
 * the name and the sub-folder flag are read back through properties. Picking a training folder
 * fills in its name and selects the same folder as the target.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using iMailLight.COM;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace iMailLight.Forms
{
	/// <summary>
	/// Dialog zum Anlegen einer Kategorie: Trainingsordner, Zielordner, Name und Unterordner.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class AddCategoryForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label folderLabel;
		private System.Windows.Forms.ComboBox folderComboBox;
		private System.Windows.Forms.Label targetLabel;
		private System.Windows.Forms.ComboBox targetComboBox;
		private System.Windows.Forms.Label nameLabel;
		private System.Windows.Forms.TextBox nameTextBox;
		private System.Windows.Forms.CheckBox recursiveCheckBox;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;

		/// <summary>
		/// Alle Ordner des Profils, in der Reihenfolge der Eintraege beider Listen.
		/// </summary>
		private ArrayList folders = new ArrayList();

		public AddCategoryForm()
		{
			InitializeComponent();
			// Die oberste Ebene sind die Postfaecher selbst; angeboten werden ihre Ordner.
			Outlook.Folders stores = OutlookInterface.GetInstance().NameSpace.Folders;
			for(int i = 1; i <= stores.Count; i++)
			{
				this.AddFolders(stores.Item(i).Folders);
			}
			// Setting SelectedIndex raises SelectedIndexChanged, which fills in the name and the
			// target. With no folders, both lists stay unselected and Folder and TargetFolder
			// return null.
			if(this.folders.Count > 0)
			{
				this.folderComboBox.SelectedIndex = 0;
			}
		}

		#region Properties
		public Outlook.MAPIFolder Folder
		{
			get { return this.GetFolder(this.folderComboBox); }
		}

		public Outlook.MAPIFolder TargetFolder
		{
			get { return this.GetFolder(this.targetComboBox); }
		}

		public string FolderName
		{
			get { return this.nameTextBox.Text; }
		}

		public bool Recursive
		{
			get { return this.recursiveCheckBox.Checked; }
		}
		#endregion

		private Outlook.MAPIFolder GetFolder(ComboBox box)
		{
			// A negative index means nothing is selected.
			return box.SelectedIndex < 0 ? null : (Outlook.MAPIFolder) this.folders[box.SelectedIndex];
		}

		/// <summary>
		/// Traegt die Ordner und ihre Unterordner mit ihrem Pfad in beide Listen ein.
		/// </summary>
		private void AddFolders(Outlook.Folders children)
		{
			for(int i = 1; i <= children.Count; i++)
			{
				Outlook.MAPIFolder folder = children.Item(i);
				string path = OutlookInterface.GetFolderPath(folder);
				this.folders.Add(folder);
				this.folderComboBox.Items.Add(path);
				this.targetComboBox.Items.Add(path);
				// The recursion is depth-first, so each folder's sub-folders follow it directly in
				// the lists, before its next sibling.
				this.AddFolders(folder.Folders);
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.folderLabel = new System.Windows.Forms.Label();
			this.folderComboBox = new System.Windows.Forms.ComboBox();
			this.targetLabel = new System.Windows.Forms.Label();
			this.targetComboBox = new System.Windows.Forms.ComboBox();
			this.nameLabel = new System.Windows.Forms.Label();
			this.nameTextBox = new System.Windows.Forms.TextBox();
			this.recursiveCheckBox = new System.Windows.Forms.CheckBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// folderLabel
			// 
			this.folderLabel.Location = new System.Drawing.Point(8, 12);
			this.folderLabel.Name = "folderLabel";
			this.folderLabel.Size = new System.Drawing.Size(96, 16);
			this.folderLabel.Text = "Trainingsordner:";
			// 
			// folderComboBox
			// 
			this.folderComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.folderComboBox.Location = new System.Drawing.Point(112, 8);
			this.folderComboBox.Name = "folderComboBox";
			this.folderComboBox.Size = new System.Drawing.Size(264, 21);
			this.folderComboBox.TabIndex = 0;
			this.folderComboBox.SelectedIndexChanged += new System.EventHandler(this.folderComboBox_SelectedIndexChanged);
			// 
			// targetLabel
			// 
			this.targetLabel.Location = new System.Drawing.Point(8, 44);
			this.targetLabel.Name = "targetLabel";
			this.targetLabel.Size = new System.Drawing.Size(96, 16);
			this.targetLabel.Text = "Zielordner:";
			// 
			// targetComboBox
			// 
			this.targetComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.targetComboBox.Location = new System.Drawing.Point(112, 40);
			this.targetComboBox.Name = "targetComboBox";
			this.targetComboBox.Size = new System.Drawing.Size(264, 21);
			this.targetComboBox.TabIndex = 1;
			// 
			// nameLabel
			// 
			this.nameLabel.Location = new System.Drawing.Point(8, 76);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(96, 16);
			this.nameLabel.Text = "Name:";
			// 
			// nameTextBox
			// 
			this.nameTextBox.Location = new System.Drawing.Point(112, 72);
			this.nameTextBox.Name = "nameTextBox";
			this.nameTextBox.Size = new System.Drawing.Size(264, 20);
			this.nameTextBox.TabIndex = 2;
			// 
			// recursiveCheckBox
			// 
			this.recursiveCheckBox.Location = new System.Drawing.Point(112, 100);
			this.recursiveCheckBox.Name = "recursiveCheckBox";
			this.recursiveCheckBox.Size = new System.Drawing.Size(264, 24);
			this.recursiveCheckBox.TabIndex = 3;
			this.recursiveCheckBox.Text = "Unterordner einbeziehen";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(216, 136);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 4;
			this.okButton.Text = "OK";
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(296, 136);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 5;
			this.cancelButton.Text = "&Abbrechen";
			// 
			// AddCategoryForm
			// 
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(384, 168);
			this.Controls.Add(this.folderLabel);
			this.Controls.Add(this.folderComboBox);
			this.Controls.Add(this.targetLabel);
			this.Controls.Add(this.targetComboBox);
			this.Controls.Add(this.nameLabel);
			this.Controls.Add(this.nameTextBox);
			this.Controls.Add(this.recursiveCheckBox);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddCategoryForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Kategorie hinzufügen";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Der Name und der Zielordner folgen dem gewaehlten Trainingsordner.
		/// </summary>
		private void folderComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.nameTextBox.Text = this.Folder.Name;
			// The same index selects the same folder, because both lists were filled from the one
			// folders list.
			this.targetComboBox.SelectedIndex = this.folderComboBox.SelectedIndex;
		}
	}
}
