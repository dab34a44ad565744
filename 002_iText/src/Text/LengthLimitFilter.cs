namespace iText.Text {
    /// <summary>
    /// A LengthLimitFilter filters token streams, removing words that are
    /// shorter than the given length in characters.
    /// </summary>
    public class LengthLimitFilter : StringTokenizer{
        private StringTokenizer input = null;
        private int lengthThreshold=0;

        /// <summary>        
        /// The LengthLimitFilter will return all Tokens from its input that
        /// are at least 'lengthThreshold' characters long.                
        /// </summary>                
        /// <param name="input">A Tokenizer which represents the previous stage of input processing.</param>
        /// <param name="lengthThreshold">Minimum length of words</param>
        public LengthLimitFilter(StringTokenizer input, int lengthThreshold) {
            this.input = input;
            this.lengthThreshold = lengthThreshold;            
        }

        /// <summary>
        /// Get the next token from the filter
        /// </summary>
        /// <returns>Next token in the input</returns>
        public override Token Next() {
            // Pulls from the input until a long enough token or the end; null means the stream is
            // exhausted.
            Token token = input.Next();
            while(token!=null) {
                // Inclusive: with lengthThreshold 3, "cat" passes and "at" is dropped. A threshold
                // of 0 or less passes every token.
                if(token.Text.Length >= lengthThreshold) {
                    return token;
                }
                token = input.Next();
            }
            return null;
        }    
    }
}
