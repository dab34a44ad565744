/*
 * Wraps one Outlook explorer window and owns its "IMailLight" command bar, which holds an options
 * button, a recategorise popup and a status button. Setup is lazy and runs once: the first
 * FolderSwitch, SelectionChange or ViewSwitch calls SetupUIControls, which sets _isSetup. UpdateUI
 * rebuilds the popup's category buttons from the categoriser and sets the status button from
 * Configuration, and the button clicks are routed to AddInManager. ResetUI stores the bar position
 * in Configuration before it deletes the bar, and SetupUIControls reads that position back. Close
 * disposes the wrapper and removes it from its ExplorerManager.
 */
using System;
using System.Collections;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using log4net;
using Microsoft.Win32;
using Office = Microsoft.Office.Interop.Office;
using Outlook = Microsoft.Office.Interop.Outlook;
using iMailLight.Forms;
using iMailLight;
using iMailLight.Model;
using iMailLight.Util;

namespace iMailLight.COM
{
	[ComVisible(false)]
	internal partial class ExplorerWrapper : Microsoft.Office.Interop.Outlook.ExplorerEvents
	{
		private static readonly ILog log = LogManager.GetLogger( System.Reflection.MethodBase.GetCurrentMethod().DeclaringType );
		/// <summary>
		/// Serves both as the command bar name and as the prefix of every control tag.
		/// </summary>
		private const string UIContainerTag = "IMailLight";

        private ResourceManager resMgr = new ResourceManager( typeof( Connect ) );
		private ExplorerManager _parent;
		private AddInManager _addInManager;

		private Outlook.ExplorerClass _olExplorerClass;
        private bool _isSetup;

		//UIControls
		private Office.CommandBar _barControl;
		/// <summary>
		/// Keys are "options", "categoryPopUp", "status" and one "POPUP-&lt;category name&gt;" per
		/// category button.
		/// </summary>
		private IDictionary _buttons;

        /// <summary>
        /// Fixed at construction: "." plus the StoreID of the folder shown then, or ".Store" when
        /// no folder is shown, so controls in different stores get different tags.
        /// </summary>
        private string _tagSuffix;

		public ExplorerWrapper( ExplorerManager parent, Outlook.ExplorerClass olExplorerClass )
        {
			_parent = parent;
            _addInManager = _parent.AddInManager;
			_olExplorerClass = olExplorerClass;
            _tagSuffix = _olExplorerClass.CurrentFolder == null ? ".Store" : "." + _olExplorerClass.CurrentFolder.StoreID;
            Advise();
        }


