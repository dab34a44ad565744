/*
 * Holds the settings used to build a Categoriser: classifier type, analyzer, feature selector and
 * feature vector builder type. The analyzer and feature selector are created on first read when
 * none has been set, so their getters never return null. Assigning null to either makes the next
 * read create a fresh default.
 */
using iText.Knowledge;
using iText.Text;
using iText.Classifier;

namespace iText {
    /// <summary>
    /// Summary description for CategoriserArgs.
    /// </summary>
    public class CategoriserArgs {        
 
        /// <summary>
        /// A single shared instance: changing a property on it changes it for every user of
        /// DEFAULT.
        /// </summary>
        public static CategoriserArgs DEFAULT = new CategoriserArgs();

        public ClassifierFactory.ClassifierType ClassifierType {
            get {return classifierType;}
            set {classifierType = value;}
        }        
        private IAnalyzer analyzer = null;
        public IAnalyzer Analyzer {
            get {
                if(analyzer == null) {
                    analyzer = new DefaultAnalyzer();
                }
                return analyzer;
            }
            set {analyzer = value;}
        }
        private IFeatureSelector featureSelector = null;
        public IFeatureSelector FeatureSelector {
            get {
                if(featureSelector == null) {                    
                   featureSelector = new DFFeatureSelector(2);
               }
                return featureSelector;
            }
            set {featureSelector = value;}
        }
        private FVBuilderFactory.BuilderType fvBuilderType = FVBuilderFactory.BuilderType.TFIDF;
        public FVBuilderFactory.BuilderType FeatureVectorBuilderType {
            get {return fvBuilderType;}
            set {fvBuilderType = value;}
        }
        private ClassifierFactory.ClassifierType classifierType = ClassifierFactory.ClassifierType.ComplementNaiveBayes;



        public CategoriserArgs() {}        
    }
}
