using System;
using System.Collections;
using iText.Knowledge;
using log4net;

namespace iText.Classifier {
    /// <summary>
    /// A complement naive Bayes classifier: each category is described by the
    /// feature weights of all documents outside it, and a document belongs to the
    /// category whose complement matches it least.
    /// </summary>
    [Serializable]
    public class ComplementNaiveBayesClassifier : IMultiClassClassifier {
        [NonSerialized]
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        [field : NonSerialized]
        public event ProgressHandler Progress;

        private ClassifierState state = ClassifierState.Untrained;
        private int numFeatures = 0;
        private ArrayList categories = new ArrayList();
        private ArrayList weights = new ArrayList();

        /// <summary>
        /// Constructs a ComplementNaiveBayesClassifier
        /// </summary>
        /// <param name="knowledgeManager">Knowledge whose index gives the features.</param>
        public ComplementNaiveBayesClassifier(KnowledgeManager knowledgeManager) {
            this.numFeatures = knowledgeManager.Index.Count;
        }

        public ClassifierState State {
            get {return state;}
        }

        /// <summary>
        /// Learns the log weights of each category's complement from the feature
        /// vectors of the training documents.
        /// </summary>
        /// <param name="categories">Categories to build signature models for</param>
        public void train(Categories categories) {
            OnProgress(0);
            ArrayList counts = new ArrayList();
            double[] total = new double[numFeatures];
            foreach(Category cat in categories) {
                double[] count = new double[numFeatures];
                foreach(Document doc in cat.Documents) {
                    FeatureVector v = doc.Vector;
                    for(int i = 0; i < Math.Min(v.Dimension, numFeatures); i++) {
                        count[i] += v[i];
                        total[i] += v[i];
                    }
                }
                counts.Add(count);
                OnProgress(50.0 * counts.Count / categories.Count);
            }
            this.categories = new ArrayList();
            this.weights = new ArrayList();
            int k = 0;
            foreach(Category cat in categories) {
                double[] count = (double[]) counts[k++];
                double sum = numFeatures;
                for(int i = 0; i < numFeatures; i++) {
                    sum += total[i] - count[i];
                }
                // Laplace smoothing: every feature of the complement counts once more.
                double[] w = new double[numFeatures];
                for(int i = 0; i < numFeatures; i++) {
                    w[i] = Math.Log((total[i] - count[i] + 1) / sum);
                }
                this.categories.Add(cat);
                this.weights.Add(w);
                OnProgress(50 + 50.0 * k / categories.Count);
            }
            state = ClassifierState.Trained;
            log.Info("Trained on " + k + " categories with " + numFeatures + " features");
            OnProgress(100);
        }

        /// <summary>
        /// Returns the category whose complement gives the document the lowest score.
        /// </summary>
        /// <param name="document">Document to classify.</param>
        /// <returns>Category document belongs to.</returns>
        public Category classify(Document document) {
            FeatureVector v = document.Vector;
            Category best = null;
            double bestScore = Double.MaxValue;
            for(int k = 0; k < categories.Count; k++) {
                double[] w = (double[]) weights[k];
                double score = 0;
                for(int i = 0; i < Math.Min(v.Dimension, numFeatures); i++) {
                    score += v[i] * w[i];
                }
                if(score < bestScore) {
                    bestScore = score;
                    best = (Category) categories[k];
                }
            }
            return best;
        }

        private void OnProgress(double percent) {
            if(Progress!=null) {
                Progress(percent);
            }
        }
    }
}
