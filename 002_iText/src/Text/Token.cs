using System;

namespace iText.Text {
    /// <summary>
    /// Represents a token in parsed document.
    /// </summary>
    public class Token {
        private String tokenText =null;
        /// <summary>
        /// -1 marks a token built without a position.
        /// </summary>
        private int tokenPosition = -1;

        /// <summary>
        /// Constructs a token
        /// </summary>
        /// <param name="tokenText">Token text.</param>        
        public Token(String tokenText) {
            this.tokenText = tokenText;
        }
        /// <summary>
        /// Constructs a token
        /// </summary>
        /// <param name="tokenText">Token text.</param>
        /// <param name="tokenPosition">Position of the token in the document.</param>
        public Token(String tokenText, int tokenPosition) : this(tokenText) {
               this.tokenPosition = tokenPosition;
        }
        /// <summary>
        /// Token text.
        /// </summary>
        public String Text {
            get {
                return tokenText;
            }
            set {
                tokenText = value;
            }
        }
        /// <summary>
        /// Position of the token in the document.
        /// </summary>
        public int Position {
            get {
                return tokenPosition;
            }
            set {
                // Negative values are ignored, so once set the position cannot be put back to -1.
                if ( value > -1 ) {
                    tokenPosition = value;
                }
            }
        }
    }
}
