using System;
using Microsoft.Win32;

namespace iMailLight.Util
{
  /// <summary>
  /// Reads settings from HKCU\Software\Tallevex\iMailLight.
  /// </summary>
  public class RegistryOperations
  {
    private RegistryKey HKCU = null;
    private RegistryKey iMLRegKeyPath = null;

    /// <summary>
    /// Hier wird der Pfad gesetzt, unter dem die Testwerte abgelegt werden sollen
    /// </summary>
    public RegistryOperations()
    {
      /*
       * Der Eintrag in der Registry kann wie folgt aussehen:
       * 
       * [HKEY_CURRENT_USER\Software\Tallevex\iMailLight]
       * "Version"="1.4.2.0"
       * "Culture"="en-GB"
       * "Path"="D:\\Programme\\iMail-Light_DEVELOPMENT\\trunk\\Setup\\deploy\\Emailklassifizierungen_Germany_StudentModell"
       */

      this.HKCU = Registry.CurrentUser;
      // The key is opened for writing. OpenSubKey returns null when the key is missing, and the
      // getters then fall back to their defaults.
      this.iMLRegKeyPath = HKCU.OpenSubKey(@"Software\Tallevex\iMailLight", true);
    }

    /// <summary>
    /// Denn letzten Eintrag aus der Registry für "Culture auslesen.
    /// </summary>
    /// <returns>Culture Infos</returns>
    public String getCurrentCultureInfo()
    {
      // "de-DE" is returned both when the key is missing and when the value is missing.
      String Culture = "de-DE";
      if (this.HKCU != null)
      {
        if (this.iMLRegKeyPath != null)
        {
          Culture = iMLRegKeyPath.GetValue("Culture", "de-DE").ToString();
        }
        return Culture;
      }
      return Culture;
    }

    /// <summary>
    /// Diese Methode liest aus der Registry den Installationspfad aus.
    /// </summary>
    /// <returns>Installationspfad</returns>
    public String getInstallationPath()
    {
      // A missing key gives "", and a missing value gives @"C:\".
      String path = "";
      if (this.HKCU != null)
      {
        if (this.iMLRegKeyPath != null)
        {
          path = iMLRegKeyPath.GetValue("Path", @"C:\").ToString();
        }
        return path;
      }
      return path;
    }
  }
}
