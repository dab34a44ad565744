/*
 * Runs the add-in's life cycle, its toolbar actions and its folder watching, sharing one
 * Configuration whose IsTrained and IsEnabled flags drive every toolbar refresh. LoadIMailLight
 * saves the configuration and sets the thread culture from the registry. It runs the setup wizard
 * if the add-in is not trained, and once trained it builds and loads the categoriser, starts the
 * explorer manager and hooks the inbox and category folders. Toolbar clicks arrive at the three
 * public handlers, which change the configuration or move mail and then refresh the explorers.
 * Dispose writes the categoriser, the classified documents and the configuration back before it
 * releases the folder hooks.
 */
using System;
using System.Collections;
using System.Resources;
using System.Windows.Forms;
using System.Threading;
using Office = Microsoft.Office.Interop.Office;
using Outlook = Microsoft.Office.Interop.Outlook;
using log4net;
using iMailLight.Commands;
using iMailLight.Forms;
using iMailLight.Model;
using iMailLight.Util;
using System.Globalization;
using System.Security.Permissions;
using System.Runtime.InteropServices;

namespace iMailLight.COM
{
    [ComVisible( false )]
    public partial class AddInManager
    {
        /// <summary>
        /// One logger per declaring type, shared by all instances.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger( System.Reflection.MethodBase.GetCurrentMethod().DeclaringType );

        /// <summary>
        /// Resource strings are looked up through the Connect type; the error.* keys feed the
        /// message boxes below.
        /// </summary>
        private ResourceManager resMgr = new ResourceManager( typeof( Connect ) );
        
        private Connect _addIn;
        
        private ExplorerManager _explorerManager;
		private FolderHook _folderHook;
		private Configuration _configuration;
        
		/// <summary>
		/// Taken from the configuration during load and written back to it in Dispose.
		/// </summary>
		private IList _classifiedDocuments;
		/// <summary>
		/// One hook per valid category folder; InitCatFolderHooks disposes and rebuilds the whole
		/// list.
		/// </summary>
		private IList _folderHooks;

        public CommandManager commandManager;

        private OutlookCategoriser _categorizer;
        
        
        //Properties
        public Connect AddIn
        {
            get
            {
                return _addIn;
            }
        }

        public OutlookCategoriser Categoriser
        {
            get
            {
                return _categorizer;
            }
        }

        //Event Methods

        public void ShowOptionsEventHandler( ToolbarButton sender )
        {
            // The dialog works on the live categoriser, so after OK the toolbars are refreshed and
            // the category folder hooks rebuilt to match any changed categories.
            SetupForm frm = new SetupForm( Categoriser );
            if ( frm.ShowDialog() == DialogResult.OK )
            {
                _explorerManager.UpdateUI();
                InitCatFolderHooks();
            }
            // Disposed whether the dialog returned OK or not.
            frm.Dispose();
        }

        public void ChangeStatusEventHandler( ToolbarButton sender )
        {
            // Enabling is toggled only once training is done; an untrained add-in ignores the
            // click.
            if ( _configuration.IsTrained )
            {
                _configuration.IsEnabled = !_configuration.IsEnabled;
                _explorerManager.UpdateUI();
            }
            // Pauses 100 ms after every status click, whether or not anything changed.
            Thread.Sleep(100);
        }

