/*
 * Delegate type for callbacks that receive a single Category and return nothing.
 */
namespace iText.Knowledge {
    public delegate void CategoryEventHandler(Category cat);
}
