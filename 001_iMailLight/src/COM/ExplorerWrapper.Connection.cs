using System;
using System.Runtime.InteropServices.ComTypes;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace iMailLight.COM
{
	internal partial class ExplorerWrapper
	{
		private IConnectionPoint _cp = null;
		private int _cookie;

		/// <summary>
		/// Connects this wrapper to its explorer's events.
		/// </summary>
		private void Advise()
		{
			IConnectionPointContainer cpc = (IConnectionPointContainer)_olExplorerClass;
			Guid g = typeof( Outlook.ExplorerEvents ).GUID;
			cpc.FindConnectionPoint( ref g, out _cp );
			_cp.Advise( this, out _cookie );
		}

		/// <summary>
		/// Unadvises, removes the toolbar (its position is kept in the configuration) and releases
		/// the explorer. The toolbar exists only once SetupUIControls has run.
		/// </summary>
		public void Dispose()
		{
			_cp.Unadvise( _cookie );
			if ( _buttons != null )
			{
				ResetUI();
			}
			OutlookInterface.DisposeObject( _olExplorerClass );
		}
	}
}
