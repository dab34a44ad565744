using System;
using System.Collections;
using System.Runtime.Serialization;
using log4net;

namespace iText.Text
{
	/// <summary>
	/// This is a default analyzer which can tokenize text into terms, removes
	/// stop words and stems words (optionally)
	/// This class is serializable.
	///
	/// </summary>
	[Serializable]
	public class DefaultAnalyzer : IAnalyzer, ISerializable
	{
		/// <summary>
		/// The stopwords
		/// </summary>
		private Hashtable stopwords;

		/// <summary>
		/// the stemmer
		/// </summary>
		private IStemmer stemmer;

		/// <summary>
		/// Constructor without stopwords and stemmer
		/// </summary>
		public DefaultAnalyzer() : this(new Hashtable(), null)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="stopwords">the stopwords (lower case)</param>
		/// <param name="stemmer">the stemmer, or null for none</param>
		public DefaultAnalyzer(Hashtable stopwords, IStemmer stemmer)
		{
			this.stopwords = (stopwords != null) ? stopwords : new Hashtable();
			this.stemmer = stemmer;
		}

		/// <summary>
		/// Serialization Constructor
		/// </summary>
		/// <param name="info">Serialized object information</param>
		/// <param name="context">Stream context information</param>
		protected DefaultAnalyzer(SerializationInfo info, StreamingContext context)
		{
			stopwords = (Hashtable) info.GetValue("stopwords", typeof(Hashtable));
		}

		/// <summary>
		/// Gets or sets the stopwords
		/// </summary>
		public Hashtable StopWords
		{
			get 
			{
				return stopwords;
			}
			set 
			{
				// The lock is taken on the old table, which the constructors never leave null.
				lock(stopwords) 
				{
					stopwords = value;
				} 
			}
		}
	
		/// <summary>
		/// Gets a tokenizer for the given text: words, lower cased, without stopwords
		/// and stemmed if there is a stemmer.
		/// </summary>
		/// <param name="text">Text to tokenize.</param>
		/// <returns>Tokenizer over the text.</returns>
		public StringTokenizer getTokenizer(string text)
		{
			StringTokenizer st = new StopWordFilter(new LowerCaseFilter(new WordTokenizer(text)), stopwords);
			if (stemmer != null)
			{
				st = new StemmingFilter(st, stemmer);
			}
			return st;
		}
	
		/// <summary>
		/// Serializes the DefaultAnalyzer into the provided <paramref name="info"/>.
		/// </summary>
		/// <param name="info">The SerializationInfo to populate with data</param>
		/// <param name="context">The destination for this serialization</param>
		public void GetObjectData(SerializationInfo info, StreamingContext context) 
		{
			// Only the stopwords are written; the stemmer is not serialized.
			info.AddValue( "stopwords", this.stopwords );
		}
	}
}
