namespace iText.Knowledge {
	/// <summary>
	/// A FeatureVectorBuilder forms FeatureVector representations from Documents
	/// given a feature index.
	/// </summary>
	public interface IFeatureVectorBuilder {
		/// <summary>
		/// Creates a FeatureVector representation of a Document and adds it to
		/// the Document.
		/// 
		/// The Document instance doc will have had a feature vector added to it.
		/// </summary>
		/// <param name="doc">Document to derive FeatureVector from</param>
		void buildFeatureVector(Document doc);
	}
}
