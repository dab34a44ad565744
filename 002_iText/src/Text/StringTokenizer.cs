namespace iText.Text {
	/// <summary>
	/// Breaks some text up into Tokens
	/// </summary>
	public abstract class StringTokenizer {
		/// <summary>
		/// Gets the next token.
		/// </summary>
		/// <returns>Next token.</returns>
		public abstract Token Next();
	}
}