        public void ReCategoriseEventHandler( ToolbarButton sender )
        {
            OutlookInterface olInterface = OutlookInterface.GetInstance();

            int selectionCount = olInterface.Application.ActiveExplorer().Selection.Count;
            // An empty selection leaves statistics, folders and training untouched.
            if ( selectionCount < 1 )
            {
                return;
            }
            Outlook.MAPIFolder currentFolder = olInterface.Application.ActiveExplorer().CurrentFolder;
            // Categories is keyed by folder EntryID, so the current folder is looked up as a
            // category.
            OutlookCategory currentCategory = (OutlookCategory)Categoriser.Categories[currentFolder.EntryID];
            // Data holds the OutlookCategory that ExplorerWrapper attached to the popup button
            // that was clicked.
            OutlookCategory destinationCategory = (OutlookCategory)sender.Data;

            Outlook.MAPIFolder destinationFolder = olInterface.NameSpace.GetFolderFromID( destinationCategory.ID, destinationCategory.StoreEntryID );

            // create temp list of mailitems to move
            ArrayList moveList = new ArrayList();
            // Outlook Selection is 1-based, so i runs from 1 to Count inclusive.
            for (int i = 1; i <= selectionCount; i++)
            {
                // Items that are not mail (the cast gives null) are neither moved nor counted.
                Outlook.MailItem oMail = olInterface.Application.ActiveExplorer().Selection.Item(i) as Outlook.MailItem;
                if ( oMail != null )
                {
                    moveList.Add( oMail );
                    
                    // update statistics accordingly
                    currentCategory.Statistic.WrongDocs++;
                    // Each counted mail is one misclassification; for example, moving three mails
                    // adds 3 to WrongDocs and subtracts 3 from CorrectDocs of the current
                    // category.
                    currentCategory.Statistic.CorrectDocs--;
                }
            }
            //execute task
            foreach ( Outlook.MailItem oMail in moveList )
            {
                // Moves happen in a second pass over the collected list, after all indexing into
                // Selection is finished.
                oMail.Move( destinationFolder );
            }
            // Both source and target categories are flagged for reloading before the single
            // ReTrain call that follows all moves.
            currentCategory.NeedsLoad = true;
            destinationCategory.NeedsLoad = true;

            Categoriser.ReTrain();
        }

        /// <summary>
        /// Clears both flags together and refreshes every explorer's toolbar, so the UI shows the
        /// add-in as disabled.
        /// </summary>
        private void ResetTrainingState()
        {
            _configuration.IsTrained = false;
            _configuration.IsEnabled = false;
            _explorerManager.UpdateUI();
        }

        private void InitFolderHooks()
        {
            //check categories for folderhooks
			Outlook.MAPIFolder inbox = OutlookInterface.GetInstance().NameSpace.GetDefaultFolder( Outlook.OlDefaultFolders.olFolderInbox );
			// The inbox gets its own hook for new items, kept apart from the category hooks.
			_folderHook = new FolderHook( inbox );
			_folderHook.ItemAdd += new ItemAddHandler( folderHook_ItemAdd );

			InitCatFolderHooks();
		}

        /// <summary>
        /// Can be called again, as after the options dialog: old hooks are disposed first so that
        /// only the current category folders stay watched.
        /// </summary>
        private void InitCatFolderHooks() 
		{
            if ( _folderHooks != null )
			{
				foreach (FolderHook hook in _folderHooks)
				{
					hook.Dispose();
				}
			}
			_folderHooks = new ArrayList();

			foreach (iText.Knowledge.Category oCategory in this._categorizer.Categories)
			{
				OutlookCategory oOlCategory = (OutlookCategory) oCategory;
				// Categories that are not Valid get no hook.
				if (oOlCategory.Valid)
				{
					try
					{
						Outlook.MAPIFolder oFolder = OutlookInterface.GetInstance().NameSpace.GetFolderFromID( oOlCategory.ID, oOlCategory.StoreEntryID );
						FolderHook oFolderHook = new FolderHook( oFolder );
						// A removed category folder only triggers the warning; the hook list is
						// not changed here.
						oFolderHook.FolderRemove += new FolderRemoveHandler(folderRemoveWarning);
						_folderHooks.Add(oFolderHook);
					}
					catch (Exception e)
					{
                        // A folder that cannot be opened is reported and the loop goes on with the
                        // remaining categories.
                        ErrorForm.Publish(e);
                    }
				}
			}
        }

