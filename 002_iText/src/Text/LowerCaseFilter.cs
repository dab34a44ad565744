using System;

namespace iText.Text {
    /// <summary>
    /// A LowerCaseFilter converts any uppercase letters in a Token stream
    /// to lowercase.
    /// </summary>
    public sealed class LowerCaseFilter : StringTokenizer {
        private StringTokenizer input = null;
        /// <summary>
        /// Constructs a LowerCaseFilter.
        /// </summary>        
        /// <param name="input">Previous step in the tokenization process.</param>
        public LowerCaseFilter(StringTokenizer input) {
            this.input = input;            
        }
        /// <summary>
        /// Returns the next token.
        /// </summary>
        /// <returns>Next token in lowercase.</returns>
        public override Token Next() {
            Token token = input.Next();
            if(token != null) {
                // Changes the Token in place, so anything still holding it sees the lower-cased
                // text; ToLower uses the current culture.
                token.Text = token.Text.ToLower();
            }
            return token;
        }        
    }
}
