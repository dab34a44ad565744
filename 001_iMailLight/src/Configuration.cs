/*
 * Exposes the add-in's persisted settings through one shared Configuration instance that wraps an
 * ApplicationStorage table. Each property reads or writes a named key in that table and supplies a
 * default when the key is absent. Changes stay in memory until Save writes the whole table back.
 * The Categoriser model is kept apart, in the storage's model file stream.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

using iMailLight.Util;

using iText;

using log4net;

using Microsoft.Office.Interop.Office;

namespace iMailLight
{
  [ComVisible(false)]
  public class Configuration
  {
    private static readonly ILog LOGGER = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Shared instance, assigned only after construction succeeds, so a failed load leaves it null
    /// and the next GetInstance call tries again.
    /// </summary>
    private static Configuration CONFIG = null;

    private ApplicationStorage applicationStorage = null;

    /// <summary>
    /// Any failure while loading the settings file is rethrown as ITextException, with the original
    /// exception as its cause.
    /// </summary>
    private Configuration()
    {
      try
      {
        this.applicationStorage = new ApplicationStorage();
      }
      catch (Exception e)
      {
        throw new ITextException("Could not load settings!", e);
      }
    }

    public static Configuration GetInstance()
    {
      if (CONFIG == null)
      {
        CONFIG = new Configuration();
      }
      return CONFIG;
    }

    public void Save()
    {
      this.applicationStorage.Save();
    }

    /// <summary>
    /// Closes the stream in finally, whether LoadState returns or throws; SaveCategoriser uses the
    /// same model file in the same way.
    /// </summary>
    public Categoriser LoadCategoriser()
    {
      Stream input = null;

      try
      {
        input = this.applicationStorage.OpenModelFileStream();
        return Categoriser.LoadState(input);
      }
      finally
      {
        if (input != null)
        {
          input.Close();
        }
      }
    }

    public void SaveCategoriser(Categoriser categoriser)
    {
      Stream output = null;

      try
      {
        output = this.applicationStorage.OpenModelFileStream();
        categoriser.SaveState(output);
      }
      finally
      {
        if (output != null)
        {
          output.Close();
        }
      }
    }

    /// <summary>
    /// Assigning null is ignored, so the stored list can be replaced but not cleared here. A key
    /// that was never set reads as null; StopWords follows the same rules.
    /// </summary>
    public IList ClassifiedDocuments
    {
      get
      {
        return (IList) this.applicationStorage["classifiedDocuments"];
      }
      set
      {
        if (value != null)
        {
          this.applicationStorage["classifiedDocuments"] = value;
        }
      }
    }

    public Hashtable StopWords
    {
      get
      {
        return (Hashtable) this.applicationStorage["stopWords"];
      }
      set
      {
        if (value != null)
        {
          this.applicationStorage["stopWords"] = value;
        }
      }
    }

    /// <summary>
    /// A missing key reads as false. IsTrained, StripSignature and StripHtml follow the same rule.
    /// </summary>
    public bool IsEnabled
    {
      get
      {
        object o = this.applicationStorage["isEnabled"];
        return o != null && (bool) o;
      }
      set
      {
        this.applicationStorage["isEnabled"] = value;
      }
    }

    public bool IsTrained
    {
      get
      {
        object o = this.applicationStorage["isTrained"];
        return o != null && (bool) o;
      }
      set
      {
        this.applicationStorage["isTrained"] = value;
      }
    }

    public bool StripSignature
    {
      get
      {
        object o = this.applicationStorage["stripSignature"];
        return o != null && (bool)o;
      }
      set
      {
        this.applicationStorage["stripSignature"] = value;
      }
    }

    public bool StripHtml
    {
      get
      {
        object o = this.applicationStorage["stripHtml"];
        return o != null && (bool)o;
      }
      set
      {
        this.applicationStorage["stripHtml"] = value;
      }
    }

    /// <summary>
    /// Unlike the other flags, a missing key reads as true, so this flag stays on until it is set
    /// to false.
    /// </summary>
    public bool UseSubject
    {
      get
      {
        object o = this.applicationStorage["useSubject"];
        return o == null || (bool) o;
      }
      set
      {
        this.applicationStorage["useSubject"] = value;
      }
    }

    /// <summary>
    /// Stored as the enum member's name, for example "msoBarTop", which Enum.Parse turns back into
    /// the value. A missing key gives msoBarTop, and an unknown name makes Enum.Parse throw.
    /// </summary>
    public MsoBarPosition BarPosition
    {
      get
      {
        string barPosition = (string) this.applicationStorage["barPosition"];
        return barPosition == null ? MsoBarPosition.msoBarTop : (MsoBarPosition) Enum.Parse(typeof(MsoBarPosition), barPosition);
      }
      set
      {
        this.applicationStorage["barPosition"] = value.ToString();
      }
    }

    /// <summary>
    /// A missing key gives -1, whereas BarLeft defaults to 0.
    /// </summary>
    public int BarRowIndex
    {
      get
      {
        object rowIndex = this.applicationStorage["barRowIndex"];
        return rowIndex == null ? -1 : (int) rowIndex;
      }
      set
      {
        this.applicationStorage["barRowIndex"] = value;
      }
    }

    public int BarLeft
    {
      get
      {
        object left = this.applicationStorage["barLeft"];
        return left == null ? 0 : (int) left;
      }
      set
      {
        this.applicationStorage["barLeft"] = value;
      }
    }
  }
}
