using System;

namespace iText.Text {
    /// <summary>
    /// An IAnalyzer provides the tokenization pipe process used to load
    /// text documents.
    /// </summary>
    public interface IAnalyzer {
        /// <summary>
        /// Gets a tokenizer for the given text.
        /// </summary>
        /// <param name="text">Text to tokenize.</param>
        /// <returns>Tokenizer over the text.</returns>
        StringTokenizer getTokenizer(String text);
    }    
}
