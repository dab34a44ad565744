/*
 * Delegate type for progress callbacks; Categoriser relays the classifier's training percentages
 * through it.
 */
namespace iText {
    public delegate void ProgressHandler(double percent);
}
