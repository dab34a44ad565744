using System;
using System.IO;
using System.Collections;
using log4net;

namespace iText.Text
{
	/// <summary> 
	/// utility class for loading wordlists (e.g. stopwords) 
	/// </summary>
	public sealed class WordListLoader 
	{
		/// <summary>
		/// Logger
		/// </summary>
		private static readonly ILog LOG = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Reads a word list from the named file.
		/// </summary>
		/// <param name="fileName">The name of the file containing the words</param>
		/// <returns>
		/// a HashSet with all lower-cased words
		/// </returns>
		public static Hashtable GetWordList(string fileName) 
		{
			// A missing or blank file name yields an empty list instead of an error.
			if ((fileName != null) && (fileName.Trim() != "") && (File.Exists(fileName))) 
			{
				return WordListLoader.GetWordList(new FileInfo(fileName));
			} 
			else 
			{
				return new Hashtable();
			}
		}
		
		/// <summary> Reads a word list from a stream. Each line is one word.
		/// </summary>
		/// <param name="inputStream">The stream containing the words</param>
		///
		/// <returns> A HashSet with the file's words
		/// </returns>
		public static Hashtable GetWordList(Stream inputStream) 
		{
			Hashtable result = new Hashtable();
			StreamReader sr = null;
			try 
			{
				string word = null;
				sr = new StreamReader(inputStream, System.Text.Encoding.Default);

				do 
				{
					word = sr.ReadLine();
					if (word != null) 
					{
						// Words are lowercased with the current culture. Duplicates after
						// lowercasing are stored once, and values are null since only keys matter.
						word=word.ToLower();
						if (!result.Contains(word)) 
						{
							result.Add(word, null);
						}
					}
				} while (word != null);
			} 
			catch (System.IO.IOException iox) 
			{
				// A read error returns an empty set and discards any words already read.
				LOG.Error("Error while reading wordlist : " + iox.Message);
				// use empty word set instead
				return new Hashtable();
			} 
			finally 
			{
				// close reader
				if (sr != null) 
				{
					// Closing the reader also closes the underlying stream.
					sr.Close();
				}
			}
			return result;
		}

		/// <summary> Reads a word list from a file.
		/// </summary>
		/// <param name="fileInfo">The file containing the words
		///
		/// </param>
		/// <returns> A HashSet with the file's words
		/// 
		/// </returns>
		private static Hashtable GetWordList(FileInfo fileInfo) 
		{
			LOG.Debug("Reading wordlist....");
			if (fileInfo == null) 
			{
				return new Hashtable();
			} 
			// FileMode.Open throws if the file vanished after the existence check.
			Stream stream = new System.IO.FileStream(fileInfo.FullName, System.IO.FileMode.Open);
                
			return WordListLoader.GetWordList(stream);
		}
	}
}