        /// <summary>
        /// Returns early before setup, when _buttons or the popup is missing; it rebuilds only when
        /// trained and the current folder maps to a category, and disables the popup when the
        /// folder maps to none.
        /// </summary>
        private void UpdateCategoryMenu()
        {
            if (_buttons == null)
            {
                return;
            }
            ToolbarControl popUp = (ToolbarControl)_buttons["categoryPopUp"]; 
            if (popUp == null)
            {
                return;
            }

            if ( Configuration.GetInstance().IsTrained
                && _addInManager.Categoriser != null
                && _addInManager.Categoriser.Categories != null)
            {
                OutlookCategoriser categoriser = _addInManager.Categoriser;

                OutlookCategory currentCategory = _olExplorerClass.CurrentFolder == null ? null : (OutlookCategory)categoriser.Categories[_olExplorerClass.CurrentFolder.EntryID];

                if (currentCategory != null)
                {
                    //remove old cat children 
                    IDictionary copy = new Hashtable( );
                    // Keys starting with "POPUP" are first copied out, because removing entries
                    // from a Hashtable while enumerating it makes the enumerator throw.
                    foreach ( DictionaryEntry oEntry in _buttons)
                    {
                        string key = (string) oEntry.Key;
                        if ( key != null && key.StartsWith( "POPUP" ) )
                        {
                            ToolbarControl ctrl = oEntry.Value as ToolbarControl;
                            if ( ctrl != null && !copy.Contains( key ) )
                            {
                                copy.Add( key, ctrl );
                            }
                        }
                    }
                    foreach ( DictionaryEntry oEntry in copy )
                    {
                        string key = (string) oEntry.Key;
                        ToolbarControl btn = oEntry.Value as ToolbarControl;
                        if ( btn != null )
                        {

                            _buttons.Remove( key );
                            btn.Dispose();
                        }
                    }
                    copy.Clear();

                    popUp.Enabled = true;
                    Office.CommandBarControls ctrlChildren = ( (ToolbarPopUp)_buttons["categoryPopUp"] ).Controls;
                    // Used as a set of names: a category name that occurs twice gets a single
                    // button.
                    SortedList sortedCategories = new SortedList();

                    //build new cat childen & query category property
                    foreach (iText.Knowledge.Category c in categoriser.Categories)
                    {
                        OutlookCategory oc = (OutlookCategory)c;
                        if (!sortedCategories.Contains( c.Name ))
                        {
                            sortedCategories.Add( c.Name, null );
                            //create button
                            ToolbarButton newButton = new ToolbarButton( ctrlChildren, UIContainerTag + ".POPUP" + c.Name + _tagSuffix );
                            newButton.Caption = c.Name;
                            newButton.Data = oc;
                            newButton.Click += new ClickHandler( _addInManager.ReCategoriseEventHandler );

                            // The dictionary key "POPUP-" + name matches the prefix removed above,
                            // so the next refresh disposes these buttons.
                            if ( !_buttons.Contains( "POPUP-" + c.Name ) )
                            {
                                _buttons.Add( "POPUP-" + c.Name, newButton );
                            }
                            // The button for the current folder's own category is disabled, so
                            // mail cannot be moved onto its own category.
                            newButton.Enabled = currentCategory != oc;
                        }
                    }
                }
                else
                {
                    popUp.Enabled = false;
                }
            }
	    }
 
	    public void UpdateUI()
	    {
            UpdateCategoryMenu();
            ToolbarButton status = (ToolbarButton)_buttons[ "status" ];
            if ( status != null )
            {
                // Caption, state and FaceID all follow IsEnabled: enabled shows the button up,
                // disabled shows it mixed, each with its own icon.
                status.Caption = Configuration.GetInstance().IsEnabled == true ? resMgr.GetString("toolbar.Status.Enabled") : resMgr.GetString("toolbar.Status.Disabled");
                status.State = Configuration.GetInstance().IsEnabled == true ? Microsoft.Office.Interop.Office.MsoButtonState.msoButtonUp : Microsoft.Office.Interop.Office.MsoButtonState.msoButtonMixed;
                     
    			status.FaceID = Configuration.GetInstance().IsEnabled == true ? 343 : 342;
            }
	    }

