/*
 * Tests that drive the add-in end to end through the Host helper: each starts from a new or
 * trained mailbox below the temp folder, starts the host with one answer for each dialog it
 * expects, and then checks the mail files on disk, the add-in's categories and statistics, its
 * toolbar and the saved settings. Toolbar controls are looked up by the German captions the add-in
 * gives them. The last three tests build Statistic, OutlookDocument and OutlookCategory directly
 * after Host.Reset, without starting the host. The tests share one mailbox, store and set of
 * singletons, so they run one at a time.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using iMailLight.COM;
using iMailLight.ExtMAPI;
using iMailLight.Forms.SetupWizard;
using iMailLight.Model;
using iMailLight.Util;
using iText.Text;
using Xunit;
using Office = Microsoft.Office.Interop.Office;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace iMailLight.Tests
{
	/// <summary>
	/// The add-in's jobs, started as the host starts it (see AddInHelper.cs), then the rules
	/// they rest on.
	/// </summary>
	public class AddInTests
	{
		/// <summary>
		/// The type name that Ui.On matches for the add-in's message boxes; their text is read from
		/// the private field msgbox_text.
		/// </summary>
		private const string Warning = "MessageBoxForm";

		/// <summary>The re-file pop-up: "off:" when disabled, then its entries, "-" after disabled ones.</summary>
		private static string Menu(Host host, Outlook.ExplorerClass explorer = null)
		{
			// Searched through every command bar of the given explorer, or of the host's own
			// explorer when none is passed.
			Office.CommandBarPopup popup = (Office.CommandBarPopup)host.Control("Neu zuordnen", explorer);
			// Example: an enabled pop-up whose Standard entry is disabled gives "Private Standard-
			// Work".
			string menu = popup.Enabled ? "" : "off:";
			foreach (Office.CommandBarControl c in popup.Controls)
				menu += c.Caption + (c.Enabled ? " " : "- ");
			// Trim removes only the space that follows the last entry.
			return menu.Trim();
		}

		/// <summary>
		/// The names are joined in the order the categories enumerate, and the tests compare that
		/// exact order.
		/// </summary>
		private static string Names(iText.Knowledge.Categories categories)
		{
			string names = "";
			foreach (iText.Knowledge.Category c in categories)
				names += c.Name + " ";
			return names.Trim();
		}

		/// <summary>The model as saved on disk.</summary>
		private static iText.Categoriser Saved()
		{
			// Read back through the configuration, so it shows what was written to disk rather
			// than the model held in memory.
			return Configuration.GetInstance().LoadCategoriser();
		}

		private static string Text(Form f, string field)
		{
			return (string)Ui.Field(f, field);
		}

		/// <summary>
		/// The second answer clicks next before any category exists, which brings up the warning;
		/// the two bAddCategory clicks then open AddCategoryForm twice, and wizard[2] and wizard[3]
		/// answer it with Work and Private.
		/// </summary>
		[Fact]
		public void Start_Untrained_WizardAsksForTwoCategoriesTrainsAndSaves()
		{
			Host.NewMailbox();
			int loaded = 0, trained = 0;
			string warning = null;
			Func<Form, bool>[] wizard = Host.Wizard();
			Host host = new Host(wizard[0],
				Ui.Click("SetupWizard", "BuildCategoriesStep", "next", "bAddCategory", "bAddCategory", "next"),
				Ui.On(Warning, null, f => { warning = Text(f, "msgbox_text"); f.Close(); }),
				wizard[2], wizard[3],
				Ui.On("SetupWizard", "FinishSetupStep", delegate(Form f)
				{
					// The training step is read after the wizard has moved on to FinishSetupStep,
					// so both bars at 100 show that loading and training ran to the end.
					Control step = ((SetupWizard)f).GetStep("TrainCategoriesStep");
					loaded = ((ProgressBar)Ui.Find(step, "emailLoadProgressBar")).Value;
					trained = ((ProgressBar)Ui.Find(step, "trainingProgressBar")).Value;
					((Button)Ui.Find(f, "next")).PerformClick();
				}));
			Assert.Equal("Bitte erstellen Sie mindestens zwei Kategorien.", warning);
			Assert.Equal(100, loaded);
			Assert.Equal(100, trained);
			Assert.Equal("Private Standard Work", Names(host.Manager.Categoriser.Categories));
			Assert.Equal("Private Standard Work", Names(Saved().Categories));
			// The Standard category stands for the Inbox: its ID is the Inbox folder's EntryID.
			Assert.Equal(host.Folder("Inbox").EntryID, host.Category("Standard").ID);
			host.Quit();
			// A new ApplicationStorage reads the settings from disk, after Quit.
			ApplicationStorage settings = new ApplicationStorage();
			Assert.Equal(true, settings["isTrained"]);
			Assert.Equal(true, settings["isEnabled"]);
		}

		/// <summary>
		/// The category of the folder an explorer shows is the disabled entry: the Inbox gives
		/// Standard-, Work gives Work-, and News, which is no category, disables the whole pop-up.
		/// A second explorer follows its own folder, Private.
		/// </summary>
		[Fact]
		public void Toolbar_InEachExplorer_FollowsTheFolderShown()
		{
			Host.Trained();
			Host host = new Host();
			Assert.NotNull(host.Control("Optionen"));
			Assert.NotNull(host.Control("Sortierung an"));
			Assert.Equal("Private Standard- Work", Menu(host));
			Ui.Run(delegate { host.Explorer.CurrentFolder = host.Folder("News"); });
			Assert.StartsWith("off:", Menu(host));
			Ui.Run(delegate { host.Explorer.CurrentFolder = host.Folder("Work"); });
			Assert.Equal("Private Standard Work-", Menu(host));
			Outlook.ExplorerClass second = null;
			Ui.Run(delegate { second = (Outlook.ExplorerClass)host.Application.Explorers.Add(host.Folder("Private"), Type.Missing); });
			Assert.Equal("Private- Standard Work", Menu(host, second));
			host.Quit();
		}

		/// <summary>
		/// Folder index 1 gives a mail of Work words and 2 a mail of Private words. Only Work has a
		/// template, so exactly one draft appears. With i = 0 the mail's subject is "meeting" and
		/// its body the first five Work words, which the draft quotes below the template text.
		/// </summary>
		[Fact]
		public void NewMail_SortedIntoItsCategoryFolder_CountedWithReplyDraftWhereTemplateSet()
		{
			Host.Trained();
			Host host = new Host();
			string template = Path.Combine(Ui.Root, "answer.txt");
			File.WriteAllText(template, "Thanks for your mail.\n");
			new SuggestedResponder().setReplyTemplate("Work", template);
			host.Deliver("new-work.txt", 1);
			host.Deliver("new-private.txt", 2);
			Assert.Contains("new-work.txt", Host.Files("Work"));
			Assert.Contains("new-private.txt", Host.Files("Private"));
			Assert.Equal(1, host.Category("Work").Statistic.CorrectDocs);
			Assert.Equal(1, host.Category("Private").Statistic.CorrectDocs);
			string[] drafts = Host.Files("Drafts");
			Assert.Single(drafts);
			Assert.Equal("Subject: RE: meeting\n\nThanks for your mail.\nmeeting project budget report deadline \n",
				File.ReadAllText(Path.Combine(Host.Mailbox, "Drafts", drafts[0])));
			// an HTML mail's reply draft gets its text without the markup
			File.Delete(Path.Combine(Host.Mailbox, "Drafts", drafts[0]));
			string html = Path.Combine(Ui.Root, "new-html.html");
			File.WriteAllText(html, "Subject: meeting\n\n<p>meeting <b>project</b> budget</p>\n");
			Ui.Run(delegate { host.MailStore.Deliver(html); });
			Assert.Contains("new-html.html", Host.Files("Work"));
			drafts = Host.Files("Drafts");
			Assert.Equal("Subject: RE: meeting\n\nThanks for your mail.\nmeeting project budget\n",
				File.ReadAllText(Path.Combine(Host.Mailbox, "Drafts", drafts[0])));
			// undo takes back the newest move first
			Ui.Run(delegate { host.Manager.commandManager.UndoLast(); });
			Assert.Contains("new-html.html", Host.Files("Inbox"));
			Assert.Contains("new-private.txt", Host.Files("Private"));
			host.Quit();
		}

		/// <summary>
		/// The status button's caption changes from "Sortierung an" to "Sortierung aus"; while
		/// sorting is off, a mail of Work words stays in the Inbox.
		/// </summary>
		[Fact]
		public void StatusButton_SwitchesSortingOffAndOn()
		{
			Host.Trained();
			Host host = new Host();
			host.Click("Sortierung an");
			Assert.Null(host.Control("Sortierung an"));
			Assert.False(Configuration.GetInstance().IsEnabled);
			host.Deliver("off.txt", 1);
			Assert.Contains("off.txt", Host.Files("Inbox"));
			host.Click("Sortierung aus");
			Assert.True(Configuration.GetInstance().IsEnabled);
			host.Deliver("on.txt", 1);
			Assert.Contains("on.txt", Host.Files("Work"));
			host.Quit();
		}

		/// <summary>
		/// Work holds its 20 mails plus new-work.txt; two of them are selected, which the test
		/// expects to be work0.txt and work1.txt. Expected counts: 21 - 2 = 19 files and 19 trained
		/// mails remain in Work, and Private is trained on 20 + 2 = 22.
		/// </summary>
		[Fact]
		public void Refile_SelectedMails_MovedCountedAsWrongAndRetrained()
		{
			Host.Trained();
			Host host = new Host();
			host.Deliver("new-work.txt", 1);
			Ui.Run(delegate
			{
				host.Explorer.CurrentFolder = host.Folder("Work");
				host.Explorer.Select(new object[] { host.Explorer.CurrentFolder.Items.Item(2), host.Explorer.CurrentFolder.Items.Item(3) });
			});
			var seen = host.Click("Private");
			Assert.Contains("TrainingForm", seen);
			Assert.Equal(19, Host.Files("Work").Length);
			Assert.Contains("work0.txt", Host.Files("Private"));
			Assert.Contains("work1.txt", Host.Files("Private"));
			Statistic work = host.Category("Work").Statistic;
			Assert.Equal(0, work.CorrectDocs);
			Assert.Equal(2, work.WrongDocs);
			Assert.Equal(19, work.TrainedDocs);
			Assert.Equal(22, host.Category("Private").Statistic.TrainedDocs);
			host.Quit();
		}

		/// <summary>Selects the category's row in the options dialog's list.</summary>
		private static void Select(Form f, string name)
		{
			// Every other row is deselected, so exactly the named row ends up selected.
			foreach (ListViewItem item in ((ListView)Ui.Find(f, "listCategories")).Items)
				item.Selected = item.Text == name;
		}

		/// <summary>The list's rows, their cells joined by spaces, rows by "|".</summary>
		private static string Rows(ListView list)
		{
			string rows = "";
			foreach (ListViewItem item in list.Items)
			{
				foreach (ListViewItem.ListViewSubItem cell in item.SubItems)
					rows += cell.Text + " ";
				// Example: cells "Work", "20", "1", "0" and "100,0%" give "Work 20 1 0 100,0%|".
				rows = rows.Trim() + "|";
			}
			return rows;
		}

		private static void Tab(Form f, string page)
		{
			TabControl tabs = (TabControl)Ui.Find(f, "optionsTabControl");
			tabs.SelectedTab = (TabPage)Ui.Find(f, page);
		}

		/// <summary>
		/// Private is deleted and News added through AddCategoryForm; manual training saves the
		/// model before OK, so retrained captures the names saved at that point. OK then brings up
		/// a message box whose text is expected to contain 20.
		/// </summary>
		[Fact]
		public void Options_CategoriesRemovedAndAdded_RetrainNowAndOk()
		{
			Host.Trained();
			Host host = new Host();
			string minimum = null, retrained = null;
			var seen = host.Click("Optionen",
				Ui.On("SetupForm", null, delegate(Form f)
				{
					Select(f, "Private");
					((Button)Ui.Find(f, "bDelCategory")).PerformClick();
					((Button)Ui.Find(f, "bAddCategory")).PerformClick();
					((Button)Ui.Find(f, "manualTrainingButton")).PerformClick();
					retrained = Names(Saved().Categories);
					((Button)Ui.Find(f, "okButton")).PerformClick();
				}),
				Host.AddCategory("/News"),
				Ui.On(Warning, null, f => { minimum = Text(f, "msgbox_text"); f.Close(); }));
			Assert.Contains("20", minimum);
			Assert.Contains("TrainingForm", seen);
			Assert.Equal("News Standard Work", Names(host.Manager.Categoriser.Categories));
			Assert.Equal("News Standard Work", retrained);
			// The host still shows the Inbox, so Standard is the disabled entry.
			Assert.Equal("News Standard- Work", Menu(host));
			host.Quit();
		}

		/// <summary>
		/// The stop words arrive with a capital letter and a double space and are expected to be
		/// saved as exactly two lower-case words.
		/// </summary>
		[Fact]
		public void Options_StopWordsAndMailChoices_OkRetrainsAndSaves()
		{
			Host.Trained();
			Host host = new Host();
			var seen = host.Click("Optionen", Ui.On("SetupForm", null, delegate(Form f)
			{
				Tab(f, "extendedTabPage");
				TextBox words = (TextBox)Ui.Find(f, "stopWordsTextBox");
				words.Text = "Meeting,  project";
				// Setting Text from code leaves Modified false, so it is set by hand, as after
				// typing.
				words.Modified = true;
				((CheckBox)Ui.Find(f, "useSubjectCheckBox")).Checked = false;
				((CheckBox)Ui.Find(f, "stripHtmlCheckBox")).Checked = true;
				((CheckBox)Ui.Find(f, "stripSignatureCheckBox")).Checked = true;
				((Button)Ui.Find(f, "okButton")).PerformClick();
			}));
			Assert.Contains("TrainingForm", seen);
			Hashtable stopWords = ((DefaultAnalyzer)Saved().Analyzer).StopWords;
			Assert.Equal(2, stopWords.Count);
			Assert.True(stopWords.Contains("meeting") && stopWords.Contains("project"));
			ApplicationStorage settings = new ApplicationStorage();
			Assert.Equal(false, settings["useSubject"]);
			Assert.Equal(true, settings["stripHtml"]);
			Assert.Equal(true, settings["stripSignature"]);
			host.Quit();
		}

		/// <summary>
		/// A delivered Work mail gives Work one correct mail before the reset.
		/// </summary>
		[Fact]
		public void Options_StatisticsShownAndReset()
		{
			Host.Trained();
			Host host = new Host();
			host.Deliver("new-work.txt", 1);
			string before = null, after = null;
			host.Click("Optionen", Ui.On("SetupForm", null, delegate(Form f)
			{
				Tab(f, "statisticTabPage");
				ListView list = (ListView)Ui.Find(f, "statisticListView");
				before = Rows(list);
				((Button)Ui.Find(f, "resetStatisticButton")).PerformClick();
				after = Rows(list);
				((Button)Ui.Find(f, "cancelButton")).PerformClick();
			}));
			// Columns: name, trained, correct, wrong, precision. The total of 46 is 6 + 20 + 20
			// mails in Inbox, Work and Private, and the decimal comma comes from the host thread's
			// culture.
			Assert.EndsWith("|Work 20 1 0 100,0%|Total 46 1 0 100,0%|", before);
			// The reset zeroes the correct counts and precision but keeps the trained counts.
			Assert.EndsWith("|Work 20 0 0 0,0%|Total 46 0 0 0,0%|", after);
			Assert.Equal(0, host.Category("Work").Statistic.CorrectDocs);
			host.Quit();
		}

		/// <summary>
		/// The reply button opens a file dialog that the second answer fills in; the template stays
		/// set even though the options dialog is then cancelled.
		/// </summary>
		[Fact]
		public void Options_ReplyTemplateChosenInFileDialog()
		{
			Host.Trained();
			Host host = new Host();
			string template = Path.Combine(Ui.Root, "answer.txt");
			File.WriteAllText(template, "Thanks for your mail.\n");
			string shown = null;
			host.Click("Optionen",
				Ui.On("SetupForm", null, delegate(Form f)
				{
					Select(f, "Work");
					((Button)Ui.Find(f, "bReplyCategory")).PerformClick();
					// The third cell of the Work row, read once the file dialog has closed, holds
					// the template name.
					shown = ((ListView)Ui.Find(f, "listCategories")).SelectedItems[0].SubItems[2].Text;
					((Button)Ui.Find(f, "cancelButton")).PerformClick();
				}),
				Ui.On("DialogForm", null, delegate(Form f)
				{
					// The empty combo box is taken as the file name field, and the button with the
					// text Open confirms it.
					foreach (Control c in f.Controls)
						if (c.GetType() == typeof(ComboBox) && c.Text == "")
							c.Text = template;
					foreach (Control c in f.Controls)
						if (c.Text == "Open")
							((Button)c).PerformClick();
				}));
			SuggestedResponder responder = new SuggestedResponder();
			Assert.Equal(shown, responder.getTemplateNameForFolder("Work"));
			Assert.EndsWith("answer", shown);
			Assert.Equal("Thanks for your mail.\n", responder.getTemplateTextForTemplateName(shown));
			host.Quit();
		}

		/// <summary>
		/// Ui.Run without answers fails on any dialog, so deleting News must not warn; deleting
		/// Private must warn and leave that category invalid.
		/// </summary>
		[Fact]
		public void FolderDeleted_WarnsOnlyForACategoryFolder()
		{
			Host.Trained();
			Host host = new Host();
			Ui.Run(delegate { host.Folder("News").Delete(); });
			string warning = null;
			Ui.Run(delegate { host.Folder("Private").Delete(); }, Ui.On(Warning, null, f => { warning = Text(f, "msgbox_text"); f.Close(); }));
			Assert.StartsWith("Ein Ordner einer iMailLight Kategorie wurde gelöscht", warning);
			Assert.False(host.Category("Private").Valid);
			host.Quit();
		}

		[Fact]
		public void Quit_SavesModelListSettingsAndBar_NextStartLoadsWithoutWizard()
		{
			Host.Trained();
			Host host = new Host();
			host.Deliver("new-work.txt", 1);
			// Position, row and left offset are changed on the bar itself and are expected in the
			// settings after Quit and on the bar after the next start.
			Office.CommandBar bar = host.Explorer.CommandBars["IMailLight"];
			bar.Position = Office.MsoBarPosition.msoBarLeft;
			bar.RowIndex = 2;
			bar.Left = 40;
			host.Quit();
			Assert.Null(host.Control("Optionen"));
			ApplicationStorage settings = new ApplicationStorage();
			Assert.Equal("msoBarLeft", settings["barPosition"]);
			Assert.Equal(2, settings["barRowIndex"]);
			Assert.Equal(40, settings["barLeft"]);
			// The list of sorted mails holds the one delivered mail.
			Assert.Equal(1, ((IList)settings["classifiedDocuments"]).Count);

			host = new Host();
			bar = host.Explorer.CommandBars["IMailLight"];
			Assert.Equal(Office.MsoBarPosition.msoBarLeft, bar.Position);
			Assert.Equal(2, bar.RowIndex);
			Assert.Equal(40, bar.Left);
			// The correct count of the earlier delivery is loaded back with the model.
			Assert.Equal(1, host.Category("Work").Statistic.CorrectDocs);
			// the same mail again (same search key): already classified, left in the Inbox
			host.Deliver("new-work.txt", 1);
			Assert.Contains("new-work.txt", Host.Files("Inbox"));
			host.Quit();
		}

		/// <summary>
		/// Only model.dat is deleted, while the settings still say trained: the start warns and
		/// adds no toolbar, and the next start runs the whole wizard, whose answers must all be
		/// used.
		/// </summary>
		[Fact]
		public void Start_TrainedWithoutModel_WarnsAndRunsTheWizardNextTime()
		{
			Host.Trained();
			File.Delete(Path.Combine(Host.Store, "model.dat"));
			string warning = null;
			Host host = new Host(Ui.On(Warning, null, f => { warning = Text(f, "msgbox_text"); f.Close(); }));
			Assert.StartsWith("Die Trainingsdaten fehlen", warning);
			Assert.Null(host.Control("Optionen"));
			host.Quit();
			new Host(Host.Wizard()).Quit();
		}

		/// <summary>
		/// Precision is correct over rated mails: 3 / (3 + 1) = 0.75, and 0 while none are rated.
		/// The counts stop at zero: 3 - 5 and -1 both read back as 0.
		/// </summary>
		[Fact]
		public void Statistic_PrecisionOfRatedMails_CountsNotBelowZero()
		{
			Statistic s = new Statistic();
			Assert.Equal(0, s.Precision);
			s.CorrectDocs = 3;
			s.WrongDocs = 1;
			Assert.Equal(0.75, s.Precision);
			s.CorrectDocs -= 5;
			s.WrongDocs = -1;
			Assert.Equal(0, s.CorrectDocs);
			Assert.Equal(0, s.WrongDocs);
		}

		/// <summary>
		/// The content is the body, a space and the subject without its "RE: ". The signature is
		/// cut from the "-- " line on, HTML loses its tags, and with UseSubject off only the body
		/// is left.
		/// </summary>
		[Fact]
		public void OutlookDocument_Content_FollowsSubjectHtmlAndSignatureChoices()
		{
			Host.NewMailbox();
			string plain = Path.Combine(Host.Mailbox, "Inbox", "plain.txt"), html = Path.Combine(Host.Mailbox, "Inbox", "page.html");
			File.WriteAllText(plain, "Subject: RE: Offer\n\nplain text\n-- \r\nsignature");
			File.WriteAllText(html, "Subject: Page\n\n<p>html <b>text</b></p>");
			Host.Reset();
			Outlook.MailStore store = new Outlook.MailStore(Host.Mailbox);
			// OutlookDocument needs Extended MAPI connected and the configuration singleton, both
			// new after Reset.
			ExtendedMAPI.GetInstance().Connect();
			Configuration config = Configuration.GetInstance();
			Func<string, string> content = path => new OutlookDocument(store.GetMail(path)).getContent();
			Assert.Equal("plain text\n-- \r\nsignature Offer", content(plain));
			Assert.Equal("<p>html <b>text</b></p> Page", content(html));
			config.StripSignature = true;
			config.StripHtml = true;
			Assert.Equal("plain text Offer", content(plain));
			Assert.Equal("html text Page", content(html));
			config.UseSubject = false;
			Assert.Equal("plain text", content(plain));
		}

		/// <summary>
		/// A category trained on Work whose target folder is News stays valid only while the News
		/// folder's directory exists.
		/// </summary>
		[Fact]
		public void OutlookCategory_Valid_OnlyWhileTrainingAndTargetFolderExist()
		{
			Host.NewMailbox();
			Host.Reset();
			Outlook.MailStore store = new Outlook.MailStore(Host.Mailbox);
			OutlookInterface.Initialize(new Outlook.Application(store));
			Outlook.MAPIFolder work = store.GetFolder(Path.Combine(Host.Mailbox, "Work")), news = store.GetFolder(Path.Combine(Host.Mailbox, "News"));
			OutlookCategory category = new OutlookCategory("Work", work.EntryID, work.StoreID, news.EntryID, false);
			Assert.True(category.Valid);
			Directory.Delete(news.Path, true);
			Assert.False(category.Valid);
		}
	}
}
