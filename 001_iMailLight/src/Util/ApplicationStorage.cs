/*
 * Keeps settings in a Hashtable loaded from settings.dat with BinaryFormatter. The file sits in a
 * per-assembly folder under the user's application data directory. Save serializes the whole table
 * and replaces the file. The same folder also holds model.dat, whose stream is handed out
 * separately.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

namespace iMailLight.Util
{
 

  /// <summary>
  /// Summary description for ApplicationStorage.
  /// </summary>
  [Serializable]
  [ComVisible(false)]
  public class ApplicationStorage : Hashtable
  {
    /// <summary>
    /// Folder path ending in a separator, &lt;ApplicationData&gt;\&lt;assembly name&gt;\, so file
    /// names can be appended directly.
    /// </summary>
    private string STORE = string.Format("{0}{1}{2}{3}",
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
        Path.DirectorySeparatorChar,
        Assembly.GetExecutingAssembly().GetName().Name,
        Path.DirectorySeparatorChar);

    private string STORECONF = "settings.dat";

    public ApplicationStorage()
    {
      Init();
    }

    /// <summary>
    /// Used by BinaryFormatter; it restores entries only and does not run Init.
    /// </summary>
    protected ApplicationStorage(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }

    /// <summary>
    /// Copies file entries over this table without clearing it, so ReLoad keeps keys that are
    /// absent from the file. An empty or newly created file changes nothing.
    /// </summary>
    private void Init()
    {
      if (!Directory.Exists(STORE))
      {
        Directory.CreateDirectory(STORE);
      }

      Stream input = null;
      try
      {
        input = new FileStream(STORE + STORECONF, FileMode.OpenOrCreate);
        if (input != null && input.Length > 0)
        {
          IFormatter formatter = new BinaryFormatter();
          formatter.Binder = new MyBinder();
          Hashtable properties = (Hashtable)formatter.Deserialize(input);
          IDictionaryEnumerator er = properties.GetEnumerator();
          while (er.MoveNext())
          {
            this[er.Key] = er.Value;
          }
        }
      }
      finally
      {
        if (input != null)
        {
          input.Close();
        }
      }
    }

    /// <summary>
    /// Opened without truncation; the caller owns the stream and must close it.
    /// </summary>
    public Stream OpenModelFileStream()
    {
      return new FileStream(STORE + "model.dat", FileMode.OpenOrCreate);
    }

    /// <summary>
    /// Sample Name Binder for customized deserialization of an assembly.
    /// </summary>
    /// 

    sealed class MyBinder : SerializationBinder
    {
      public override Type BindToType(string assemblyName, string typeName)
      {
        return Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));
      }
    }

    public void ReLoad()
    {
      Init();
    }

    public void Save()
    {
      Stream output = null;
      try
      {
        // FileMode.Create truncates the existing file before the table is written.
        output = new FileStream(STORE + STORECONF, FileMode.Create);
        if (output != null)
        {
          IFormatter formatter = new BinaryFormatter();
          formatter.Serialize(output, this);
        }
      }
      finally
      {
        if (output != null)
        {
          output.Close();
        }
      }
    }
  }
}
