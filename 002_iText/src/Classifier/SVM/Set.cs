namespace iText.Classifier.SVM
{
	/// <summary>
	/// A set of examples for a kernel (see <see cref="Kernel.IKernel"/>).
	/// </summary>
	public class Set
	{
	}
}
