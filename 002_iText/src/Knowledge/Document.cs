using System;
using log4net;
using iText;

namespace iText.Knowledge
{
	/// <summary> 
	/// A Document contains information and contents from different sources to
	/// build an index and to create a feature vector.
	/// Each Document is put into some categories. In learning
	/// and categorising phase they can get a relevance value for this category.
	/// </summary>
	[Serializable]
	public abstract class Document
	{
		/// <summary>
		/// Logger for this class
		/// </summary>
		[NonSerialized]
		private static readonly ILog LOG = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

		private string documentID = null;

		/// <summary>
		/// This stays null until a feature vector builder assigns it.
		/// </summary>
		private FeatureVector vector = null;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="docID">identifier of this document</param>
		public Document(string docID)
		{
			// The ID is stored unchecked and is used in log and debug output.
			this.documentID = docID;
			LOG.Debug("Document: " + docID + " created....");
		}

		/// <summary>
				/// Gets the unique indentifier (key) of this document
				/// </summary>
		public string ID
		{
			get
			{
				return documentID;
			}
		}

		/// <summary>
		/// Gets the featurevector for this document.
		/// </summary>
		/// <returns>return the vector.</returns>
		public FeatureVector Vector
		{
			get
			{
				if (vector == null) 
				{
					// The getter never returns null; it throws instead. A null check on the result
					// after reading Vector can therefore never see null.
					throw new ITextException("FeatureVectors must be created first.\n" + getContent());
				} 
				return vector;
			}
		
			set
			{
				vector = value;
			}
		}

		/// <summary>
		/// Returns the content of this object
		/// </summary>
		/// <returns>content of this object</returns>
		public abstract string getContent();

	}
}
