using System;
using System.Collections;
using log4net;

namespace iText.Knowledge
{
	/// <summary>
	/// Selects the features by their document frequency.
	/// </summary>
	public class DFFeatureSelector : IFeatureSelector
	{
		/// <summary>
		/// Logger
		/// </summary>
		private static readonly ILog LOG = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// the lowest document frequency a term must have
		/// </summary>
		private int threshold;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="threshold">the lowest document frequency a term must have</param>
		public DFFeatureSelector(int threshold)
		{
			this.threshold = threshold;
		}

		/// <summary>
		/// Keeps the terms which occur in at least threshold documents.
		/// </summary>
		/// <param name="input">Input feature index</param>
		/// <returns>a new index of the kept terms, numbered from 0</returns>
		public Index Filter(Index input)
		{
			Index result = new Index();
			foreach (DictionaryEntry de in input.word2Index)
			{
				Index.IndexEntry ie = (Index.IndexEntry) de.Value;
				if (ie.DF >= threshold)
				{
					result.Add((string) de.Key, ie.TF, ie.DF);
				}
			}
			LOG.Debug(result.Count + " of " + input.Count + " terms kept");
			return result;
		}
	}
}
