using System;
using System.Collections;
using System.Runtime.Serialization;
using log4net;
using iText;
using iText.Text;

namespace iText.Knowledge
{
	/// <summary>
	/// The KnowledgeManager uses <see cref="Categories"/> and <see cref="Index"/>
	/// to provide access to the document vector representations in order to provide methods for
	/// categorising documents.
	/// </summary>
	[Serializable]
	public class KnowledgeManager : ISerializable
	{
		/// <summary>
		/// Logger
		/// </summary>
		[NonSerialized]
		private static readonly ILog LOG = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Arguments for the Categoriser
		/// </summary>
		private CategoriserArgs args;

		/// <summary>
		/// All categories
		/// (loaded by function loadinput()) 
		/// </summary>
		private Categories categories = null;

		/// <summary>
		/// the word index
		/// </summary>
		private Index index = null;

		/// <summary>
		/// the Analyzer for tokenizing and stemming
		/// </summary>
		private IAnalyzer analyzer = null;

		/// <summary>
		/// the interface for the featurevectorbuilder
		/// </summary>
		private IFeatureVectorBuilder builder = null;

		/// <summary>
		/// Constructor<br>
		/// Initializes the KnowledgeManager using the provided Categories Collection.
		/// </summary>
		/// <param name="categories">Categories to use in the KnowledgeManager</param>
		/// <param name="args">Arguments to use for setting up the KnowledgeManager</param>
		public KnowledgeManager(Categories categories, CategoriserArgs args) 
		{
			this.args = args;
			this.categories = categories;
			index = new Index();
			this.analyzer = args.Analyzer;

			// The order matters: the index must be built before filtering, and the vectors use the
			// filtered index.
			BuildInitialIndex();
			FilterIndex();
			BuildFeatureVectors();
		}

		/// <summary>
		/// Serialization Constructor
		/// </summary>
		/// <param name="info">Serialized object information</param>
		/// <param name="context">Stream context information</param>
		protected KnowledgeManager(SerializationInfo info, StreamingContext context) 
		{
			LOG.Debug("Deserialising KnowledgeManager");
			index = (Index)info.GetValue("index",typeof(Index));
			categories = (Categories)info.GetValue("categories",typeof(Categories));
			// args is not serialized, so it stays null after loading; builder and analyzer are
			// restored.
			builder = (IFeatureVectorBuilder)info.GetValue("builder",typeof(IFeatureVectorBuilder));
			analyzer = (IAnalyzer)info.GetValue("analyzer",typeof(IAnalyzer));
		}

		/// <summary>
		/// Gets the index
		/// </summary>
		public Index Index
		{
			get 
			{
				return index;
			}
		}

		/// <summary> 
		/// Gets the Categories
		/// </summary>
		/// <returns>the categories</returns>
		public Categories Categories
		{
			get 
			{
				return categories; 
			}
		}

		/// <summary>
		/// Gets the Analyzer
		/// </summary>
		internal IAnalyzer Analyzer
		{
			get 
			{
				return analyzer;
			}
		}

		/// <summary>
		/// Builds the initial document index
		/// </summary>
		private void BuildInitialIndex() 
		{
			LOG.Info("Building initial index....");

			index.Clear();
			// All categories are loaded first so that every document contributes its terms.
			categories.LoadAll();
			foreach (Category cat in categories) 
			{
				foreach (Document doc in cat.Documents) 
				{
					AddTextToIndex(doc.getContent());
				}
			}
		}
	
		/// <summary>
		/// Adds a text to the index
		/// </summary>
		/// <param name="text">text of the documents</param>
		private void AddTextToIndex(string text) 
		{
			IList termCnt = new ArrayList();
			StringTokenizer st = analyzer.getTokenizer(text);
			Token token = st.Next();
			while (token != null) 
			{
				// This is a linear search, relying on Term.Equals, so counting is quadratic in the
				// number of distinct terms.
				int i = termCnt.IndexOf(new Term(token.Text));
				if (i == -1) 
				{
					termCnt.Add(new Term(token.Text));
				} 
				else 
				{
					((Term) termCnt[i]).count++;
				}
				token = st.Next();        
			}

			foreach (Term t in termCnt) 
			{
				// Each distinct term in a document adds 1 to its document frequency; repeats in
				// the same document add to tf only.
				Index.Add(t.term, t.count, 1);
			}
		}

		/// <summary>
		/// Filters the index
		/// </summary>
		private void FilterIndex() 
		{
			LOG.Info("Feature Selection....");
			
			Index newIndex = index.Filter(args.FeatureSelector);
			LOG.Info("Old Index WordCount: " + index.Count + 
				", New Index WordCount: " + newIndex.Count);
			
			// The old index is emptied before it is replaced. Anything else holding a reference to
			// it sees it empty.
			index.Clear();
			index = newIndex;
		}

		/// <summary>
		/// Builds the feature vectors
		/// </summary>
		private void BuildFeatureVectors() 
		{
			LOG.Info("Building FeatureVectors....");
			
			// The builder is created after filtering, so it is bound to the filtered index.
			builder = FVBuilderFactory.Create(args.FeatureVectorBuilderType, this);
			
			foreach (Category cat in categories) 
			{
				IList docList = new ArrayList();
				foreach (Document doc in cat.Documents) 
				{
					builder.buildFeatureVector(doc);
					// Documents with a zero vector are dropped from their category. The null check
					// never fires, because the getter throws instead.
					if (doc.Vector != null && doc.Vector.EuklNorm > 0)
					{
						docList.Add(doc);
					}
					else 
					{
						LOG.Debug("Dropping document with no useful information");
					}
				}
				// The category's document list is replaced by the kept documents.
				cat.Documents = docList;
			}
		}

		/// <summary>
		/// Creates a featurevector
		/// </summary>
		/// <param name="doc">the document</param>
		public void createFeatureVector(Document doc) 
		{
			if (this.builder != null) 
			{
				builder.buildFeatureVector(doc);
			}
			else 
			{
				LOG.Error("Knowledge hasn't been initialised...");
			}
		}

		/// <summary>
		/// Serializes this Object.
		/// </summary>
		/// <param name="info">The SerializationInfo to populate with data</param>
		/// <param name="context">The destination for this serialization</param>
		public void GetObjectData(SerializationInfo info, StreamingContext context) 
		{
			info.AddValue( "index", this.index );
			info.AddValue( "categories", this.categories );
			info.AddValue( "builder", this.builder );
			info.AddValue( "analyzer", this.analyzer );
		}

		/// <summary>
		/// Deserialization callback
		/// reconstructs the index
		/// </summary>
		/// <param name="sender">Object that initiated the callback</param>
		public void OnDeserialization(Object sender) 
		{
			// The index is rebuilt explicitly here because it is deserialized through
			// ISerializable.
			this.index.OnDeserialization(this);
			LOG.Debug("Deserialization finished.");
		}

		/// <summary>
		/// A term and the number of its occurrences
		/// </summary>
		private class Term 
		{
			/// <value>the term</value>
			public string term;

			/// <value>count</value>
			public int count=1;

			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="term">the term</param>
			public Term(string term) 
			{
				this.term = term;
			}

			/// <summary>
			/// The cast assumes the other object is a Term. Equality is on text only, so count is
			/// ignored.
			/// </summary>
			public override bool Equals(object obj) 
			{
				return term.Equals(((Term)obj).term);
			}

			public override int GetHashCode() 
			{
				return term.GetHashCode();
			}

			public override string ToString() 
			{
				return "Term: " + term + " , Count: " + count;
			}
		}
	}
}
