using log4net;

namespace iText.Text
{
	/// <summary> 
	/// A filter that stems terms using a <see cref="IStemmer"/>.
	/// </summary>
	/// <remarks>Note: the input to the stemming filter must already be lower-cased</remarks>
	public sealed class StemmingFilter : StringTokenizer
	{
		/// <summary>
		/// the StringTokenizer
		/// </summary>
		private StringTokenizer stok = null;

		/// <summary>
		/// The Stemmer object
		/// </summary>
		private IStemmer stemmer = null;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="stok">The tokenizer</param>
		/// <param name="stemmer">The stemmer</param>
		public StemmingFilter( StringTokenizer stok, IStemmer stemmer) 
		{
			this.stok = stok;
			this.stemmer = stemmer;
		}

		/// <summary>
		/// Returns the next stemmed token.
		/// </summary>
		/// <returns>Token</returns>
		public override Token Next() 
		{
			// Null marks the end of the stream and is passed through unchanged.
			Token token = stok.Next();
			if(token != null) 
			{
				// The token is changed in place, so the stemmer must receive lowercased text.
				token.Text = stemmer.Stem(token.Text);
			}
			
			return token;
		}
	}
}
