namespace iText.Text
{
	/// <summary>
	/// Reduces a word to its stem.
	/// </summary>
	public interface IStemmer
	{
		/// <summary>
		/// Returns the stem of word; the rules belong to each implementation.
		/// </summary>
		string Stem(string word);
	}
}