        /// <summary>
        /// Order matters: the culture is set before any form opens, the wizard decides IsTrained,
        /// and only a trained add-in builds the categoriser, the explorer UI and the hooks.
        /// </summary>
        private void LoadIMailLight()
        {
            log.Debug( "AddInManager starting init" );
            try
            {
                _configuration.Save();

                RegistryOperations rOp = new RegistryOperations();
                Thread.CurrentThread.CurrentCulture = new CultureInfo( rOp.getCurrentCultureInfo() );
                if ( _configuration.IsTrained == false )
                {
                    Forms.SetupWizard.SetupWizard wiz = new Forms.SetupWizard.SetupWizard();
                    if ( wiz != null )
                    {
                        // Any wizard result other than Cancel counts as trained, and enabled
                        // follows trained.
                        _configuration.IsTrained = wiz.ShowDialog() != DialogResult.Cancel;
                        _configuration.IsEnabled = _configuration.IsTrained;
                        wiz.Dispose();
                    }
                }

                if ( _configuration.IsTrained )
                {
                    _classifiedDocuments = _configuration.ClassifiedDocuments;
                    // A null list from the configuration becomes an empty one, so Dispose always
                    // has a list to store.
                    if ( _classifiedDocuments == null )
                    {
                        _classifiedDocuments = new ArrayList();
                    }
                    _categorizer = new OutlookCategoriser();
                    // The handler is attached before Load, so a TrainingBegins raised during Load
                    // already shows the progress form.
                    _categorizer.TrainingBegins += new EventHandler( categoriser_TrainingBegins );
                    _categorizer.Load();

                    _explorerManager.Init();
                    InitFolderHooks();
                }
            }
            catch ( iText.ITextException )
            {
                // An iText error is treated as missing training data: both flags are cleared, so
                // the wizard runs again on the next load.
                ResetTrainingState();
                MessageBox.Show( ActiveWindow.Active, resMgr.GetString("error.TrainingDataMissing"),
                    resMgr.GetString("error.Title"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning );
            }
            catch ( Exception e )
            {
                // Any other failure only disables the add-in and keeps IsTrained, then reports the
                // error.
                _configuration.IsEnabled = false;
                _explorerManager.UpdateUI();
				ErrorForm.Publish(e);
            }
            log.Debug( "AddInManager finished init" );
        }

        /// <summary>
        /// Releases the UI first, then persists the categoriser, the classified documents and the
        /// configuration, then releases the hooks; all steps share one try, so an exception skips
        /// every step after it and is reported.
        /// </summary>
        public void Dispose()
        {
			try
			{
				log.Debug( "AddInManager starting dispose" );
                if (_explorerManager != null)
                {
                    _explorerManager.Dispose();
                }
                if  ( commandManager != null )
                { 
					commandManager.Dispose();
				}

					
                if ( _categorizer != null )
                {
                    _categorizer.Save();
                }

				if ( _classifiedDocuments != null  )
				{
                    // Only set when a list was loaded, so an add-in that never trained keeps the
                    // stored value.
                    _configuration.ClassifiedDocuments = _classifiedDocuments;
				}

                _configuration.Save();

                if ( _folderHook != null )
                {
                    _folderHook.Dispose();
                }

                if ( _folderHooks != null )
                {
                    foreach (FolderHook hook in _folderHooks)
                    {
                        hook.Dispose();
                    }
                }

				log.Debug( "AddInManager finished dispose" );
			}
			catch ( Exception oE )
			{
				ErrorForm.Publish( oE );
			}
        }
       //Event handlers
    	private void folderRemoveWarning (FolderHook folderHook)
    	{
            MessageBox.Show( ActiveWindow.Active, resMgr.GetString("error.FolderRemoved"),
                resMgr.GetString("error.Title"), 
				MessageBoxButtons.OK, 
				MessageBoxIcon.Warning );
    	}

        private void categoriser_TrainingBegins( object sender, EventArgs e )
        {
            // The sender is expected to be the OutlookCategoriser the handler was attached to in
            // LoadIMailLight.
            TrainingForm.ShowProgress( (OutlookCategoriser)sender );
        }
	}
}
