using System;
using iText;
using iText.Knowledge;
using Microsoft.Office.Interop.Outlook;
using MAPI33;
using MapiTypes = MAPI33.MapiTypes;
using iMailLight.ExtMAPI;
using iMailLight.COM;
using log4net;
using System.Reflection;

namespace iMailLight.Model
{
	/// <summary>
	/// <b>Klasse OutlookCategory</b><br/>
	/// Diese Klasse repraesentiert die Ordner in denen Dokumente klassifiziert werden sollen.
	/// </summary>
	[ System.Runtime.InteropServices.ComVisible( false ) ]
	[ Serializable ]
	public class OutlookCategory : iText.Knowledge.Category
	{
// ---- Information
		/// <summary>
		/// Die Anzahl an zu ladenden E-Mails pro QueryRows.
		/// </summary>
		private const int MAX_ROWS = 100;		// performance tuned constant
		
		/// <summary>
		/// NonSerialized has no effect on a static field, because static fields are never
		/// serialized; the logger stays per type.
		/// </summary>
		[NonSerialized] private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

// ---- Attribute
		/// <summary>
		/// Der Store Entry ID in dem sich die Trainings E-Mails befinden.
		/// </summary>
		private string storeEntryID = null;

		/// <summary>
		/// Ein optionaler Pfad zu einem Ordner in den alle E-Mails sortiert werden.
		/// </summary>
		private string targetFolderEntryID = null;

		/// <summary>
		/// Gibt an ob sub-Ordner durchsucht werden sollen.
		/// </summary>
		private bool recursive = false;

		/// <summary>
		/// Die Statistik ueber diese Kategorie.
		/// </summary>
		private Statistic statistic = null;

		/// <summary>
		/// Konstruktor der OutlookCategory.
		/// </summary>
		/// <param name="name">Name der Kategorie.</param>
		/// <param name="entryID">EntryID des Ordners.</param>
		/// <param name="storeEntryID">StoreEntryID for setting FolderProperties.</param>
		/// <param name="targetFolderEntryID">EntryID des Zielordners.</param>
		/// <param name="recursive">True wenn rekursiv gesucht werden soll.</param>
		public OutlookCategory(string name, string entryID, string storeEntryID, string targetFolderEntryID, bool recursive) : base(name, entryID)
		{
			this.storeEntryID = storeEntryID;
			this.targetFolderEntryID = targetFolderEntryID;
			this.recursive = recursive;
			statistic = new Statistic();
		}

		/// <summary>
		/// Konstruktor der OutlookCategory.
		/// </summary>
		/// <param name="name">Name der Kategorie.</param>
		/// <param name="entryID">EntryID des Ordners.</param>
		/// <param name="storeEntryID">StoreEntryID for setting FolderProperties.</param>
		public OutlookCategory(string name, string entryID, string storeEntryID) : this(name, entryID, storeEntryID, entryID, false)
		{
		}

		/// <summary>
		/// EntryID des Stores
		/// </summary>
		public string StoreEntryID
		{
			get { return storeEntryID; }
		}

		/// <summary>
		/// TargetFolderEntryID ID des Zielordners.
		/// </summary>
		public string TargetFolderEntryID
		{
			get 
			{
				if (targetFolderEntryID == null)
				{
					// A null target means mail is sorted back into the training folder itself,
					// which the three-argument constructor also sets up by passing entryID twice.
					return this.ID;
				}
				else
				{
					return targetFolderEntryID; 
				}
			}
			set { targetFolderEntryID = value; }
		}

		/// <summary>
		/// Findet rekursives Training statt?
		/// </summary>
		public bool Recursive
		{
			get { return recursive; }
			set { recursive = value; }
		}

		/// <summary>
		/// Gibt an ob diese Kategorie noch gueltig ist.
		/// </summary>
		public override bool Valid
		{
			get 
			{
				bool valid = false;
				try 
				{
					// check if training-folder exists
					OutlookInterface.GetInstance().NameSpace.GetFolderFromID(ID, storeEntryID);
					// Both lookups must succeed; any COMException from either one makes the
					// category invalid instead of propagating.
					OutlookInterface.GetInstance().NameSpace.GetFolderFromID(TargetFolderEntryID, System.Type.Missing);
					valid = true;
				}
				catch (System.Runtime.InteropServices.COMException)
				{}			
				return valid;
			}
		}

		/// <summary>
		/// Statistik (Getter).
		/// </summary>
		public Statistic Statistic
		{
			get 
			{
				// TrainedDocs is refreshed on every read, so it always equals the current document
				// count rather than a stored value.
				statistic.TrainedDocs = this.Documents.Count;
				return statistic; 
			}
		}
		
