using System;
using System.Collections;
using System.Runtime.Serialization;
using log4net;

namespace iText.Knowledge
{
	/// <summary>
	/// Categories is a 'Document'-Input-Base.
	/// The Categories are strongly typed and
	/// serializable. 
	/// </summary>
	[Serializable]
	public class Categories : System.Collections.IEnumerable, ISerializable
	{
		/// <summary>
		/// Logger
		/// </summary>
		[NonSerialized]
		private static readonly ILog LOG = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);


		/// <value>ArrayList of category</value>
		private IList _cats = null;

		/// <value>the counter of changes</value>
		private int serial = 0;

		/// <summary>
		/// Occurs when a new Category was added to the container
		/// </summary>
		[field : NonSerialized()]
		public event CategoryEventHandler Added;
      
		/// <summary>
		/// Occurs when a Category was removed from container
		/// </summary>
		[field : NonSerialized()]
		public event CategoryEventHandler Removed;
      
		/// <summary>
		/// Occurs when a Category was changed inside the container
		/// </summary>
		[field : NonSerialized()]
		public event CategoryEventHandler Changed;

		/// <summary>
		/// Occurs when a some progress has been made
		/// </summary>
		[field : NonSerialized()]
		public event ProgressHandler Progress;
		
		/// <summary>
		/// Constructor
		/// </summary>
		public Categories() 
		{
			LOG.Debug("Creating Categories Object");
			_cats = new ArrayList();
		}
        
		/// <summary>
		/// Serialization Constructor
		/// </summary>
		/// <param name="info">Serialized object information</param>
		/// <param name="context">Stream context information</param>
		protected Categories(SerializationInfo info, StreamingContext context) 
		{
			// The event fields are not serialized, so handlers are lost, and serial restarts at 0
			// after loading.
			_cats = (ArrayList)info.GetValue("categories",typeof(System.Collections.ArrayList));
		}

		/// <summary>
		/// Triggers <see cref="Added"/> event
		/// </summary>
		protected void OnAdded(Category cat) 
		{
			LOG.Debug("Event: Category " + cat.ID + " added");
			if (Added != null) 
			{
				Added(cat);
			}
		}
        
		/// <summary>
		/// Triggers <see cref="Removed"/> event
		/// </summary>
		protected void OnRemoved(Category cat) 
		{
			LOG.Debug("Event: Category " + cat.ID + " removed");
			if (Removed != null) 
			{
				Removed(cat);
			}
		}
		
		/// <summary>
		/// Triggers <see cref="Changed"/> event
		/// </summary>
		protected void OnChanged(Category cat) 
		{
			LOG.Debug("Event: Category " + cat.ID + " changed");
			if (Changed != null) 
			{
				Changed(cat);
			}
		}

		/// <summary>
		/// Triggers <see cref="Progress"/> event
		/// </summary>
		/// <param name="percent"> percent of progress</param>
		private void OnProgress(double percent) 
		{
			if (Progress != null) 
			{
				// Each handler is called in turn. An exception from one stops the handlers after
				// it and propagates to the caller.
				foreach (Delegate eh in Progress.GetInvocationList()) 
				{
					((ProgressHandler) eh)(percent);
				}
			}
		}

		/// <summary>
		/// Adds a new category to the container.
		/// </summary>
		/// <param name="newCategory">the new category</param>
		public void Add(Category newCategory) 
		{
			// Null and invalid categories share the same message, even though an invalid category
			// is not null.
			if ((newCategory != null) && (newCategory.Valid)) 
			{
				
				foreach (Category cat in _cats) 
				{
					// Duplicates are detected by ID through Category.Equals, which makes this a
					// linear scan.
					if (newCategory.Equals(cat)) 
					{
						throw new ITextException("Cannot add two Categories with the same Identifier!");
					}
				}
				LOG.Debug("New Category " + newCategory.Name + " added to Categories");
				_cats.Add(newCategory);
				// Incrementing serial invalidates any open CategoriesEnumerator.
				this.serial++;
				// Forcing a reload ensures that LoadAll picks up the documents of a newly added
				// category.
				newCategory.NeedsLoad = true;
				OnAdded(newCategory);
			}
			else 
			{
				throw new ITextException("New category is null!");
			}
		}

		/// <summary>
		/// Removes this category from the container.
		/// </summary>
		/// <param name="category">category to remove</param>
		public void Remove(Category category) 
		{
			if (category != null) 
			{
				int ind=this[category];
				if (ind > -1) 
				{
					_cats.RemoveAt(ind);
					this.serial++;
					OnRemoved(category);
				}
			}
		}

		/// <summary>
		/// Changes this category
		/// </summary>
		/// <param name="category">category to change</param>
		public void Change(Category category) 
		{
			if (category != null) 
			{
				int ind=this[category];
				if (ind > -1) 
				{
					// Nothing changes here unless the category is found. The contained one is
					// flagged, also when the caller passes an equal copy.
					((Category) _cats[ind]).NeedsLoad = true;
					this.serial++;
					OnChanged(category);
				}
			}
		}

		/// <summary>
		/// Gets the number of categories
		/// </summary>
		public int Count
		{
			get
			{
				return _cats.Count;
			}
		}

		/// <summary>
		/// Gets the number of documents
		/// </summary>
		public int DocumentCount
		{
			get 
			{
				int count = 0;
				foreach (Category cat in _cats)
				{
					count += cat.Documents.Count;
				}
				return count;
			}
		}

