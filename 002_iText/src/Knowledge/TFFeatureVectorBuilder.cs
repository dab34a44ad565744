using System;
using System.Runtime.Serialization;
using iText.Text;
using log4net;

namespace iText.Knowledge
{
	/// <summary>
	/// This is a Term Frequency Feature Vector Builder.
	/// </summary>
	[Serializable]
	public class TFFeatureVectorBuilder : IFeatureVectorBuilder, ISerializable
	{
		/// <summary>
		/// Logger
		/// </summary>
		[NonSerialized]
		private static readonly ILog LOG = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
		
		/// <summary>
		/// the word index
		/// </summary>
		private Index index = null;

		/// <summary>
		/// the text analyzer
		/// </summary>
		private IAnalyzer analyzer = null;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="index">the word index</param>
		/// <param name="analyzer">the text analyzer</param>
		public TFFeatureVectorBuilder(Index index, IAnalyzer analyzer)
		{
			this.index = index;
			this.analyzer = analyzer;
		}

		/// <summary>
		/// Serialization Constructor
		/// </summary>
		/// <param name="info">Serialized object information</param>
		/// <param name="context">Stream context information</param>
		protected TFFeatureVectorBuilder(SerializationInfo info, StreamingContext context)
		{
			index = (Index)info.GetValue("index", typeof(Index));
			analyzer = (IAnalyzer)info.GetValue("analyzer", typeof(IAnalyzer));
		}

		/// <summary>
		/// Builds a feature vector using term frequency method and assigns it to the <see cref="Document"/>
		/// </summary>
		/// <param name="doc">document to manage</param>
		public void buildFeatureVector(Document doc) 
		{
			FeatureVector fVec = new FeatureVector();
			StringTokenizer st = analyzer.getTokenizer(doc.getContent());
			Token token = st.Next();
			while (token != null) 
			{
				// Tokens absent from the filtered index are skipped, so only kept features count.
				Index.IndexEntry ie = (Index.IndexEntry) index.word2Index[token.Text];
				if (ie != null) 
				{
					// Each occurrence adds 1, so the value is the raw count in the document. The
					// vector is not normalised, and a document with no indexed terms gives an
					// empty vector.
					fVec[ie.Index] = fVec[ie.Index] + 1;
				}
				token = st.Next();
			}
			if (LOG.IsDebugEnabled) 
			{
				LOG.Debug("Created Featurevector for " + doc.ID + "\n" + fVec.ToString());
			}
			doc.Vector = fVec;
		}

		/// <summary>
		/// Serializes the TFFeatureVectorBuilder into the provided <paramref name="info"/>.
		/// </summary>
		/// <param name="info">The SerializationInfo to populate with data</param>
		/// <param name="context">The destination for this serialization</param>
		public void GetObjectData(SerializationInfo info, StreamingContext context) 
		{
			// The keys "index" and "analyzer" must match the serialization constructor.
			info.AddValue( "index", this.index );
			info.AddValue( "analyzer", this.analyzer );
		}
	}
}
