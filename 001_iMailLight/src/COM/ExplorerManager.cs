/*
 * Keeps one ExplorerWrapper for each Outlook explorer window and passes changes on to all of them.
 * A NewExplorer event registers a wrapper, and registration at once runs the wrapper's
 * FolderSwitch to build its toolbar. UpdateUI forwards to every registered wrapper, so a single
 * configuration change refreshes all windows. Dispose disposes every wrapper, unadvises the event
 * connection when one was made, and releases the Explorers COM object.
 */
using System.Collections;
using log4net;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace iMailLight.COM
{
	internal partial class ExplorerManager : Microsoft.Office.Interop.Outlook.ExplorersEvents
	{
		private static readonly ILog log = LogManager.GetLogger( System.Reflection.MethodBase.GetCurrentMethod().DeclaringType );
		private Outlook.Explorers _explorers = null;
		/// <summary>
		/// Holds every registered wrapper; each one reaches back through its AddInManager property.
		/// </summary>
		private IList _explorerWrappers = null;
		private AddInManager _addInManager = null;

		public ExplorerManager( AddInManager addInManager )
		{
			log.Debug( "ExplorerManager created...." );
			_explorerWrappers = new ArrayList();

			_addInManager = addInManager;
            // OutlookInterface.GetInstance throws unless OutlookInterface.Initialize has already
            // run, so this manager must be created after it.
            _explorers = OutlookInterface.GetInstance().Application.Explorers;
		}

		public AddInManager AddInManager
		{
			get
			{
				return _addInManager;
			}
		}

		#region ExplorerContainerEvents

		public ExplorerWrapper RegisterExplorer( Outlook.Explorer newOlExplorer )
		{
			log.Debug( "Registering new Explorer..." );
            // The explorer is cast to ExplorerClass, which the wrapper needs for its events and
            // command bars.
            ExplorerWrapper newWrapper = new ExplorerWrapper( this, (Outlook.ExplorerClass)newOlExplorer );
            _explorerWrappers.Add( newWrapper );
			// Calling FolderSwitch directly builds the toolbar and sets its enabled state without
			// waiting for the explorer's first event.
			newWrapper.FolderSwitch();
            return newWrapper;
		}

        public void Dispose()
        {
            log.Debug( "Disposing ExplorerManager" );
            if ( _explorerWrappers != null )
            {
                foreach ( ExplorerWrapper oWrapper in _explorerWrappers )
                {
                    oWrapper.Dispose();
                }
            }
            // Unadvise runs only if a connection point was obtained.
            if ( _cp != null )
            {
                _cp.Unadvise( _cookie );
            }
            OutlookInterface.DisposeObject( _explorers );
        }

		public void UpdateUI()
		{
		     // Before the list is created this does nothing.
		     if (_explorerWrappers != null)
             {
                 foreach (ExplorerWrapper wrapper in _explorerWrappers)
                 {
                     wrapper.UpdateUI();
                 }
             }
		}

		#endregion ExplorerContainerEvents

		//Explorers Container-Events
		public void NewExplorer( Microsoft.Office.Interop.Outlook.Explorer newOlExplorer )
		{
			log.Debug( "OutlookEvent! NewExplorer opened" );
			RegisterExplorer( newOlExplorer );
		}
	}
}
