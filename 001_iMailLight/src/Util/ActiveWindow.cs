using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;

namespace iMailLight.Util
{
	/// <summary>
	/// <b>class ActiveWindow</b>
	/// Freundlicher Singleton ermoeglicht den aktiven Windows-Dialog zurueckzugeben - dies
	/// wird benoetigt um modale Dialoge ueber eine aktive Anwendung legen zu koennen.
	/// </summary>
	public class ActiveWindow : IWin32Window
	{
		/// <summary>
		/// Das einzige Objekt vom Typ ActiveWindow.
		/// </summary>
		private static ActiveWindow window = new ActiveWindow();

		/// <summary>
		/// Freundlicher Private Konstruktor des Singleton.
		/// </summary>
		private ActiveWindow()
		{
		}

		/// <summary>
		///  Einzige Instanz des Singletons.
		/// </summary>
		public static IWin32Window Active
		{
			get { return window; }
		}

		/// <summary>
		/// Gibt den aktiven Windowshandle zurueck.
		/// </summary>
		IntPtr	IWin32Window.Handle
		{
			get
			{
				// The Outlook main window is found by its window class, so dialogs are parented to
				// Outlook even when another window is in front.
				int hWnd = FindWindow("rctrl_renwnd32", null);

				// FindWindow returns 0 when no such window exists; only then is the foreground
				// window used as the owner.
				if( hWnd == 0 )
					hWnd = GetForegroundWindow();

				// The handle is looked up again on every read, so the owner follows whichever
				// window currently matches.
				return new IntPtr( hWnd );
			}
		}

		/// <summary>
		/// Gibt das aktiv im Vordergrund liegende Fenster zurück.
		/// Achtung: Modales Form das aufgerufen wurde kommt nicht zurueck!!
		/// </summary>
		/// <returns>window handle</returns>
		[DllImport( "user32.dll" )] private static extern int GetForegroundWindow();
		/// <summary>
		/// Findet ein Fenster.
		/// </summary>
		[DllImport( "user32.dll" )] public static extern int FindWindow( string strclassName, string strWindowName );
	}
}
