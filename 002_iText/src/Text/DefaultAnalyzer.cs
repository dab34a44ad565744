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
				// The lock is taken on the old table; if stopwords is still null, it throws.
				lock(stopwords) 
				{
					stopwords = value;
				} 
			}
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
