/*
 * Keeps reply templates per folder in a Hashtable persisted to responder.dat in the user's
 * assembly-scoped isolated storage. A folder key maps to a template name, and the key
 * <name>_content holds that template's text. Lookups therefore go from folder to name, then from
 * name to text. setReplyTemplate and removeReplyTemplate save the whole table right after each
 * change, and loading uses a binder that admits only the types such a table contains.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

using iMailLight.Forms;

namespace iMailLight.Util
{

    /// <summary>
    /// Summary description for SuggestedResponder.
    /// </summary>
    [Serializable]
    [ComVisible(false)]
    public class SuggestedResponder : Hashtable
    {
        private string STORE = "responder.dat";
        private IsolatedStorageFile storage = null;
        private RegistryOperations registryOps = null;

        /// <summary>
        /// Init runs before registryOps is set, and a store holding any other type makes Init throw
        /// out of the constructor.
        /// </summary>
        public SuggestedResponder()
        {
            Init();
            registryOps = new RegistryOperations();
        }

        /// <summary>
        /// The deserialized instance serves only as a source of entries that Init copies, so its
        /// own fields stay unset.
        /// </summary>
        protected SuggestedResponder(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Returns with the table untouched when responder.dat does not exist. Otherwise, stored
        /// entries overwrite matching keys without clearing the table first, so ReLoad keeps keys
        /// that are no longer in the file.
        /// </summary>
        private void Init()
        {
            storage = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);

            if (storage.GetFileNames(STORE).Length == 0)
                return;

            Stream fis = new IsolatedStorageFileStream(STORE, FileMode.OpenOrCreate, storage);

            if (fis != null)
            {
                try
                {
                    IFormatter formatter = new BinaryFormatter();
                    formatter.Binder = new MyBinder();
                    Hashtable properties = (Hashtable)formatter.Deserialize(fis);
                    IDictionaryEnumerator er = properties.GetEnumerator();
                    while (er.MoveNext())
                        this[er.Key] = er.Value;
                }
                finally
                {
                    fis.Close();
                }
            }
        }

        /// <summary>
        /// Name Binder that only admits the types a stored responder table consists of.
        /// </summary>
        /// 

        sealed class MyBinder : SerializationBinder
        {
            /// <summary>
            /// Any type other than the four listed throws SerializationException, which aborts
            /// Deserialize; Init's finally still closes the stream.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type typeToDeserialize = Type.GetType(String.Format("{0}, {1}",
                    typeName, assemblyName));

                if (typeToDeserialize != typeof(SuggestedResponder) && typeToDeserialize != typeof(Hashtable)
                    && typeToDeserialize != typeof(string) && typeToDeserialize != typeof(object[]))
                {
                    throw new SerializationException("Unexpected type in responder store: " + typeName);
                }

                return typeToDeserialize;
            }
        }

        /// <summary>
        /// Removes the whole isolated store, responder.dat included, but the entries in memory are
        /// not cleared.
        /// </summary>
        public void deleteStore()
        {
            storage.Remove();
        }

        public void ReLoad()
        {
            Init();
        }

        public void Save()
        {
            Stream fos = new IsolatedStorageFileStream(STORE, FileMode.Create, storage);

            if (fos != null)
            {
                try
                {
                    IFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(fos, this);
                }
                finally
                {
                    fos.Close();
                }

            }
        }

        /// <summary>
        /// Only the folder's mapping is removed. The &lt;name&gt;_content text stays, so other
        /// folders mapped to the same name keep their text. A null or empty folder changes nothing
        /// and saves nothing.
        /// </summary>
        public void removeReplyTemplate(string folder)
        {
            if (folder != "" && folder != null)
            {
                if (this[folder] != null)
                {
                    this.Remove(folder);
                }
                Save();
            }
        }

        /// <summary>
        /// Example: folder "Inbox" with file C:\t\Thanks.txt stores "Inbox" mapped to "Thanks" and
        /// "Thanks_content" holding the file text, then saves. Another file with the same base name
        /// overwrites that shared text.
        /// </summary>
        public void setReplyTemplate(string folder, string file)
        {
            if (file != "" && file != null && folder != "" && folder != null)
            {
                // If reading fails, the error is shown and "" comes back; the folder then keeps
                // its old template.
                string templateName = readTemplateName(file);
                string templateText = readTemplateText(file);
                if (templateName == "" || templateText == "")
                {
                    return;
                }

                if (this[folder] != null)
                {
                    this.Remove(folder);
                }
                this[folder] = templateName;
                if (this[templateName + "_content"] != null)
                {
                    this.Remove(templateName + "_content");
                }
                this[templateName + "_content"] = templateText;

                Save();
            }
        }

        /// <summary>
        /// Opens the file only to get FileStream.Name, the full path, and to confirm it can be
        /// read.
        /// </summary>
        private string readTemplateName(string fileName)
        {
            try
            {
                string templateName = null;
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Write))
                {
                    templateName = getName(fs.Name);
                }
                return templateName;
            }
            catch (Exception e)
            {
                ErrorForm.Publish(e);
            }
            return "";
        }

        private string readTemplateText(string fileName)
        {
            try
            {
                string templateText = null;
                // Each line is appended with "\n", so "\r\n" breaks become "\n" and a non-empty
                // result ends in "\n".
                using (StreamReader sr = new StreamReader(fileName, System.Text.Encoding.Default))
                {
                    String line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        templateText = templateText + line + "\n";
                    }
                    sr.Close();
                    return templateText;
                }
            }
            catch (Exception e)
            {
                ErrorForm.Publish(e);
            }
            return "";
        }

        /// <summary>
        /// Takes the text between the last backslash and the last dot, so C:\t\Thanks.txt gives
        /// "Thanks". With no dot, end is -1 and Substring throws, which readTemplateName catches,
        /// shows and turns into "".
        /// </summary>
        private string getName(string path)
        {
            int end = path.LastIndexOf(".");
            int start = path.LastIndexOf("\\");
            return path.Substring(start + 1, end - (start + 1));
        }

        /// <summary>
        /// An unmapped folder gives "". A null folder makes the Hashtable indexer throw, and that
        /// error is shown and also gives "".
        /// </summary>
        public string getTemplateNameForFolder(string folder)
        {
            try
            {
                string Template_Name = "";
                if (this[folder] != null)
                {
                    Template_Name = this[folder].ToString();
                }
                return Template_Name;
            }
            catch (Exception e)
            {
                ErrorForm.Publish(e);
                return "";
            }
        }

        /// <summary>
        /// An unknown name gives "", while a null name becomes the key "_content" through
        /// concatenation instead of throwing.
        /// </summary>
        public string getTemplateTextForTemplateName(string template_Name)
        {
            try
            {
                string Template_Text = "";
                if (this[template_Name + "_content"] != null)
                {
                    Template_Text = this[template_Name + "_content"].ToString();
                }
                return Template_Text;
            }
            catch (Exception e)
            {
                ErrorForm.Publish(e);
                return "";
            }
        }
    }
}
