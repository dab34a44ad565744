using System;

namespace iText {
    /// <summary>
    /// An ITextException is thrown when iText cannot do what it is asked.
    /// </summary>
    public class ITextException : Exception {
        /// <summary>
        /// Constructs an ITextException
        /// </summary>
        /// <param name="message">What went wrong.</param>
        public ITextException(String message) : base(message) {
        }

        /// <summary>
        /// Constructs an ITextException
        /// </summary>
        /// <param name="message">What went wrong.</param>
        /// <param name="cause">The exception that caused it.</param>
        public ITextException(String message, Exception cause) : base(message, cause) {
        }
    }
}
