namespace iText.Classifier.SVM
{
	/// <summary>
	/// One example for a kernel (see <see cref="Kernel.IKernel"/>).
	/// </summary>
	public class Instance
	{
	}
}