		private void SetupUIControls()
		{
			log.Debug("Setting up UI for Explorer");
			// If the bar already exists this wrapper skips building and only marks itself as set
			// up.
			if (_barControl == null)
			{
				//prepare UIControls
                Office.CommandBars olCommandBars = _olExplorerClass.CommandBars;
                try
                {
                    // The CommandBars indexer throws when no bar has this name, and the catch then
                    // adds a new temporary bar at the top.
                    _barControl = olCommandBars[UIContainerTag];
                }
                catch (Exception)
                {
                    _barControl = olCommandBars.Add( UIContainerTag, Microsoft.Office.Interop.Office.MsoBarPosition.msoBarTop, Type.Missing, true );
                }

                _buttons = new Hashtable();

				ToolbarButton buttonConfig = new ToolbarButton( _barControl.Controls, UIContainerTag + ".Config" + _tagSuffix );
				buttonConfig.Caption = resMgr.GetString("toolbar.Config");
				buttonConfig.ToolTip = resMgr.GetString("toolbar.Config.Tooltip");
				buttonConfig.Style = Microsoft.Office.Interop.Office.MsoButtonStyle.msoButtonIconAndCaption;
				buttonConfig.Visible = true;
                buttonConfig.FaceID = 1744;
				buttonConfig.Click += new ClickHandler( _addInManager.ShowOptionsEventHandler );
                _buttons.Add( "options", buttonConfig );
 
				ToolbarPopUp popUpCategorise = new ToolbarPopUp( _barControl.Controls, UIContainerTag + ".CatPopUp" + _tagSuffix );
				popUpCategorise.Caption = resMgr.GetString("toolbar.ReCategorise");
				popUpCategorise.ToolTip = resMgr.GetString("toolbar.ReCategorise.Tooltip");
				popUpCategorise.Visible = true;

				_buttons.Add( "categoryPopUp", popUpCategorise );

				ToolbarButton buttonStatus = new ToolbarButton( _barControl.Controls, UIContainerTag + ".Status" + _tagSuffix );
                buttonStatus.ToolTip = resMgr.GetString( "toolbar.Status.Tooltip" );
				buttonStatus.Style = Microsoft.Office.Interop.Office.MsoButtonStyle.msoButtonIconAndCaption;
				buttonStatus.Visible = true;
				buttonStatus.BeginGroup = true;
			
				buttonStatus.Click += new ClickHandler( _addInManager.ChangeStatusEventHandler );
                _buttons.Add( "status", buttonStatus );

				// Status caption and icon are filled in before the bar is positioned and shown.
				UpdateUI();
                
                // Position, row and left offset come from the values ResetUI saved into
                // Configuration.
                _barControl.Position = Configuration.GetInstance().BarPosition;
                _barControl.RowIndex = Configuration.GetInstance().BarRowIndex;
                _barControl.Left = Configuration.GetInstance().BarLeft;
				_barControl.Visible = true;
			}
			// Set on both paths, so later events never run setup again.
			_isSetup = true;
		}

		private void ResetUI()
		{
			log.Debug("Resetting UI...");
			foreach( DictionaryEntry entry in _buttons )
			{
				log.Debug( "Disposing Button : " + entry.Key);
				ToolbarControl btn = entry.Value as ToolbarControl;
				if ( btn != null )
				{
					btn.Dispose();
				}
			}
			if (_barControl != null)
			{
                // The bar's position is copied into Configuration before Delete, while it can
                // still be read.
                Configuration.GetInstance().BarPosition = _barControl.Position;
                Configuration.GetInstance().BarRowIndex = _barControl.RowIndex;
                Configuration.GetInstance().BarLeft = _barControl.Left;

                _barControl.Delete();
                OutlookInterface.DisposeObject(_barControl);
                _barControl = null;
			}
		}

        public void Close()
        {
            log.Debug( "OutlookEvent! Explorer Close" );
            Dispose();
            // The wrapper disposes itself first, then asks the parent to drop it from its list.
            _parent.DeRegisterExplorer( this );
        }
        
        public void Deactivate()
        {
            log.Debug( "OutlookEvent! Explorer Deactivate" );
        }
        
        public void Activate()
        {
            log.Debug( "OutlookEvent! Explorer Activate" );
        }
        
        public void SelectionChange()
        {
            log.Debug( "OutlookEvent! Explorer SelectionChange" );	
            // On the first selection change the toolbar is built and its folder state applied.
            if (!_isSetup)
            {
                SetupUIControls();
                FolderSwitch();
            }
	    }

        public void BeforeViewSwitch( object NewView, ref bool Cancel )
        {
            log.Debug( "OutlookEvent! Explorer BeforeViewSwitch" );
        }
        
        public void ViewSwitch()
        {
            log.Debug( "OutlookEvent! Explorer ViewSwitch" );
            if (!_isSetup)
            {
                SetupUIControls();
            }
        }
        
        public void BeforeFolderSwitch( object NewFolder, ref bool Cancel )
        {
            log.Debug( "OutlookEvent! Explorer BeforeFolderSwitch" );
        }
        
        public void FolderSwitch()
        {
            log.Debug( "OutlookEvent! Explorer FolderSwitch" );
	    	if (!_isSetup)
            {
                SetupUIControls();
            }

            // The bar is enabled only for folders whose default item type is mail; no current
            // folder disables it.
            _barControl.Enabled = ( _olExplorerClass.CurrentFolder != null && _olExplorerClass.CurrentFolder.DefaultItemType == Outlook.OlItemType.olMailItem );
            UpdateUI();
        }
    }
}
