using System;
using iText.Text;
using log4net;

namespace iText.Knowledge
{
	/// <summary>
	/// This is a Fature Vector Builder using the tfidf weighting scheme.
	/// </summary>
	[Serializable]
	public class TFIDFFeatureVectorBuilder : IFeatureVectorBuilder
	{
		/// <summary>
		/// Logger
		/// </summary>
		[NonSerialized]
		private static readonly ILog LOG = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
		
		/// <summary>
		///  the word index
		/// </summary>
		private Index index = null;

		/// <summary>
		/// the text analyzer
		/// </summary>
		private IAnalyzer analyzer = null;

		/// <summary>
		/// number of documents
		/// </summary>
		private int numDocs=1;

		/// <summary>
		/// Construcotr
		/// </summary>
		/// <param name="index">the index</param>
		/// <param name="analyzer">the analyzer</param>
		/// <param name="numDocs">number of documents</param>
		public TFIDFFeatureVectorBuilder(Index index, IAnalyzer analyzer, int numDocs)
		{
			this.index = index;
			this.analyzer = analyzer;
			this.numDocs = numDocs;
		}

		/// <summary>
		/// Builds a feature vector using tfidf method and assigns it to the <see cref="Document"/>
		/// </summary>
		/// <param name="doc">document to manage</param>
		public void buildFeatureVector(Document doc) 
		{
			FeatureVector fVec = new FeatureVector();
			// The array size is fixed from the index size at build time. An index that grows
			// afterwards would overflow it.
			int[] docFreq = new int[this.index.Count];
			StringTokenizer st = analyzer.getTokenizer(doc.getContent());
			Token token = st.Next();
			while (token != null) 
			{
				Index.IndexEntry ie = (Index.IndexEntry) index.word2Index[token.Text];
				if (ie != null) 
				{
					// The raw term count is accumulated first, and weighting happens in the loop
					// below.
					fVec[ie.Index] = fVec[ie.Index] + 1;
					docFreq[ie.Index] = ie.DF;
				}
				token = st.Next();
			}

			for (int i = 0; i < fVec.Dimension; i++) 
			{
				if (fVec[i] != 0) 
				{

					// The weight is tf * ln(1 + numDocs / df). Example: numDocs 10, df 4 gives
					// 10/4 = 2.5, so the weight is tf * ln 3.5.
					fVec[i] = (fVec[i] * Math.Log(1 +  (numDocs / (double) docFreq[i])));
				}
			}

			// After normalisation the vector has length 1, or remains all zero if no indexed term
			// occurs.
			fVec = fVec.Normalize();
			if (LOG.IsDebugEnabled) 
			{
				LOG.Debug("Created Featurevector for " + doc.ID + "\n" + fVec.ToString());
			}
			doc.Vector = fVec;
		}
	}
}
