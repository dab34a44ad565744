using System;

namespace iText.Text {
    /// <summary>
    /// A LogFilter passes the token it receives to its output, but also writes it to
    /// the console.
    /// </summary>
    public class LogFilter : StringTokenizer {
        private StringTokenizer tokenizer = null;
        /// <summary>
        /// Constructs a LogFilter
        /// </summary>
        /// <param name="tokenizer">The input StringTokenizer</param>
        public LogFilter(StringTokenizer tokenizer) {
            this.tokenizer = tokenizer;
        }
        /// <summary>
        /// Get the next token from the filter
        /// </summary>
        /// <returns>Next token in the input</returns>
        public override Token Next() {
            Token token = tokenizer.Next();                        
            // Tokens are written space-separated and the end of the stream closes the line, so one
            // document's tokens share a console line.
            if(token != null) {
                System.Console.Write(token.Text + " ");
            } else {
                System.Console.WriteLine();
            }            
            return token;
        }
    }
}
