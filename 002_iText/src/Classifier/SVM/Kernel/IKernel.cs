namespace iText.Classifier.SVM.Kernel
{
	/// <summary>
	/// This defines the interface for an object that is a kernel. A kernel is
	/// a mathematical function that can be used to perform implicit mappings
	/// into high-dimensional spaces.
	/// </summary>
	public interface IKernel
	{
		/// <summary>
		/// Evaluates the kernel function for two vectors where the vectors
		/// are specified by an index into the specified set.
		/// </summary>
		/// <param name="theSet">An index to a set of examples.</param>
		/// <param name="index1">An index to an example in the set.</param>
		/// <param name="index2">An index to another example in the set.</param>
		/// <returns>The SVM similarity score.</returns>
		double evaluate(Set theSet, int index1, int index2) ;

		/// <summary>
		/// Evaluates the kernel function for two vectors.
		/// </summary>
		/// <param name="ex1">First Instance.</param>
		/// <param name="ex2">Second Instance</param>
		/// <returns>The SVM similarity score.</returns>
		double evaluate(Instance ex1, Instance ex2) ;
	}
}