		/// <summary>
		/// Laedt alle EntryIDs und speichert sie.<br/>
		/// </summary>
		/// <param name="folderId">EntryID</param>
		/// <param name="storeId">StoreID</param>
		private void loadDocuments(ENTRYID folderId, ENTRYID storeId)
		{
			Error hr;
			ExtendedMAPI emapi = ExtendedMAPI.GetInstance();

			MAPI.TYPE type;
			IUnknown unk=null;
			IMAPIFolder folder = null;

			// MAPI_DEFERRED_ERRORS lets the open succeed early, so errors may surface only at the
			// later table calls, which all check hr.
			hr = emapi.GetMessageStore(storeId).OpenEntry(folderId, System.Guid.Empty, MsgStore.FLAGS.MAPI_MODIFY | MsgStore.FLAGS.MAPI_DEFERRED_ERRORS, out type, out unk);
			// The using disposes unk even on the throw paths; the cast below keeps the same object
			// in folder, which is disposed again in the next using.
			using(unk)
			{
				if(hr != Error.SUCCESS)
				{
					throw new MAPIException("Error : " + hr.ToString());
				}
				if(type != MAPI.TYPE.MAPI_FOLDER)
				{
					throw new MAPIException("Not a Folder");
				}
				else if(unk == null)
				{
					throw new MAPIException("Folder is NULL");
				}
				folder = (IMAPIFolder)unk;
			}
				
			using(folder)
			{
				IMAPITable contentsTable;
				hr = folder.GetContentsTable(MAPIContainer.FLAGS.NONE, out contentsTable);
				if(hr != Error.SUCCESS)
				{
					throw new MAPIException("Error: "  + hr.ToString());
				}
			
				using(contentsTable) 
				{
					// find EntryID
					Tags[] propsToRetrieve = new Tags[]{Tags.PR_ENTRYID, Tags.PR_SEARCH_KEY, Tags.PR_MESSAGE_CLASS};
					SortOrder sortOrder = new SortOrder();
					// The newest mail comes first, so the single QueryRows call below keeps the
					// MAX_ROWS most recently delivered messages.
					sortOrder.Order = SortOrder.TYPE.TABLE_ORDER_DESCEND;
					sortOrder.Tag = Tags.PR_DELIVER_TIME;
					SortOrderSet sortOrderSet = new SortOrderSet(1);
					sortOrderSet.Segments = new SortOrder[] {sortOrder};

					hr = contentsTable.SortTable(sortOrderSet, MAPITable.FLAGS.NONE);
					if(hr != Error.SUCCESS)
					{
						throw new MAPIException("Error: " + hr.ToString());
					}
					
					hr = contentsTable.SetColumns(propsToRetrieve, MAPITable.FLAGS.NONE);

					if(hr != Error.SUCCESS)
					{
						throw new MAPIException("Error: " + hr.ToString());
					}
					
					// A GE comparison against "IPM." keeps every message class that sorts at or
					// after that prefix, which is not only classes starting with it; the rows
					// below keep those that start with it.
					MapiRestrictions.Compare messageClassRestriction = new MapiRestrictions.Compare(Tags.PR_MESSAGE_CLASS, MapiRestrictions.Compare.TYPES.GE, 
						new MapiTypes.MapiString(Tags.PR_MESSAGE_CLASS, "IPM."));

					hr = contentsTable.Restrict(messageClassRestriction, MAPITable.FLAGS.NONE);
					if(hr != Error.SUCCESS)
					{
						throw new MAPIException("Error: " + hr.ToString());
					}

					MapiTypes.Value[,] rowSet;
					// Only one batch is read, so a folder never contributes more than MAX_ROWS
					// (100) documents, and the recursive flag is not consulted here.
					hr = contentsTable.QueryRows(MAX_ROWS, MAPITable.FLAGS.NONE, out rowSet);

					if(hr != Error.SUCCESS)
					{
						throw new MAPIException("Error: " + hr.ToString());
					}
					// rowSet is two-dimensional, so Length counts every cell; with 3 columns and
					// 100 rows that is 300 cells and 100 iterations.
					for(int i=0; i<rowSet.Length/propsToRetrieve.Length; i++)
					{
						// if value is an error do not crash (this is soft error)
						if(rowSet[i,0] is MapiTypes.MapiBinary && rowSet[i,1] is MapiTypes.MapiBinary
							&& rowSet[i,2] is MapiTypes.MapiString && ((MapiTypes.MapiString)rowSet[i,2]).Value.StartsWith("IPM."))
						{
							ENTRYID entryid = ENTRYID.Create(rowSet[i,0]);
							ENTRYID searchkey = ENTRYID.Create(rowSet[i,1]);

							Documents.Add(new OutlookDocument(entryid, storeId, searchkey));
						}
						else
						{
							log.Error("Skipping Mail...");
						}
					}
				}
			}
		}

		/// <summary>
		/// Laedt alle Dokumente des Ordners.
		/// </summary>
		public override void Load()
		{
			log.Debug("Starting reload of folder " + Name + " ...");
			
			// Clearing first means a MAPI failure in loadDocuments leaves the category empty with
			// NeedsLoad unchanged.
			Documents.Clear();
				
			ENTRYID entryid = ENTRYID.Create(ID);
			ENTRYID storeID = ENTRYID.Create(storeEntryID);
			loadDocuments(entryid, storeID);
				
			// NeedsLoad is cleared only after a load that did not throw.
			NeedsLoad=false;
			log.Debug("Finished reload");
		}
	}
}
