/*
 * A Windows Forms user control that shows Outlook folder categories in a three-column list (name,
 * folder path, reply template) and lets the user add, remove and retrain them and attach reply
 * templates. The Categories setter fills the list, and each ListViewItem keeps its OutlookCategory
 * in Tag. The getter rebuilds a new collection from those tags in the list's ascending sorted
 * order. Adding, removing or skipping an invalid category sets Changed, and only a manual retrain
 * clears it again and sets Retrained. Icon index 1 marks categories still to be loaded or trained,
 * and index 0 marks trained ones.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using iText.Knowledge;
using iMailLight.COM;
using iMailLight.Model;
using Outlook = Microsoft.Office.Interop.Outlook;

using log4net;

namespace iMailLight.Forms
{
	/// <summary>
	/// Erleichtert das Hinzufügen von zu übersetzenden Ordnern.
	/// </summary>
	[ComVisible(false)]
	public class CategoryChooser : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ListView listCategories;
		private ColumnHeader columnName;
		private ColumnHeader columnFolder;
		private ColumnHeader columnTemplate;
		private System.Windows.Forms.Panel pButtons;
		private System.Windows.Forms.Button bAddCategory;
		private System.Windows.Forms.Button bDelCategory;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.Button manualTrainingButton;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		public System.Windows.Forms.Button bReplyCategory;
		private System.ComponentModel.IContainer components;
		private System.Resources.ResourceManager resourceManager = null;
		private iMailLight.Util.SuggestedResponder responder = null;
		/// <summary>
		/// Logger for this class
		/// </summary>
		private static readonly ILog Logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
		
		/// <summary>
		/// Set when a category is added, when selected ones are removed, or when an invalid one is
		/// skipped while loading. Only manualTrainingButton_Click resets it.
		/// </summary>
		private bool changed = false;
		private bool showManualTraining = false;

		private delegate Categories CategoriesGetter();

		public CategoryChooser()
		{
			// Created before the controls exist, because the Categories setter uses it to look up
			// the template name for each folder.
			responder = new iMailLight.Util.SuggestedResponder();

			// Erforderlich für die Unterstützung des Windows Forms-Designers
			InitializeComponent();
			// This must run after InitializeComponent, since it overwrites the designer's default
			// German texts on controls that only exist from that call on.
			resourceManager = new System.Resources.ResourceManager("iMailLight.Resources.Global", this.GetType().Assembly);
			this.bAddCategory.Text = resourceManager.GetString("categoryChooser.addButton");
			this.bDelCategory.Text = resourceManager.GetString("categoryChooser.delButton");
			this.bReplyCategory.Text = resourceManager.GetString("categoryChooser.replyButton");
			this.manualTrainingButton.Text = resourceManager.GetString("categoryChooser.manualTrainingButton");
			this.columnFolder.Text = resourceManager.GetString("categoryChooser.folderColumn");
			this.columnTemplate.Text = resourceManager.GetString("categoryChooser.templateColumn");
			this.columnName.Text = resourceManager.GetString("categoryChooser.nameColumn");
			this.bReplyCategory.Visible=true;
			// showManualTraining starts false, so the retrain button stays hidden until the host
			// sets ShowManualTraining.
			this.manualTrainingButton.Visible = this.ShowManualTraining;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				Logger.Debug("Disposing CategoryChooser...");
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CategoryChooser));
			

			this.listCategories = new System.Windows.Forms.ListView();
			this.columnName = new System.Windows.Forms.ColumnHeader();
			this.columnFolder = new System.Windows.Forms.ColumnHeader();
			this.columnTemplate = new System.Windows.Forms.ColumnHeader();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.pButtons = new System.Windows.Forms.Panel();
			this.bReplyCategory = new System.Windows.Forms.Button();
			this.manualTrainingButton = new System.Windows.Forms.Button();
			this.bDelCategory = new System.Windows.Forms.Button();
			this.bAddCategory = new System.Windows.Forms.Button();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.pButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// listCategories
			// 
			this.listCategories.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listCategories.FullRowSelect = true;
			this.listCategories.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listCategories.HideSelection = false;
			this.listCategories.Location = new System.Drawing.Point(0, 0);
			this.listCategories.Name = "listCategories";
			this.listCategories.Size = new System.Drawing.Size(432, 256);
			this.listCategories.SmallImageList = this.imageList;
			this.listCategories.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listCategories.TabIndex = 3;
			this.listCategories.View = System.Windows.Forms.View.Details;
			this.listCategories.Resize += new System.EventHandler(this.listCategories_Resize);
			this.listCategories.Layout += new System.Windows.Forms.LayoutEventHandler(this.listCategories_Layout);
			this.listCategories.SelectedIndexChanged += new System.EventHandler(this.listCategories_OnSelectionChanged);
			this.listCategories.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							  this.columnName,
																							  this.columnFolder,
																							  this.columnTemplate});

			this.columnName.Text = "Name";
			this.columnName.Width = 164;
			this.columnFolder.Text = "Ordner";
			this.columnFolder.Width = 150;
			this.columnTemplate.Text = "test";
			this.columnTemplate.Width = 150;

			// 
			// imageList
			// 
			this.imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// pButtons
			// 
			this.pButtons.Controls.Add(this.bReplyCategory);
			this.pButtons.Controls.Add(this.manualTrainingButton);
			this.pButtons.Controls.Add(this.bDelCategory);
			this.pButtons.Controls.Add(this.bAddCategory);
			this.pButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pButtons.Location = new System.Drawing.Point(0, 224);
			this.pButtons.Name = "pButtons";
			this.pButtons.Size = new System.Drawing.Size(432, 32);
			this.pButtons.TabIndex = 4;
			// 
			// bReplyCategory
			// 
			this.bReplyCategory.Location = new System.Drawing.Point(112, 5);
			this.bReplyCategory.Enabled = false;
			this.bReplyCategory.Name = "bReplyCategory";
			this.bReplyCategory.Size = new System.Drawing.Size(112, 23);
			this.bReplyCategory.TabIndex = 3;
			this.bReplyCategory.Text = "Antwortvorschlag";
			this.bReplyCategory.Click += new System.EventHandler(this.bReplyCategory_Click);

			// 
			// bManualRetraining
			// 
			this.manualTrainingButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.manualTrainingButton.Location = new System.Drawing.Point(6, 5);
			this.manualTrainingButton.Name = "manualTrainingButton";
			this.manualTrainingButton.Size = new System.Drawing.Size(98, 23);
			this.manualTrainingButton.TabIndex = 2;
			this.manualTrainingButton.Text = "Neu trainieren";
			this.manualTrainingButton.Visible = false;
			this.manualTrainingButton.Click += new System.EventHandler(this.manualTrainingButton_Click);
			// 
			// bDelCategory
			// 
			this.bDelCategory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bDelCategory.Enabled = false;
			this.bDelCategory.Location = new System.Drawing.Point(344, 5);
			this.bDelCategory.Name = "bDelCategory";
			this.bDelCategory.Size = new System.Drawing.Size(80, 23);
			this.bDelCategory.TabIndex = 1;
			this.bDelCategory.Text = "&Entfernen";
			this.bDelCategory.Click += new System.EventHandler(this.bDelCategory_Click);
			// 
			// bAddCategory
			// 
			this.bAddCategory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bAddCategory.Location = new System.Drawing.Point(256, 5);
			this.bAddCategory.Name = "bAddCategory";
			this.bAddCategory.Size = new System.Drawing.Size(80, 23);
			this.bAddCategory.TabIndex = 0;
			this.bAddCategory.Text = "&Hinzufügen";
			this.bAddCategory.Click += new System.EventHandler(this.bAddCategory_Click);
			// 
			// CategoryChooser
			// 
			this.Controls.Add(this.pButtons);
			this.Controls.Add(this.listCategories);
			this.Name = "CategoryChooser";
			this.Size = new System.Drawing.Size(432, 256);
			this.pButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		
		#region Properties
		[DefaultValue(null), Browsable(false)]
		public Categories Categories
		{
			get
			{
				return getCategories();
			}
			// Appends to the items already in the list without clearing them. A category whose
			// Valid is false is not shown and only sets changed, so the host can tell the
			// collection it will get back differs.
			set
			{
				ListViewItem item;
				Outlook.MAPIFolder targetFolder;
				string templateName;
				foreach(OutlookCategory cat in value )
				{
					if(cat.Valid)
					{
						item = new ListViewItem(cat.Name);
						// The folder is resolved from its entry ID and store ID only to fill the
						// path column.
						targetFolder = OutlookInterface.GetInstance().NameSpace.GetFolderFromID(cat.ID,cat.StoreEntryID);
						item.Tag = cat;
						item.SubItems.Add(OutlookInterface.GetFolderPath(targetFolder));
						
						// ich versuche hier den Ordner anhand der EntryID aus Category im store zu finden
						targetFolder = OutlookInterface.GetInstance().NameSpace.GetFolderFromID(cat.TargetFolderEntryID,Type.Missing);
						// load template
						templateName = responder.getTemplateNameForFolder(cat.Name); 
						// An empty template name is shown as the " - " placeholder, the same text
						// AddCategory and bReplyCategory_Click use.
						if(templateName=="") 
						{
							templateName = " - ";
						}
						item.SubItems.Add(templateName);
						// Categories flagged NeedsLoad get icon 1 and the others get icon 0.
						item.ImageIndex = (cat.NeedsLoad?1:0);
						listCategories.Items.Add(item);
					}
					else
					{
						changed = true;
					}
				}
			}
		}
		public bool ShowManualTraining
		{
			get 
			{
				return showManualTraining;
			}
			set
			{
				// Besides storing the flag, this shows or hides the button straight away and
				// repaints the control.
				showManualTraining = value;
				this.manualTrainingButton.Visible = this.ShowManualTraining;
				this.Invalidate();
			}
		}

		public int Count
		{
			get
			{
				return listCategories.Items.Count;
			}
		}

		public bool Changed
		{
			get
			{
				return changed;
			}
		}

		#endregion

		/// <summary>
		/// Builds a fresh Categories on each call, so it always reflects the current list items,
		/// including unsaved additions and removals.
		/// </summary>
		private Categories getCategories() 
		{
			Categories categories = new Categories();
			foreach(System.Windows.Forms.ListViewItem item in this.listCategories.Items)
			{
				categories.Add((OutlookCategory) item.Tag);
			}
			return categories;
		}

		
		/// <summary>
		/// A folder with fewer than 20 items only raises a warning, and the category is still
		/// added. The dialog's Folder and TargetFolder COM objects are released whether the user
		/// confirmed or cancelled.
		/// </summary>
		protected void AddCategory()
		{
			using(AddCategoryForm form = new AddCategoryForm())
			{
				if(form.ShowDialog() == DialogResult.OK)
				{
					// prüfen ob neuer ordner zu klein
					if(form.Folder.Items.Count < 20)
					{
						System.Windows.Forms.MessageBox.Show(this, resourceManager.GetString("categoryChooser.minMailNumber"), 
							resourceManager.GetString("categoryChooser.warningString"),
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					// target folder und name hinzufügen
					AddCategory(new OutlookCategory(form.FolderName, form.Folder.EntryID, form.Folder.StoreID, form.TargetFolder.EntryID, form.Recursive));
				}
				iMailLight.COM.OutlookInterface.DisposeObject(form.Folder);
				iMailLight.COM.OutlookInterface.DisposeObject(form.TargetFolder);
			}
		}

		/// <summary>
		/// Rejects null, invalid or duplicate categories with an error box. Accepted entries start
		/// with icon 1 (needs training), the " - " template placeholder, and set changed.
		/// </summary>
		protected void AddCategory(OutlookCategory newCategory)
		{
			if(newCategory!=null && newCategory.Valid && !this.ContainsCategory(newCategory))
			{
				ListViewItem item = new ListViewItem(newCategory.Name);
				item.Tag = newCategory;
				item.ImageIndex = 1;
				item.SubItems.Add(OutlookInterface.GetFolderPath(OutlookInterface.GetInstance().NameSpace.GetFolderFromID(newCategory.ID, newCategory.StoreEntryID)));
				item.SubItems.Add(" - ");
				this.listCategories.Items.Add(item);
				this.changed = true;
			}
			else
			{
				System.Windows.Forms.MessageBox.Show(this, resourceManager.GetString("categoryChooser.validateAddText"),
					resourceManager.GetString("categoryChooser.validateDelText"),
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Adds the default inbox under the name "Standard". If a category with that name is
		/// already listed, AddCategory shows its error box instead.
		/// </summary>
		public void AddDefaultInbox()
		{
			OutlookInterface outlook = OutlookInterface.GetInstance();

			if(outlook != null)
			{
				Outlook.MAPIFolder inbox = outlook.NameSpace.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderInbox);

				if(inbox != null)
				{
					OutlookCategory cat = new OutlookCategory("Standard", inbox.EntryID, inbox.StoreID);
					this.AddCategory(cat);
				}
			}
		}

		private bool ContainsCategory(OutlookCategory category)
		{
			foreach(System.Windows.Forms.ListViewItem item in this.listCategories.Items)
			{
				OutlookCategory listed = (OutlookCategory)item.Tag;
				// Matching names alone count as a duplicate, so two different folders both named
				// "Support" cannot both be added.
				if(category.Equals(listed) || category.Name==listed.Name)
				{
					return true;
				}
			}
			return false;
		}

		
		/// <summary>
		/// changed becomes true even when nothing was selected and no item was removed.
		/// </summary>
		protected void RemoveSelectedCategories()
		{
			foreach(System.Windows.Forms.ListViewItem item in this.listCategories.SelectedItems)
			{
				this.listCategories.Items.Remove(item);
			}
			changed = true;
		}		


		/* Event Handlers */
	
		private void bAddCategory_Click(object sender, System.EventArgs e)
		{
			AddCategory();
		}

		private void bDelCategory_Click(object sender, System.EventArgs e)
		{
			this.RemoveSelectedCategories();
		}		

		/// <summary>
		/// Sets every icon to 1, then loads the categoriser and retrains it on the current list.
		/// TrainingBegins opens the progress window. Once ReTrain returns, the icons go back to 0,
		/// changed is cleared, retrained is set and the configuration is saved.
		/// </summary>
		private void manualTrainingButton_Click(object sender, System.EventArgs e)
		{
			iMailLight.Configuration config = iMailLight.Configuration.GetInstance();
			foreach( ListViewItem item in this.listCategories.Items )
			{
				item.ImageIndex=1;
			}

			OutlookCategoriser categoriser = new OutlookCategoriser();
			categoriser.TrainingBegins += new System.EventHandler(OnTrainingBegins);
			categoriser.Load();
			categoriser.ReTrain(Categories);

			foreach(ListViewItem item in this.listCategories.Items)
			{
				item.ImageIndex=0;
			}
			changed = false;
			this.retrained = true;
			config.Save();
		}

		private bool retrained = false;
		/// <summary>
		/// True once a manual retrain has run in this control; nothing here resets it.
		/// </summary>
		public bool Retrained
		{ 
			get
			{
				return retrained;
			}
		}

		private void listCategories_OnSelectionChanged(object sender, System.EventArgs e)
		{
			// Delete works on any non-empty selection, including several items at once.
			this.bDelCategory.Enabled = this.listCategories.SelectedItems.Count>0;
			// Antwortvorschlag-Button nur aktivieren, wenn genau 
			// ein Objekt selektiert wurde. Mehrfachselektion ist ok, 
			// aber Button bleibt dann inaktiv.
			this.bReplyCategory.Enabled = this.listCategories.SelectedItems.Count==1;
		}

		/// <summary>
		/// Splits the width evenly across the columns, replacing the designer widths. For example,
		/// 432 / 3 gives 144 per column, and integer division drops any remainder.
		/// </summary>
		private void listCategories_Resize(object sender, System.EventArgs e)
		{
			int count = this.listCategories.Columns.Count;
			foreach( ColumnHeader column in this.listCategories.Columns)
			{
				column.Width = this.listCategories.Width / count;
			}
		}

		/// <summary>
		/// Same even split as the Resize handler, so the widths are also recomputed on every layout
		/// pass.
		/// </summary>
		private void listCategories_Layout(object sender, LayoutEventArgs e)
		{
			int count = this.listCategories.Columns.Count;
			foreach( ColumnHeader column in this.listCategories.Columns)
			{
				column.Width = this.listCategories.Width / count;
			}
		}

		/// <summary>
		/// Lets the user pick a .txt template for the single selected category from the templates
		/// folder under the installation path. Confirming stores the template for the category name
		/// and shows its name in the third column. Cancelling removes any existing template for
		/// that category and resets the column to " - ".
		/// </summary>
		private void bReplyCategory_Click(object sender, System.EventArgs e)
		{
			/// STEP 1. Get the current Selected index and Categorie Name
			int indexSel =0;
			
			try{
				// Throws when nothing is selected. The catch turns that into a warning and leaves
				// the handler.
				indexSel = this.listCategories.SelectedIndices[0];
			}catch(Exception)
			{
				System.Windows.Forms.MessageBox.Show(
					iMailLight.Util.ActiveWindow.Active,
					resourceManager.GetString("error.missingCategorySelection"),
					resourceManager.GetString("error.Title"),
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Warning);
				return;
			}

			
			iMailLight.Util.SuggestedResponder sr = new iMailLight.Util.SuggestedResponder();
			iMailLight.Util.RegistryOperations reg = new iMailLight.Util.RegistryOperations();
			OpenFileDialog openFileDialog = new OpenFileDialog();
			/// STEP 2. Get the templates folder
			string categoryName = this.listCategories.Items[indexSel].Text;
			string installationPath = reg.getInstallationPath();
			string templatesFolder = installationPath + "\\templates";

			if ( !System.IO.Directory.Exists(templatesFolder) )
			{
				// The folder is created on first use so the dialog has a directory to open in.
				System.IO.Directory.CreateDirectory(templatesFolder);
			}
			/// STEP 3. Prepare the File OpenDialog
			openFileDialog.InitialDirectory = templatesFolder;
			openFileDialog.Filter = "Text Files (*.txt)|*.TXT";
			openFileDialog.FilterIndex = 2 ;
			openFileDialog.RestoreDirectory = true ;

			openFileDialog.Multiselect = false;
			/// STEP 4. Get the Path and File Name
			
			if(openFileDialog.ShowDialog() == DialogResult.OK)
			{
				// Templates are keyed by the category's display name, so the name shown afterwards
				// is read back from the responder instead of taken from the file path.
				sr.setReplyTemplate(categoryName,openFileDialog.FileName);
				string templateName = sr.getTemplateNameForFolder(categoryName);
				System.Windows.Forms.ListViewItem changedItem = this.listCategories.Items[indexSel];
				changedItem.SubItems[2].Text = templateName;
			}
			else
			{
				sr.removeReplyTemplate(categoryName);
				try
				{
					System.Windows.Forms.ListViewItem selectedItem = this.listCategories.Items[indexSel];
					// If the item has fewer than three subitems, the placeholder is appended.
					// Otherwise the existing template column is overwritten.
					if(selectedItem!=null && selectedItem.SubItems.Count<3)
					{
						selectedItem.SubItems.AddRange(new string[]{" - "});
					}
					else if(selectedItem!=null)
					{
						selectedItem.SubItems[2].Text = " - ";	
					}
				}catch(Exception){}	
			}
			openFileDialog.Dispose();
		}

		/// <summary>
		/// The sender must be the OutlookCategoriser that raised TrainingBegins. It is passed on so
		/// the progress form can follow that training run.
		/// </summary>
		private void OnTrainingBegins(object sender, System.EventArgs e)
		{
			iMailLight.Forms.TrainingForm.ShowProgress((OutlookCategoriser) sender);
		}
	}
}
