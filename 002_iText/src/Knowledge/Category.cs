using System;
using System.Collections;
using System.Text;
using log4net;
using iText; 

namespace iText.Knowledge
{
	/// <summary>
	/// A Category contains information of documents related to it.
	/// It can also contain information about its hierarchy.
	/// This abstract class is the base class for more
	/// concrete categories implementing the actual storage strategy.
	/// </summary>
	[Serializable]
	public abstract class Category
	{
        /// <summary>
		/// Is this category valid?
		/// </summary>
		/// <returns>true if the category is valid</returns>
		public abstract bool Valid {get;}

        /// <summary>
		/// Loads all documents of this category.
		/// </summary>
		public abstract void Load();

		/// <summary>
		/// Logger for this class
		/// </summary>
		[NonSerialized]
		private static readonly ILog LOG = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Name of this category
		/// </summary>
		private string catName = null;

		/// <summary>
		/// identifier of the category (is unique)
		/// </summary>
		private string _ID = null;

		/// <summary>
		/// list of the documents (type Document )
		/// </summary>
		private IList _docs = new ArrayList();

		/// <summary>
		/// Does this object contain valid data?
		/// </summary>
		private bool needsLoad = true;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="name">name of the category</param>
		/// <param name="ID">the Identifier</param>
		public Category(string name, string ID)
		{
			// Name and ID are stored as given, with no null check; Equals and GetHashCode depend
			// on ID later.
			catName = name;
			_ID = ID;
			LOG.Debug("Created Category : " + name + " with ID : " + ID);
		}

		/// <summary>
				///  Gets the unique indentifier of this category
				/// </summary>
		public string ID
		{
			get
			{
				return _ID;
			}
		}

		/// <summary>
				///  Gets the name of the category.
				/// </summary>
		public string Name
		{
			get
			{
				return catName;
			}
		}

				/// <summary>
				///  Gets or sets the list of documents of this category
				/// </summary>
		public IList Documents
		{
			get
			{
				return _docs;
			}
			set
			{
				// The list is replaced, not copied. KnowledgeManager swaps in a list holding only
				// documents whose vectors are non-empty.
				_docs = value;
			}
		}

		/// <summary>
		/// Does this category need to be (re)loaded?
		/// </summary>
		public bool NeedsLoad
		{
			get
			{
				return needsLoad;
			}
			set
			{
				needsLoad = value;
			}
		}

		/// <summary>
		/// Indicates whether the specified Object is equal to the current Object.
		/// </summary>
		/// <param name="obj">The Object to compare with the current Object.</param>
		/// <returns>true, if categories are the same, otherwise false.</returns>
		public override bool Equals(object obj)
		{
			if (obj is Category)
			{
                // Identity is the ID alone, so two categories with different names but the same ID
                // are equal, and Categories.Add rejects the second one.
                return ((Category) obj).ID == this.ID;
			}
			return false;
		}

		/// <summary>
		/// Serves as a hash function for a particular type. 
		/// GetHashCode is suitable for use in hashing algorithms and data structures like a hash table.
		/// </summary>
		/// <returns>a HashCode</returns>
		public override int GetHashCode()
		{
			// This is consistent with Equals, which compares ID only. A null ID throws here.
			return this.ID.GetHashCode();
		}

		/// <summary>
		/// Get a String Representation of the category.
		/// For debugging only!
		/// </summary>
		/// <returns>String representation</returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("Category " + this.Name + " with id " + this.ID);
			// Each entry is cast to Document, so a list holding any other type throws while the
			// string is built.
			foreach (Document doc in _docs)
			{
				sb.Append("\n" + doc.ToString());
			}
            return sb.ToString();
		}
	}
}
