using System;
using MAPI33;
using iText.Knowledge;
using Microsoft.Office.Interop.Outlook;
using iMailLight.ExtMAPI;
using iMailLight;
using iMailLight.MailManagement;
using iMailLight.COM;
using log4net;
using System.Reflection;

namespace iMailLight.Model
{
	/// <summary>
	/// <b>class OutlookDocument</b>
	/// Ein OutlookDocument repraesentiert ein Outlook.MailItem.
	/// </summary>
	[ System.Runtime.InteropServices.ComVisible( false ) ]
	[ Serializable ]
	public class OutlookDocument : Document
	{
// ---- Info
		[NonSerialized] 
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Regulaerer Ausdruck der alle HTML Tags findet.
		/// </summary>
		[NonSerialized]
		private static System.Text.RegularExpressions.Regex htmlTagRegex = new System.Text.RegularExpressions.Regex("<[^>]*>");

// ---- Attributes
		/// <summary>
		/// Entry ID des Objektes.
		/// </summary>
		protected MAPI33.ENTRYID entryid = null;

		/// <summary>
		/// Store Entry ID an dem das Objekt gespeichert ist.
		/// </summary>
		protected MAPI33.ENTRYID storeId = null;

		/// <summary>
		/// Search Key des Objektes.
		/// </summary>
		protected MAPI33.ENTRYID searchKey = null;

		/// <summary>
		/// Konstruktor der Klasse OutlookDocument.
		/// </summary>
		/// <param name="entryid">EntryID der MailID.</param>
		/// <param name="storeId">StoreID in der die MailID ist.</param>
		/// <param name="searchKey">SearchKey des Objektes.</param>
		public OutlookDocument(MAPI33.ENTRYID entryid, MAPI33.ENTRYID storeId, MAPI33.ENTRYID searchKey) : 
			base(iMailLight.ExtMAPI.ExtendedMAPI.ConvertEntryID(entryid))
		{
			log.Debug("OutlookDocument created " + this.ID);
			this.entryid = entryid;
			this.searchKey = searchKey;
			this.storeId = storeId;
		}

		/// <summary>
		/// Konstruktor der Klasse OutlookDocument.
		/// </summary>
		/// <param name="item">Das Outlook.MailItem.</param>
		public OutlookDocument(MailItem item) : base(item.EntryID)
		{
			log.Debug("OutlookDocument created " + this.ID);
			
			Error hr;
			IntPtr unknown = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(item.MAPIOBJECT);
			IMessage message = (IMessage)unknown;
			// The pointer can be released right away because the cast to IMessage is expected to
			// hold its own reference, which the using below frees.
			System.Runtime.InteropServices.Marshal.Release(unknown);

			using(message)
			{
				//PR_ENTRYID
				MAPI33.MapiTypes.Value propValue;
				hr = MAPI33.Helpers.Property.Get( message, MAPI33.Tags.PR_ENTRYID, out propValue );
				if(hr != Error.SUCCESS)
				{
					throw new MAPIException("Error : could not get EntryID " + hr.ToString());
				}
				entryid = ENTRYID.Create(propValue);
				
				hr = MAPI33.Helpers.Property.Get( message, MAPI33.Tags.PR_STORE_ENTRYID, out propValue );
				if(hr != Error.SUCCESS)
				{
					throw new MAPIException("Error : could not get Store EntryID " + hr.ToString());
				}
				storeId = ENTRYID.Create(propValue);
				
				// searchKey comes from GetUniqueEntryID here, but from PR_SEARCH_KEY in the other
				// constructor, so Equals between documents made in different ways depends on both
				// giving matching bytes.
				searchKey = iMailLight.ExtMAPI.ExtendedMAPI.GetUniqueEntryID(message);
			}
		}

		/// <summary>
		/// Getter der den SearchKey des OutlookDocuments zurueckgibt.
		/// </summary>
		/// <value>returns the unique search key of this OutlookDocument</value>
		public string SearchKey
		{
			get
			{
				return iMailLight.ExtMAPI.ExtendedMAPI.ConvertEntryID(searchKey);
			}
		}

