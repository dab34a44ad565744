using System;
using iText.Knowledge;

namespace iText.Classifier {
    /// <summary>
    /// Creates the classifier of a given type.
    /// </summary>
    public class ClassifierFactory {
        /// <summary>
        /// The kinds of classifiers.
        /// </summary>
        public enum ClassifierType {
            ComplementNaiveBayes
        }

        /// <summary>
        /// Creates an untrained classifier.
        /// </summary>
        /// <param name="type">Kind of classifier.</param>
        /// <param name="knowledgeManager">Knowledge the classifier learns from.</param>
        /// <returns>The classifier.</returns>
        public static IMultiClassClassifier Create(ClassifierType type, KnowledgeManager knowledgeManager) {
            return new ComplementNaiveBayesClassifier(knowledgeManager);
        }
    }
}
