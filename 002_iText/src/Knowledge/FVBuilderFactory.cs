using System;

namespace iText.Knowledge
{
	/// <summary>
	/// Creates the feature vector builder of a given type.
	/// </summary>
	public class FVBuilderFactory
	{
		/// <summary>
		/// The kinds of feature vector builders
		/// </summary>
		public enum BuilderType
		{
			TFIDF,
			TF,
			Bin
		}

		/// <summary>
		/// Creates a feature vector builder over the index and analyzer of the knowledge manager
		/// </summary>
		/// <param name="type">kind of builder</param>
		/// <param name="knowledgeManager">the knowledge manager</param>
		/// <returns>the builder</returns>
		public static IFeatureVectorBuilder Create(BuilderType type, KnowledgeManager knowledgeManager)
		{
			switch (type)
			{
				case BuilderType.TF:
					return new TFFeatureVectorBuilder(knowledgeManager.Index, knowledgeManager.Analyzer);
				case BuilderType.Bin:
					return new BinFeatureVectorBuilder(knowledgeManager.Index, knowledgeManager.Analyzer);
				default:
					return new TFIDFFeatureVectorBuilder(knowledgeManager.Index, knowledgeManager.Analyzer,
						knowledgeManager.Categories.DocumentCount);
			}
		}
	}
}