		/// <summary>
		/// Vergleicht ein Objekt mit diesem OutlookDocument.
		/// </summary>
		/// <param name="obj">Vergleichsobjekt.</param>
		/// <returns>True, falls die Objekte gleich sind.</returns>
		public override bool Equals(object obj)
		{
			OutlookDocument tmp = obj as OutlookDocument;
			
			if (tmp == null)
				return false;
	
			// Two documents are equal when their converted search keys match, so the same message
			// in different folders or stores counts as one document.
			if (iMailLight.ExtMAPI.ExtendedMAPI.ConvertEntryID(searchKey) == iMailLight.ExtMAPI.ExtendedMAPI.ConvertEntryID(tmp.searchKey))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Uebergibt einen Hashwert fuer dieses Objekt.
		/// </summary>
		/// <returns>Hashwert</returns>
		public override int GetHashCode()
		{
			// This hashes the ENTRYID object, while Equals compares converted strings; unless
			// ENTRYID hashes by value, equal documents can give different hashes.
			return searchKey.GetHashCode();
		}

		/// <summary>
		/// Gibt den Header und Body des OutlookDocument zurueck.
		/// @return der Inhalt des Dokumentes.
		/// </summary>
		/// <returns>Inhalt des Dokumentes.</returns>
		public override string getContent()
		{
			try
			{
				ExtendedMAPI emapi = ExtendedMAPI.GetInstance();
				System.Resources.ResourceManager rm = new System.Resources.ResourceManager("iMailLight.Resources.Global",this.GetType().Assembly);

				MAPI33.IUnknown unk = null;
				IMessage message=null;
				MAPI33.MAPI.TYPE type;
				Error hr;
			
				hr = emapi.GetMessageStore(storeId).OpenEntry(entryid, System.Guid.Empty, MAPI33.MsgStore.FLAGS.MAPI_DEFERRED_ERRORS, out type, out unk);
				using(unk)
				{
					// NOT_FOUND shows a warning box but does not return, so execution continues to
					// the type check and usually ends in a MAPIException that returns "".
					if(hr == Error.MAPI_E_NOT_FOUND)
					{
						System.Windows.Forms.MessageBox.Show(Util.ActiveWindow.Active, rm.GetString("error.MessageNotFound"), rm.GetString("error.Title"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
					}
					else if (hr != Error.SUCCESS)
					{
						throw new MAPIException("Error : " + hr.ToString());
					}
					if(type!=MAPI.TYPE.MAPI_MESSAGE)
					{
						throw new MAPIException("Not a Message");
					}
					else if(unk == null)
					{
						throw new MAPIException("Folder is NULL");
					}
					message = (IMessage)unk;
				}
				using (message) 
				{
					// get configuration instance
					iMailLight.Configuration config = iMailLight.Configuration.GetInstance();
					// read mail using supported methods
					string ret = iMailLight.ExtMAPI.ExtendedMAPI.GetPotentialLargeString(message, MAPI33.Tags.PR_BODY);
					if(ret.Length==0)
					{
						// The HTML body is used only when the plain body is empty; StripHtml
						// decides whether its tags stay in the text.
						ret = iMailLight.ExtMAPI.ExtendedMAPI.GetPotentialLargeString(message, MAPI33.Tags.PR_BODY_HTML);
					}
					// strip HTML?
					if(config.StripHtml){ret = StripHTML(ret);}
					
					// strip signature?
					if(config.StripSignature){ret = StripSignature(ret);}

					// use subject
					if(config.UseSubject)
					{
						// The subject is appended after signature stripping, so it stays even when
						// the body is cut at the signature marker.
						ret += " " + iMailLight.ExtMAPI.ExtendedMAPI.GetPotentialLargeString(message, MAPI33.Tags.PR_NORMALIZED_SUBJECT);
					}

					return ret;
				}
			}
			catch (MAPIException)
			{
				// A MAPI failure gives empty content rather than an exception, so the mail adds no
				// terms to training or classification.
				return "";
			}
		}

		/// <summary>
		/// Strips out the plain text signature
		/// </summary>
		private static string StripSignature(string input)
		{
			// The marker is the conventional "-- " delimiter line with its CRLF; everything from
			// the newline before it to the end is dropped, and text without the marker is returned
			// unchanged.
			int pos = input.IndexOf("\n-- \r\n", 0, input.Length);
			if (pos > -1)
			{
				return input.Remove(pos, input.Length-pos);
			}
			else
			{
				return input;
			}
		}

		/// <summary>
		/// Strips out the HTML.
		/// </summary>
		/// <param name="input">The input HTML</param>
		/// <returns>The input without any HTML</returns>
		internal static string StripHTML(string input)
		{ 
			if (input == null)
			{
				throw new System.ArgumentNullException();
			}

			// Delete all html tags 
			return htmlTagRegex.Replace(input, ""); 
		} 
	}
}
