using System;
using System.Reflection;
using System.Runtime.InteropServices;

using iMailLight.COM;
using iMailLight.Forms;

using log4net;
using log4net.Config;

using Extensibility;

using Application = Microsoft.Office.Interop.Outlook.Application;

namespace iMailLight
{
  /// <summary>
  /// COM-visible entry point. The host finds it by this Guid and ProgId, so changing either breaks
  /// the registration.
  /// </summary>
  [ComVisible(true)]
  [Guid("73CD26B3-D1ED-4681-AD26-AA4F7AAAA75D")]
  [ProgId("iMailLight.Connect")]
  public class Connect : IDTExtensibility2
  {
    private static readonly ILog LOGGER = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

    private Application applicationObject = null;
    private object addInInst = null;
    private bool isDisposed = false;
    private AddInManager addInManager = null;

    /// <summary>
    /// Konstruktor des Add-Ins
    /// </summary>
    public Connect()
    {
    }

    public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
    {
      try
      {
        LOGGER.Debug("Starting Add-In....");

        this.applicationObject = (Application) application;
        this.addInInst = addInInst;

        // At startup the host calls OnStartupComplete itself. When the add-in is loaded later, it
        // is called here so that setup still runs.
        if (connectMode != ext_ConnectMode.ext_cm_Startup)
        {
          // This function is only called when the connectmode is not ext_cm_Startup
          OnStartupComplete(ref custom);
        }
      }
      catch (Exception e)
      {
        ErrorForm.Publish(e);
      }
    }

    /// <summary>
    /// Wird bei bestimmten Ereignissen vom Host-Programm aufgerufen, z.B. Deinstallation des Add-Ins
    /// </summary>
    /// <param name="disconnectMode">The disconnect mode.</param>
    /// <param name="custom">The custom.</param>
    public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
    {
      // On host shutdown the host has already called OnBeginShutdown. In other modes it is called
      // here so cleanup still runs.
      if (disconnectMode != ext_DisconnectMode.ext_dm_HostShutdown)
      {
        OnBeginShutdown(ref custom);
      }

      this.applicationObject = null;
    }

    /// <summary>
    /// Wird bei der Aktualisierung von Add-Ins aufgerufen.
    /// </summary>
    /// <param name="custom">Benutzerdefiniertes Parameter-Array.</param>
    public void OnAddInsUpdate(ref Array custom)
    {
    }

    /// <summary>
    /// Wird beim Starten von Anwendungen nach Addins aufgerufen.
    /// Hier können z.B. die Menü- und Symbolleisten-GUI-Elemente initialisiert werden.
    /// </summary>
    /// <param name="custom">Benutzerdefiniertes Parameter-Array.</param>
    public void OnStartupComplete(ref Array custom)
    {
      try
      {
        // OutlookInterface is initialized before AddInManager is created.
        OutlookInterface.Initialize(this.applicationObject);
        this.addInManager = new AddInManager(this);
      }
      catch (Exception e)
      {
        ErrorForm.Publish(e);
      }
    }

    /// <summary>
    /// Wird beim Beenden des Host-Programms aufgerufen
    /// </summary>
    /// <param name="custom">Benutzerdefiniertes Parameter-Array.</param>
    public void OnBeginShutdown(ref Array custom)
    {
      LOGGER.Debug("Initiate shutdown by AddIn");
      UnInitHandler();
    }

    public void UnInitHandler()
    {
      // Repeated calls do nothing once isDisposed is set. It is set only after cleanup succeeds,
      // so a failed cleanup runs again on the next call.
      if (!this.isDisposed)
      {
        try
        {
          LOGGER.Debug("Shutting down add-in...");

          if (this.addInManager != null)
          {
            this.addInManager.Dispose();
          }

          OutlookInterface ol = OutlookInterface.GetInstance();

          if (ol != null)
          {
            ol.Dispose();
          }

          this.addInManager = null;
          this.isDisposed = true;
        }
        catch (Exception e)
        {
          ErrorForm.Publish(e);
        }
        finally
        {
          // Forces collection and runs pending finalizers before control returns to the host.
          GC.Collect();
          GC.WaitForPendingFinalizers();
        }
      }
    }
  }
}
