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
    private RegistryKey iMailLightKey = null;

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
      this.iMailLightKey = HKCU.OpenSubKey(@"Software\Tallevex\iMailLight", true);
    }

    /// <summary>
    /// Denn letzten Eintrag aus der Registry für "Culture auslesen.
    /// </summary>
    /// <returns>Culture Infos</returns>
    public String getCurrentCultureInfo()
    {
      // "de-DE" is returned both when the key is missing and when the value is missing.
      String culture = "de-DE";
      if (this.HKCU != null)
      {
        if (this.iMailLightKey != null)
        {
          culture = iMailLightKey.GetValue("Culture", "de-DE").ToString();
        }
        return culture;
      }
      return culture;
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
        if (this.iMailLightKey != null)
        {
          path = iMailLightKey.GetValue("Path", @"C:\").ToString();
        }
        return path;
      }
      return path;
    }
  }
}
