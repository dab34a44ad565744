using System;
using log4net;

/// <summary>
/// TextCategorization allows to automatically classify files to semantic categories.
/// 
/// The semantic model is constructed from a set of examples. Each category has
/// corresponding training files. TextCategorization compares features of each
/// category and models them into a signature for that category. After that
/// a file can be given to TextCategorization which will find the category
/// that file closest belongs too.
/// </summary>
namespace iText.Classifier {
    /// <summary>
    /// Training state of a classifier.
    /// </summary>
    public enum ClassifierState {
        Untrained,
        Trained
    }
    /// <summary>
    /// A MultiClassClassifier.
    /// </summary>
    public interface IMultiClassClassifier {
        /// <summary>
        /// Categoriser decides trained or not from its knowledge manager, not from this.
        /// </summary>
        ClassifierState State {
            get;
        }
        /// <summary>
        /// Reports training progress as a percentage; Categoriser forwards it while train runs.
        /// </summary>
        event ProgressHandler Progress;
        /// <summary>
        /// Given a document to classify, this determines to what category that
        /// document belongs to.
        /// </summary>
        /// <param name="document">Document to classify.</param>
        /// <returns>Category document belongs to.</returns>
        iText.Knowledge.Category classify(iText.Knowledge.Document document);
        /// <summary>
        /// Train the classifier given categories.
        /// </summary>
        /// <param name="categories">Categories to build signature models for</param>
        void train(iText.Knowledge.Categories categories);      
    }  
}
