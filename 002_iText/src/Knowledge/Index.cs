using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Text;
using log4net;
using iText;

namespace iText.Knowledge
{
	/// <summary>
	/// The Index class provides access to the information about each
	/// term in all Document. This object is serializable
	/// </summary>
	[Serializable]
	public class Index : ISerializable 
	{

		/// <summary>
		/// Logger
		/// </summary>
		[NonSerialized]
		private static readonly ILog LOG = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
		
		/// <summary>
		/// A hashtable with an index as KEY and term as VALUE 
		/// </summary>
		private Hashtable index2Word = null;
		
		/// <summary>
		/// A hashtable with a term as the KEY and IndexEntry as VALUE 
		/// </summary>
		internal Hashtable word2Index = null;

		/// <summary>
		/// Constructor
		/// initializes the hashtables
		/// </summary>
		public Index()
		{
			index2Word = new Hashtable();
			word2Index = new Hashtable();
			LOG.Debug("New Index created....");
		}
		
		/// <summary>
		/// Serialization constructor
		/// deserializes the word2Index hashtable
		/// </summary>
		/// <param name="info">Serialized object information</param>
		/// <param name="context">Stream context information</param>
		protected Index(SerializationInfo info, StreamingContext context)
		{
			LOG.Info("Deserialization of Index...");
			// Only word2Index is restored here. index2Word stays null until OnDeserialization
			// rebuilds it, so reading a word by position before then fails.
			word2Index = (Hashtable) info.GetValue("word2Index", typeof(System.Collections.Hashtable));
		}
		
		/// <summary>
		/// Adds a new term to the index
		/// </summary>
		/// <param name="newWord">The term which should be added.</param>
		/// <param name="tf">The term frequency</param>
		/// <param name="df">The document frequency</param>
		/// <returns>Index of term in the index</returns>
		public int Add(string newWord, int tf, int df) 
		{
			// The indexer on Hashtable returns null for a missing key, which is how a new word is
			// detected.
			IndexEntry e = (IndexEntry) word2Index[newWord];
			int word_index = -1;
			
			if (e == null) 
			{
				// New positions are dense and sequential: the current count becomes the next
				// index. This holds only while entries are never removed one at a time.
				int size = word2Index.Count;
				word2Index.Add(newWord, new IndexEntry(size, tf, df));
				index2Word.Add(size, newWord);
				word_index = size;
			} 
			else 
			{
				// For an existing word the counts are accumulated rather than replaced.
				// AddTextToIndex passes df 1 once per document.
				e.TF = e.TF + tf;
				e.DF = e.DF + df;
				word_index = e.Index;
			}
			
			if (LOG.IsDebugEnabled) 
			{
				LOG.Debug("Word : " + newWord + " added at index " + word_index);
			}
			return word_index;
		}

		/// <summary>
		/// Returns whether the specified word is contained in the index yet.
		/// </summary>
		/// <param name="word"> Word that should be checked</param>
		/// <returns>true, if the word is already contained in the index</returns>
		public bool Contains(string word) 
		{
			return word2Index.Contains(word);                                    
		}

		/// <summary>
		/// Gets the word at the specified index
		/// </summary>
		/// <param name="index"> index</param>
		/// <returns>Word at position index</returns>
		public string this[int index]
		{
			get 
			{
				// Only the upper bound is checked. A negative index passes this test, and the
				// Hashtable lookup then returns null instead of throwing.
				if ((index2Word.Count - index) > 0) 
				{
					return (string) index2Word[index];
				}
				throw new IndexOutOfRangeException();
			}
		}

		/// <summary>
		/// Gets the index of the specified word
		/// </summary>
		/// <param name="word">word which should be searched in the index</param>
		/// <returns>index of the word, if not contained return -1</returns>
		public int this[string word] 
		{
			get 
			{
				int i = -1;
				if (this.Contains(word)) 
				{
					i = ((IndexEntry)word2Index[word]).Index;
				} 
				return i;
			}
		}

		/// <summary>
		/// Removes every Entry within this index (empty)
		/// </summary>
		public void Clear() 
		{
			index2Word.Clear();
			word2Index.Clear();
			LOG.Debug("Index cleared up...");
		}

		/// <summary>
		/// Gets the size of the Index
		/// </summary>
		public int Count
		{
			get 
			{
				return word2Index.Count;
			}
		}

		/// <summary>
		/// Filters the words within the index by using a specified feature selector
		/// </summary>
		/// <param name="selector">selection criterion</param>
		/// <returns>filtered index</returns>
		public Index Filter(IFeatureSelector selector) 
		{
			// The selector returns a new Index; this instance is not changed here.
			return selector.Filter(this);
		}

		/// <summary>
		/// Creates a string containing the index and its associated tf and df values
		/// </summary>
		/// <returns>String</returns>
		public override string ToString() 
		{
			StringBuilder sb = new StringBuilder();
			
			foreach(DictionaryEntry de in word2Index) 
			{
				IndexEntry ie = (IndexEntry) de.Value;
				sb.Append(de.Key + ": tf " + ie.TF + " df " + ie.DF + "\n");
			}
			
			return sb.ToString();
		}
		
		/// <summary>
		/// Serializes this object
		/// </summary>
		/// <param name="info">The SerializationInfo to populate with data</param>
		/// <param name="context">The destination for this serialization</param>
		public void GetObjectData(SerializationInfo info, StreamingContext context) 
		{
			// Only word2Index is written. The reverse table is derived from the IndexEntry
			// positions on load.
			info.AddValue("word2Index", word2Index);
		}
		
		/// <summary>
		/// Deserialization callback
		/// reconstructs the index2Word hash table
		/// </summary>
		/// <param name="sender">Object that initiated the callback</param>
		public void OnDeserialization(Object sender) 
		{
			// Positions are taken from IndexEntry.Index. Duplicate positions would make Add throw.
			index2Word = new Hashtable();
			
			if (word2Index != null) 
			{
				foreach (DictionaryEntry de in word2Index) 
				{
					IndexEntry ie = (IndexEntry) de.Value;
					index2Word.Add(ie.Index, de.Key);
				}
			}
			LOG.Info("Deserialization of Index finished");
		}
		
		
		/// <summary>
		/// This class manages the index'es again the associated tf, df values
		/// </summary>
		[Serializable]
		internal class IndexEntry 
		{
			/// <summary>
			/// position of the term in the index 
			/// </summary>
			private int _pos;
			
			/// <summary>
			/// term frequency 
			/// </summary>
			private int _tf;
			
			/// <summary>
			/// document frequency 
			/// </summary>
			private int _df;

			/// <summary>
			/// Constructor
			/// sets the new IndexEntry
			/// </summary>
			/// <param name="pos">position of the term</param>
			/// <param name="tf">term frequency</param>
			/// <param name="df">document frequency</param>
			public IndexEntry(int pos, int tf, int df) 
			{
				_pos = pos;
				_tf = tf;
				_df = df;
			}
			/// <summary>
			/// Gets the position of the term in the index.
			/// Sets the postion of the term in the index
			/// </summary>
			public int Index
			{
				get 
				{
					return _pos;
				}
				set 
				{
					_pos = value;
				}
			}

			/// <summary>
			/// Gets the term frequency.
			/// Sets the term frequency.
			/// </summary>
			public int TF
			{
				get 
				{
					return _tf;
				}
				set 
				{
					_tf = value;
				}
			}

			/// <summary>
			/// Gets the document frequency.
			/// Sets the document frequency
			/// </summary>
			public int DF
			{
				get 
				{
					return _df;
				}
				set 
				{
					_df = value;
				}
			}
			
		}

	}
}
