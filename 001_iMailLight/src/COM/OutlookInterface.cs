using System;
using System.Runtime.InteropServices;
using log4net;
using Outlook = Microsoft.Office.Interop.Outlook;
using iMailLight.ExtMAPI;

namespace iMailLight.COM
{
	// <summary>
	/// Summary description for OutlookInterface.
	/// </summary>
    [ComVisible( false )]
    public class OutlookInterface
    {
		private static readonly ILog log = LogManager.GetLogger( System.Reflection.MethodBase.GetCurrentMethod().DeclaringType );
		private static OutlookInterface theOne = null;
		private static readonly object lockObject = new Object();

        private Outlook.Application app = null; //Outlook-Application object
        private Outlook.NameSpace ns = null; //Outlook-NameSpace object
        private ExtendedMAPI extMAPI = null;

        private OutlookInterface(Outlook.Application olApp)
        {
            app = olApp;
            // "MAPI" is the only namespace Outlook exposes through GetNamespace.
            ns = olApp.GetNamespace("MAPI");
            extMAPI = ExtendedMAPI.GetInstance();
            extMAPI.Connect();
        }

        /// <summary>
        /// Must be called exactly once before GetInstance; a second call throws.
        /// </summary>
        public static void Initialize(Outlook.Application olApp)
        {
            lock (lockObject)
            {
                if (theOne == null)
                {
                    theOne = new OutlookInterface( olApp );
                }
                else
                {
                    throw new Exception("OutlookInterface already initalized...");
                }
            }
        }

        /// <summary>
        /// Throws until Initialize has run, so callers never receive a null instance.
        /// </summary>
        public static OutlookInterface GetInstance()
        {
			lock( lockObject )
			{
				if ( theOne != null)
				{
					return  theOne;
				}
				else
				{
					throw new Exception("Initialize OutlookInterface first!");
				}
			}
        }

        public void Dispose()
        {
			log.Debug("OutlookInterface shutdown");
            // Extended MAPI is disconnected before the Outlook namespace and application are
            // released.
            extMAPI.Disconnect();
            extMAPI = null;
            DisposeObject(ns);
            DisposeObject(app);

        }

        public Outlook.Application Application
        {
            get
            {
                return app;
            }
        }

        public Outlook.NameSpace NameSpace
        {
            get
            {
                return ns;
            }
        }

        /// <summary>
        /// Builds a path of names from the top-most folder down, e.g. "/Inbox/Work"; the store root
        /// adds nothing because its parent is not a folder.
        /// </summary>
        public static string GetFolderPath(Outlook.MAPIFolder folder)
        {
            if ((folder != null) && (folder.Parent != null) && (folder.Parent is Outlook.MAPIFolder))
            {
                return GetFolderPath(folder.Parent as Outlook.MAPIFolder) + "/" + folder.Name;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Relases the passed in COM object and sets it to NULL.
        /// </summary>
        /// <param name="obj">The COM object to release.</param>
        /// <remarks>
        /// This should be used only within finally blocks to ensure
        /// that the object is always released and the application
        /// doesn't leak memory.
        /// Callers are also responsible to not use the reference
        /// after it's been released.
        /// </remarks>
        public static void DisposeObject(object obj)
        {
           // Releasing until the count reaches zero frees every runtime wrapper reference at once,
           // so any other holder of the same object loses it too.
           try
           {
				if (obj != null)
				{
					if (Marshal.IsComObject(obj))
					{
						while ( Marshal.ReleaseComObject(obj) > 0 );
					}
				}
			}
			catch ( NullReferenceException e )
			{
				log.Error( "Exception " + e.Message );
			}
			finally 
			{
				// Only the local parameter is cleared; the caller's variable still points to the
				// released object.
				obj = null;
			}
        }
    }
}
