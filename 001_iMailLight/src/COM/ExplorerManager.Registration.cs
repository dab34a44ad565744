/*
 * Registers each explorer already open, then advises this manager on the Explorers collection's
 * connection point for ExplorersEvents, so explorers opened later reach it as events.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace iMailLight.COM
{
	internal partial class ExplorerManager
	{
		private IConnectionPoint _cp = null;
		/// <summary>
		/// Cookie returned by Advise; it identifies this subscription when it is unadvised.
		/// </summary>
		private int _cookie;

		/// <summary>
		/// Registers the explorers already open (1-based) and advises this manager for
		/// NewExplorer.
		/// </summary>
		public void Init()
		{
			for ( int i = 1; i <= _explorers.Count; i++ )
			{
				RegisterExplorer( _explorers.Item( i ) );
			}
			IConnectionPointContainer cpc = (IConnectionPointContainer)_explorers;
			Guid g = typeof( Outlook.ExplorersEvents ).GUID;
			cpc.FindConnectionPoint( ref g, out _cp );
			_cp.Advise( this, out _cookie );
		}

		public void DeRegisterExplorer( ExplorerWrapper wrapper )
		{
			_explorerWrappers.Remove( wrapper );
		}
	}
}
