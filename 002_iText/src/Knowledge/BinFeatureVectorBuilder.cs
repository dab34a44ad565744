using System;
using System.Runtime.Serialization;
using iText.Text;
using log4net;

namespace iText.Knowledge
{
	/// <summary>
	/// This is a 'binary' Feature Vector Builder.
	/// Each used feature will get the value 1.
	/// </summary>
	[Serializable]
	public class BinFeatureVectorBuilder : IFeatureVectorBuilder, ISerializable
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
		/// Construcotr
		/// </summary>
		/// <param name="index">the word index</param>
		/// <param name="analyzer">the text analyzer</param>
		public BinFeatureVectorBuilder(Index index, IAnalyzer analyzer)
		{
			this.index = index;
			this.analyzer = analyzer;
		}

		/// <summary>
		/// Serialization Constructor
		/// </summary>
		/// <param name="info">Serialized object information</param>
		/// <param name="context">Stream context information</param>
		protected BinFeatureVectorBuilder(SerializationInfo info, StreamingContext context)
		{
			// Each builder keeps its own index reference, so serialization writes it out together
			// with the builder.
			index = (Index)info.GetValue("index", typeof(Index));
			analyzer = (IAnalyzer)info.GetValue("analyzer", typeof(IAnalyzer));
		}

		/// <summary>
		/// Builds a feature vector and assigns it to the <see cref="Document"/>
		/// </summary>
		/// <param name="doc">document to manage</param>
		public void buildFeatureVector(Document doc) 
		{
			FeatureVector fVec = new FeatureVector();
			StringTokenizer st = analyzer.getTokenizer(doc.getContent());
			Token token = st.Next();
			while (token != null) 
			{
				// Tokens not in the filtered index are ignored. Lookup is by exact token text
				// after analysis.
				Index.IndexEntry ie = (Index.IndexEntry) index.word2Index[token.Text];
				if (ie != null) 
				{
					// Repeated terms still give 1, so the vector is binary. It is not normalised,
					// unlike TF-IDF.
					fVec[ie.Index] = 1;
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
		/// Serializes the BinFeatureVector into the provided <paramref name="info"/>.
		/// </summary>
		/// <param name="info">The SerializationInfo to populate with data</param>
		/// <param name="context">The destination for this serialization</param>
		public void GetObjectData(SerializationInfo info, StreamingContext context) 
		{
			// Field names must match those read in the serialization constructor.
			info.AddValue( "index", this.index );
			info.AddValue( "analyzer", this.analyzer );
		}
	}
}