		/// <summary>
		/// Loads all Documents of all Categories.
		/// </summary>
		public void LoadAll() 
		{
			OnProgress(0);
			if (Count > 0)
			{
				// Each category advances progress by an equal share, whether or not it needed
				// loading. Example: 4 categories give steps of 25.
				double step = 100/(double) Count;
				double progress = 0;
				foreach (Category cat in _cats)
				{
					if (cat.NeedsLoad)
					{
						cat.Load();
					}
					progress = progress + step;
					OnProgress(progress);
				}
			}      
			// 100 is reported even when there are no categories, so listeners always see
			// completion.
			OnProgress(100);
		}

		/// <summary>
		/// Gets the index of a category within the Categories-Container.
		/// </summary>
		/// <param name="cat">category which should be searched for</param>
		/// <returns>index of category</returns>
		public int this[Category cat]
		{
			get 
			{
				for (int i = 0; i < _cats.Count; i++) 
				{
					// The argument's Equals is used, so a null cat throws here.
					if (cat.Equals(_cats[i]))
					{
						return i;
					}
				}
				return -1;
			}
		}

		/// <summary>
		/// Gets the category with the given identifier.
		/// </summary>
		/// <param name="ID">ID</param>
		/// <returns>Category</returns>
		public Category this[string ID]
		{
			get 
			{
				Category result = null;
				foreach (Category cat in _cats)
				{
					// String == compares by value, and the first match wins.
					if (cat.ID == ID)
					{
						result = cat;
						break;
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Gets a category at the specified index.
		/// </summary>
		/// <param name="index">position of category</param>
		public Category this[int index]
		{
			get 
			{
				if ((index >= 0) && (index < _cats.Count)) 
				{
					return (Category) _cats[index];
				} 
				throw new ArgumentOutOfRangeException("Category with index " + index + " doesn't exist");
			}
		}

		/// <summary>
		/// Searches for a document within the Categories.
		/// </summary>
		/// <param name="searchDoc">the document to search for</param>
		/// <returns>return true, if the document searchDoc was found otherwise false</returns>
		public bool Contains(Document searchDoc) 
		{
			foreach (Category cat in _cats) 
			{
				foreach (Document doc in cat.Documents) 
				{
					// searchDoc's Equals decides: by reference, unless the document's class overrides
					// it.
					if (searchDoc.Equals(doc)) 
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns an enumerator that can iterate through a collection.
		/// </summary>
		/// <returns>An <see cref="IEnumerator"/> 
		/// that can be used to iterate through the collection.</returns>
		public CategoriesEnumerator GetEnumerator() 
		{
			return new CategoriesEnumerator(this);
		}
		
		/// <summary>
		/// Returns an enumerator that can iterate through a collection.
		/// </summary>
		/// <returns>An <see cref="IEnumerator"/> 
		/// that can be used to iterate through the collection.</returns>
		IEnumerator IEnumerable.GetEnumerator() 
		{
			return GetEnumerator();   
		}
		
		/// <summary>
		/// Serializes the Categories into the provided <paramref name="info"/>.
		/// </summary>
		/// <param name="info">The SerializationInfo to populate with data</param>
		/// <param name="context">The destination for this serialization</param>
		public void GetObjectData(SerializationInfo info, StreamingContext context) 
		{
			info.AddValue( "categories", this._cats );
		}

		/// <summary>
		/// A specialized enumerator for the <c>Categories</c> class.
		/// </summary>
		public class CategoriesEnumerator : System.Collections.IEnumerator
		{
			/// <value>the categories</value>
			private Categories cats;
			
			/// <value>the current index</value>
			private int index;

			/// <value>counter of the changes</value>
			private int serial;

			/// <summary>
			/// internal constructor
			/// </summary>
			/// <param name="outer">the categories object</param>
			internal CategoriesEnumerator(Categories outer) 
			{
				cats = outer;
				// The snapshot of serial lets the enumerator detect changes made after it was
				// created.
				serial = outer.serial;
				Reset();
			}

			/// <summary>
			/// Advances the enumerator to the next element of the collection.
			/// </summary>
			/// <returns>Return true if the enumerator was successfully advanced to the next element; 
			/// false if the enumerator has passed the end of the collection.</returns>
			public bool MoveNext() 
			{
				CheckChanges();
				// The stored count is read live on each call, while the serial check guards
				// against mutation.
				if (index < cats.Count - 1) 
				{
					index++;
					return true;
				}
				return false;
			}

			/// <summary>
			/// Gets the current category in the collection.
			/// </summary>
			public Category Current {
				get
				{
					CheckChanges();
					// Before MoveNext, index is -1, so the indexer throws
					// ArgumentOutOfRangeException.
					return cats[index];
				}
			}

			/// <summary>
			/// Gets the current element in the collection.
			/// </summary>
			object IEnumerator.Current {
				get 
				{
					return Current;
				}
			}

			/// <summary>
			/// Sets the enumerator to its initial position, which is before the first element in the collection.
			/// </summary>
			public void Reset() 
			{
				CheckChanges();
				index = -1;
			}
			
			/// <summary>
			/// checks the changes and throw exception 
			/// </summary>
			private void CheckChanges() 
			{
				if (serial != cats.serial) 
				{
					throw new InvalidOperationException("Enumerable Object has been modified...");
				}
			}
			
		}
	}
}
