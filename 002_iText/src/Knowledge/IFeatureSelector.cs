using System;

namespace iText.Knowledge {
    /// <summary>
	/// IFeatureSelector
	/// </summary>
    public interface IFeatureSelector {
        /// <summary>
        /// Filter the input giving a more concise feature index.
        /// </summary>
        /// <param name="input">Input feature index</param>
        /// <returns>Filtered feature index</returns>
        Index Filter(Index input);
    }    
}
