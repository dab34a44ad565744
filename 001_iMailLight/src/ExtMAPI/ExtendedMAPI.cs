/*
 * Wraps Extended MAPI through MAPI33 so that Outlook mail items can be read and their plain-text
 * body rewritten. One shared instance holds the logon session and a cache of opened message
 * stores. Connect must succeed before GetMessageStore or the Session property can be used.
 * Disconnect disposes the cached stores, logs off and uninitializes MAPI. The static helpers turn
 * an Outlook MailItem into a MAPI IMessage, read its entry ID, read string properties (streaming
 * them when a plain read fails with one particular error), and write PR_BODY followed by
 * SaveChanges. Connection and store failures surface as MAPIException, while the string and body
 * helpers log and return empty text or false.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Text;

using MAPI33;
using MAPI33.MapiTypes;
using __MAPI33__INTERNALS__;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace iMailLight.ExtMAPI
{
    /// <summary>
    /// Wrapper for Extended MAPI C library
    /// Allows modification of the e-mail body.
    /// </summary>
    [ComVisible(false)]
    public class ExtendedMAPI
    {
        #region Member

        /// <summary>
        /// Single shared instance, created by the first GetInstance call and never reset by this
        /// class, so every caller shares one session and one store cache.
        /// </summary>
        static ExtendedMAPI s_instance = null;

        private const MAPI.FLAGS m_logonFlags = MAPI.FLAGS.MAPI_USE_DEFAULT;
        private IMAPISession m_session = null;
        /// <summary>
        /// Keyed by the ENTRYID object, so a store is reused only when the same key compares equal;
        /// every cached store stays open until Disconnect disposes it and empties the cache.
        /// </summary>
        private Hashtable m_stores = null;	// dictionary of opened stores by their ID
        /// <summary>
        /// Set only after both MAPI.Initialize and LogonEx succeed. Connected also requires a
        /// non-null session, so both conditions must hold.
        /// </summary>
        private bool m_connected = false;


        #endregion
        #region Init + Cleanup

        /// <summary>
        /// private constructor!
        /// </summary>
        private ExtendedMAPI()
        {
            m_stores = new Hashtable();
        }

        /// <summary>
        /// Always use this method to get a MAPI Instance!
        /// </summary>
        public static ExtendedMAPI GetInstance()
        {
            // Created lazily on the first request. Later calls return the same object, and with it
            // the same connection state.
            if (s_instance == null)
            {
                s_instance = new ExtendedMAPI();
            }
            return s_instance;
        }
        #endregion

        /// <summary>
        /// Logger named after the declaring type. The static string and body helpers use it to
        /// report failures instead of throwing.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region High Level API
        /// <summary>
        /// Static helper method to determine if error is successful.
        /// </summary>
        static bool Success(Error error)
        {
            return error == Error.Success;
        }

        /// <summary>
        /// Guard run before any session or store work, so a call without a logon fails with
        /// MAPIException instead of reaching a null session.
        /// </summary>
        private void AssertLoggedInToMapi()
        {
            if (!Connected)
            {
                throw new MAPIException("No connection to extended MAPI");
            }
        }

        /// <summary>
        /// Returns MAPI Session if Interface is already connected
        /// </summary>
        private IMAPISession Session
        {
            get
            {
                AssertLoggedInToMapi();
                return m_session;
            }
        }

        /// <summary>
        /// Gets a specific MAPI message store in the Outlook profile
        /// </summary>
        /// <param name="storeId"></param>
        /// <returns></returns>
        public IMsgStore GetMessageStore(ENTRYID storeId)
        {
            // A cache hit returns the already opened store without calling MAPI again. Otherwise
            // the store is opened writable with deferred errors and MDB_NO_MAIL, then cached. The
            // cache keeps the reference, so a caller that disposed the store would leave a
            // disposed object behind for later lookups.
            AssertLoggedInToMapi();
            if (m_stores.Contains(storeId))
            {
                return (IMsgStore)m_stores[storeId];
            }
            Error error;
            IMsgStore store = null;
            error = m_session.OpenMsgStore(IntPtr.Zero, storeId, Guid.Empty, MAPISession.FLAGS.MDB_WRITE | MAPISession.FLAGS.MAPI_DEFERRED_ERRORS | MAPISession.FLAGS.MDB_NO_MAIL, out store);
            // A failed open is not cached, so a later call with the same ID tries again.
            if (error != Error.Success)
                throw new MAPIException("Error: "+ error.ToString());
            m_stores.Add(storeId, store);
            return store;
        }

        #endregion
        #region Connection Control

        /// <summary>
        /// Starts a connection and creates a MAPI Session with given profile
        /// </summary>
        public void Connect()
        {
            // Connecting twice is an error.
            if (m_connected && m_session != null)
            {
                throw new MAPIException("Already connected to Extended MAPI, disconnect first");
            }
            // When a session exists but the flag is false, the call does nothing and raises no
            // exception. MAPI is initialized and a logon attempted only when there is no session.
            if (m_session == null)
            {
                try {
                    Error error = MAPI.Initialize(null);
                    if (!Success(error))
                    {
                        throw new MAPIException("Could not initialize MAPI driver");
                    }
                    // Logs on with the default profile, no parent window and the extended
                    // interface, writing the session straight into m_session.
                    error = MAPI.LogonEx(IntPtr.Zero, null, null, MAPI.FLAGS.MAPI_EXTENDED | MAPI.FLAGS.MAPI_USE_DEFAULT | MAPI.FLAGS.MAPI_NO_MAIL, out m_session);
                    if (!Success(error))
                    {
                        // Undoes the successful Initialize, so a failed logon leaves MAPI
                        // uninitialized.
                        MAPI.Uninitialize();
                        throw new MAPIException("Could not logon to a MAPI session");
                    }
                    m_connected = (error == Error.Success);
                }
                catch (Exception ex)
                {
                    // Every failure, including the two MAPIExceptions thrown above, is rewrapped
                    // here. Only its message text is kept, and the flag is cleared.
                    m_connected = false;
                    throw new MAPIException("Error opening the MAPI connection: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Finishes the MAPI session and the connection
        /// </summary>
        public void Disconnect()
        {
            // Cleared first, so Connected and the Session guard report disconnected even if the
            // releases below fail.
            m_connected = false;
			if (m_session != null)
			{
				try
				{
					// Stores opened through the session are disposed before the session logs off,
					// and MAPI is uninitialized last.
					foreach (IMsgStore store in m_stores.Values)
					{
						store.Dispose();
					}
					m_session.Logoff(IntPtr.Zero, MAPISession.FLAGS.NONE);
					m_session.Dispose();
					MAPI.Uninitialize();
				}
				catch
				{
					// Any failure while releasing becomes one MAPIException, and the original
					// exception is not attached.
					throw new MAPIException("Could not disconnect from Extended MAPI");
				}
				finally
				{
					// Released or not, neither the stores nor the session are used again, so a
					// later Connect opens them anew.
					m_stores.Clear();
					m_session = null;
				}
			}
        }
        public bool Connected
        {
            get { return m_connected && m_session != null; }
            set
            {
                // Setting true while already connected makes Connect throw. Setting false when no
                // session exists does nothing.
                if (value)
                {
                    this.Connect();
                }
                else
                {
                    Disconnect();
                }
            }
        }
        #endregion
        #region Utility

        /// <summary>
        /// Renders the first 24 bytes of the entry ID as 48 uppercase hex digits, and bytes past
        /// the 24th are dropped. A shorter ID is padded by prepending one "00" for each missing
        /// byte: a two-byte ID AB 01 gives 22 pairs of "00" followed by "AB01".
        /// </summary>
        public static string ConvertEntryID(ENTRYID entryID)
        {
            byte[] bytes = entryID.ab;
            StringBuilder builder = new StringBuilder();
            for (int x = 0; x < 24; x++)
            {
                if (x < bytes.Length)
                {
                    builder.Append(bytes[x].ToString("X2"));
                }
                else
                {
                    builder.Insert(0, "00");
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Gets the MAPI message behind the Outlook item and disposes it once its PR_ENTRYID has
        /// been read.
        /// </summary>
        public static ENTRYID GetUniqueEntryID(Outlook.MailItem item)
        {
            IMessage message = GetMAPIMessage(item);
            using (message)
            {
                return GetUniqueEntryID(message);
            }
        }

        /// <summary>
        /// Reads PR_ENTRYID through the MAPI33 property helper. Any error code becomes a
        /// MAPIException whose message is the error's name.
        /// </summary>
        public static ENTRYID GetUniqueEntryID(MAPIProp item)
        {
            Error error;

            MAPI33.MapiTypes.Value valueReturned;
            error = MAPI33.Helpers.Property.Get(item, Tags.PR_ENTRYID, out valueReturned);
            if (error != Error.Success)
            {
                throw new MAPIException(error.ToString());
            }
            return ENTRYID.Create(valueReturned);
        }

        public static MAPI33.IMessage GetMAPIMessage(Outlook.MailItem item)
        {
            // GetIUnknownForObject adds a COM reference to Outlook's MAPIOBJECT. That reference is
            // released again once the MAPI33 IMessage wrapper has been built from the pointer.
            IntPtr ptr = Marshal.GetIUnknownForObject(item.MAPIOBJECT);
            IMessage message = (IMessage)ptr;
            Marshal.Release(ptr);
            return message;
        }

        /// <summary>
        /// Converts Outlook's folder and store IDs into ENTRYIDs and opens the folder for
        /// modification through the cached store for that store ID. It throws when not connected
        /// and, after disposing it, rejects any entry whose MAPI type is not a folder.
        /// </summary>
        private MAPI33.IMAPIFolder GetIMAPIFolder(Outlook.MAPIFolder olFolder)
        {
            Error error;
            ENTRYID folderId = ENTRYID.Create(olFolder.EntryID);
            ENTRYID storeId = ENTRYID.Create(olFolder.StoreID);
            MAPI.TYPE type;
            IUnknown unknown = null;
            IMAPIFolder folder = null;
            using (unknown)
            {
                error = GetMessageStore(storeId).OpenEntry(
                        folderId,
                        System.Guid.Empty,
                        MsgStore.FLAGS.MAPI_MODIFY | MsgStore.FLAGS.MAPI_DEFERRED_ERRORS,
                        out type,
                        out unknown);
                if (error != Error.Success)
                {
                    throw new MAPIException(error.ToString());
                }
                if (type != MAPI.TYPE.FOLDER)
                {
                    unknown.Dispose();
                    throw new MAPIException("Item is not a folder");
                }
                folder = (IMAPIFolder)unknown;
            }
            return folder;
        }

        /// <summary>
        /// Tries a plain property read first, and only the error code checked below switches to
        /// streaming through GetLargeString. Any other error, a non-string value, or an exception
        /// (logged) yields an empty string, so a caller cannot tell a missing property from a
        /// failure.
        /// </summary>
        public static string GetPotentialLargeString(MAPIProp item, Tags tag)
        {
            string propValue = "";

            try
            {
                Error error;
                MAPI33.MapiTypes.Value valueReturned;
                error = MAPI33.Helpers.Property.Get(item, tag, out valueReturned);
                if (error != Error.Success)
                {
                    if (((int)error) == -2147024882) // There is no memory available
                    {
                        propValue = GetLargeString(item, tag);
                    }
                    else
                    {
                        propValue = "";
                    }
                }
                else if (valueReturned is MapiString)
                {
                    propValue = ((MapiString)valueReturned).Value;
                }

            }
            catch
            {
                log.Error("Could not get string");
            }

            return propValue;
        }

        /// <summary>
        /// Opens the property as an IStream, sizes it with Stat, reads it in one call and decodes
        /// the bytes with Encoding.Default, the system's ANSI code page. A null item throws, the
        /// open error checked below returns an empty string, and any other open error throws. The
        /// finally block disposes whatever object the open returned.
        /// </summary>
        public static string GetLargeString(MAPIProp item, Tags tag)
        {
            string sValue;

            Error error;
            IUnknown iUnknown = null;
            uint size = 0;

            if (item == null)
            {
                throw new MAPIException("Cannot get Tag", new ArgumentNullException());
            }
            error = item.OpenProperty(
                tag,
                IStream.IID,
                0,
                MAPIProp.FLAGS.NONE,
                out iUnknown);

            try
            {
                if (((int)error) == -2147221233) // no value defined
                {
                    return "";
                }
                else if (error == Error.Success)
                {
                    IStream iStream = (IStream)iUnknown;
                    using (iStream)
                    {
                        // If Stat fails the size is 0, so the read targets an empty buffer. A
                        // short read, for example 100 of 120 bytes, throws instead of decoding
                        // partial text.
                        size = GetStreamSize(iStream);
                        int bytesRead = 0;
                        byte[] bytes = new byte[size];
                        error = iStream.Read(bytes, size, out bytesRead);
                        if (error != Error.Success || bytesRead != size)
                        {
                            throw new MAPIException("Could not read from stream");
                        }
                        sValue = ConvertByteToString(bytes);
                    }
                }
                else
                {
                    throw new MAPIException("Could not open property " + error.ToString());
                }
            }
            finally
            {
                if (iUnknown != null)
                {
                    iUnknown.Dispose();
                }
            }
            return sValue;
        }

        /// <summary>
        /// Writes newBody into PR_BODY and saves the message. All outcomes other than a successful
        /// set and save return false, including both specific error codes below and any exception,
        /// which is logged.
        /// </summary>
        public static bool SetNewMailBody(MAPIProp item, string newBody)
        {
            MAPI33.MapiTypes.Value prop = new MapiString(Tags.PR_BODY, newBody);

            try
            {
                Error error = MAPI33.Helpers.Property.Set(item, prop);
                // Changes are saved even when the set failed; only a set and a save that both
                // succeed count as success.
                Error saved = item.SaveChanges(MAPIProp.FLAGS.NONE);
                if (error == Error.Success && saved == Error.Success)
                {
                    return true;
                }
                else if (((int)error) == -2147024891)
                {
                    return false;
                }
                else if (((int)error) == -2147221222)
                {
                    return false;
                }
                return false;
            }
            catch
            {
                log.Error("Could not set new e-mail Body");
                return false;
            }
        }

        private static string ConvertByteToString(byte[] bytes)
        {
            return Encoding.Default.GetString(bytes);
        }

        /// <summary>
        /// STATFLAG.NONAME asks Stat not to return the stream name, since only the size is used. A
        /// failed Stat returns 0 rather than throwing.
        /// </summary>
        private static uint GetStreamSize(IStream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException();
            }
            Error error;
            STATSTG statStg;
            error = stream.Stat(out statStg, STATFLAG.NONAME);
            if (error != Error.Success)
            {
                return 0;
            }
            return (uint)statStg.Size;
        }			// Get Size of a Binary Property

	    #endregion
	}
}
