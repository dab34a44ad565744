using System;
using System.Collections;

namespace iText.Text {
    /// <summary>
    /// A StopWordFilter removes tokens that are in the stopword list.    
    /// </summary>
    public sealed class StopWordFilter : StringTokenizer {
        private StringTokenizer input = null;
        private Hashtable stopWords = null;
        /// <summary>
        /// Constructs a StopWordFilter.
        /// </summary>                
        /// <param name="input">Previous step in the tokenization process.</param>
        /// <param name="stopWords">List of stop words.</param>                        
        public StopWordFilter(StringTokenizer input, Hashtable stopWords) {
                this.input = input;
                this.stopWords = stopWords;                
        }

        /// <summary>
        /// Returns the next token in the stopword free stream.
        /// </summary>
        /// <returns>Next token that is not a stop word.</returns>
        public override Token Next() {
            Token token = input.Next();
            while(token != null) {
                // A null list passes every token. Lookup is by exact text, so case matters unless
                // a LowerCaseFilter runs first and the list is lower case.
                if(stopWords == null || !stopWords.Contains(token.Text)) {
                    return token;
                }
                token = input.Next();
            }
            return null;
        }                
    }
}
