/*
 * Exercises the text categoriser end to end with in-memory data: MemCategory fills itself with
 * MemDocument items on Load, Training builds two categories with mostly separate vocabularies, and
 * Trained attaches a progress listener before training. The tests then check classification, model
 * save and reload, the term weighting of each builder type, document-frequency feature selection,
 * analyzer tokenising, Categories events and the errors raised on misuse.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using iText;
using iText.Knowledge;
using iText.Text;
using Xunit;

namespace iText.Tests {
    /// <summary>
    /// Document whose content is just the string given at construction, so no file access is
    /// needed.
    /// </summary>
    [Serializable]
    public class MemDocument : Document {
        private string text;
        public MemDocument(string id, string text) : base(id) {
            this.text = text;
        }
        public override string getContent() {
            return text;
        }
    }

    [Serializable]
    public class MemCategory : Category {
        private string[] texts;
        /// <summary>
        /// The name is passed as both base constructor arguments; the events test logs it back
        /// through ID.
        /// </summary>
        public MemCategory(string name, params string[] texts) : base(name, name) {
            this.texts = texts;
        }
        public override bool Valid {
            get {return true;}
        }
        /// <summary>
        /// Rebuilds the document list from scratch each call, giving document IDs Name plus
        /// position, e.g. "sport0".
        /// </summary>
        public override void Load() {
            Documents.Clear();
            for(int i = 0; i < texts.Length; i++) {
                Documents.Add(new MemDocument(Name + i, texts[i]));
            }
            // Cleared last so the category counts as loaded only once every document exists.
            NeedsLoad = false;
        }
    }

    /// <summary>
    /// Trims every trailing 's', so "dogs" becomes "dog" but also "glass" becomes "gla".
    /// </summary>
    class StripS : IStemmer {
        public string Stem(string word) {
            return word.TrimEnd('s');
        }
    }

    public class ITextTests {
        /// <summary>
        /// Sport texts share match, goal, players and coach; cooking texts share butter, stir, salt
        /// and sauce, so each test sentence overlaps one category clearly.
        /// </summary>
        static Categories Training() {
            Categories cats = new Categories();
            cats.Add(new MemCategory("sport",
                "The football match ended with a late goal; the coach praised the players.",
                "Our team won the league match, the players scored a goal and the coach was happy.",
                "The players met in the final match and the team celebrated every goal."));
            cats.Add(new MemCategory("cooking",
                "Chop the onions, add garlic and butter to the pan, then stir the sauce.",
                "Melt butter in a pan, add flour and salt and stir into a sauce.",
                "Simmer onions and garlic, add salt and pepper and stir in the butter."));
            return cats;
        }

        static Categoriser Trained(CategoriserArgs args, ArrayList progress) {
            Categoriser c = new Categoriser(args);
            // Subscribed before train so the first report, 0, is captured too.
            c.Progress += delegate(double p) { progress.Add(p); };
            c.train(Training());
            return c;
        }

        static string Classify(Categoriser c, string text) {
            return c.classify(new MemDocument("new", text)).Name;
        }

        [Fact]
        public void TrainsAndClassifiesWithProgress() {
            ArrayList progress = new ArrayList();
            Categoriser c = Trained(new CategoriserArgs(), progress);
            Assert.Equal("sport", Classify(c, "The coach saw his players win the match with a goal."));
            Assert.Equal("cooking", Classify(c, "Stir garlic into the butter and add salt to the sauce."));
            // Progress must start at 0, end at 100 and never go back.
            Assert.Equal(0.0, progress[0]);
            Assert.Equal(100.0, progress[progress.Count - 1]);
            for(int i = 1; i < progress.Count; i++) {
                Assert.True((double) progress[i - 1] <= (double) progress[i]);
            }
        }

        [Fact]
        public void SavedModelLoadsAndClassifies() {
            Hashtable stop = new Hashtable();
            stop.Add("garlic", null);
            CategoriserArgs args = new CategoriserArgs();
            // A null stemmer with "garlic" as a stop word lets the test see whether the stop list
            // survives saving.
            args.Analyzer = new DefaultAnalyzer(stop, null);
            string file = Path.GetTempFileName();
            try {
                Trained(args, new ArrayList()).SaveState(file);
                Categoriser c = Categoriser.LoadState(file);
                Assert.Equal("sport", Classify(c, "The coach saw his players win the match with a goal."));
                Assert.Equal("cooking", Classify(c, "Stir onions into the butter and add salt to the sauce."));
                Assert.Equal(2, c.Categories.Count);
                // Uppercase "Garlic" yields no token, so the reloaded analyzer lowercases before
                // matching stop words.
                Assert.Null(c.Analyzer.getTokenizer("Garlic").Next());
                // Retraining the reloaded model must keep its analyzer, which is checked again
                // below.
                c.train(Training());
                Assert.Equal("cooking", Classify(c, "Stir onions into the butter and add salt to the sauce."));
                Assert.Null(c.Analyzer.getTokenizer("Garlic").Next());
                MemoryStream other = new MemoryStream();
                // A valid serialized object that is not categoriser state must be rejected with
                // ITextException.
                new BinaryFormatter().Serialize(other, new Version(1, 2));
                other.Position = 0;
                Assert.Throws<ITextException>(() => Categoriser.LoadState(other));
            } finally {
                // Deleted in finally so the temporary file is removed even when an assertion
                // fails.
                File.Delete(file);
            }
        }

        [Theory]
        [InlineData(FVBuilderFactory.BuilderType.TF, 2.0)]
        [InlineData(FVBuilderFactory.BuilderType.Bin, 1.0)]
        [InlineData(FVBuilderFactory.BuilderType.TFIDF, 3.02588318946)] // 2 ln(1 + 3/1) / ln(1 + 3/2)
        public void BuildersWeighTerms(FVBuilderFactory.BuilderType type, double alphaPerBeta) {
            Categories cats = new Categories();
            cats.Add(new MemCategory("x", "alpha alpha beta", "beta gamma", "delta"));
            CategoriserArgs args = new CategoriserArgs();
            // A threshold of 1 keeps every term, so gamma and delta stay indexed.
            args.FeatureSelector = new DFFeatureSelector(1);
            args.FeatureVectorBuilderType = type;
            KnowledgeManager km = new KnowledgeManager(cats, args);
            FeatureVector v = ((Document) cats[0].Documents[0]).Vector;
            Assert.Equal(alphaPerBeta, v[km.Index["alpha"]] / v[km.Index["beta"]], 5);
            // Gamma is in the index but not in the first document, so its weight is zero.
            Assert.Equal(0.0, v[km.Index["gamma"]]);
            if(type == FVBuilderFactory.BuilderType.TFIDF) {
                // TFIDF vectors are scaled to unit Euclidean length.
                Assert.Equal(1.0, v.EuklNorm, 10);
            }
        }

        [Fact]
        public void SelectorKeepsFrequentTermsRenumbered() {
            Index index = new Index();
            // Arguments are term, tf and df, as the ToString check below shows.
            index.Add("rare", 3, 1);
            index.Add("some", 5, 2);
            index.Add("many", 7, 4);
            // Threshold 2 drops "rare" (df 1) and keeps "some" (df 2) and "many" (df 4).
            Index kept = index.Filter(new DFFeatureSelector(2));
            Assert.Equal(2, kept.Count);
            Assert.False(kept.Contains("rare"));
            // The kept terms are renumbered 0 and 1, so their positions sum to 1 whichever order
            // they take.
            Assert.Equal(1, kept["some"] + kept["many"]);
            Assert.Contains("some: tf 5 df 2\n", kept.ToString());
            Assert.Contains("many: tf 7 df 4\n", kept.ToString());
        }

        [Fact]
        public void AnalyzerLowersDropsStopWordsAndStems() {
            Hashtable stop = new Hashtable();
            stop.Add("the", null);
            stop.Add("and", null);
            StringTokenizer st = new DefaultAnalyzer(stop, new StripS()).getTokenizer("The Cats and 2 DOGS_x");
            ArrayList words = new ArrayList();
            for(Token t = st.Next(); t != null; t = st.Next()) {
                words.Add(t.Text);
            }
            // Input is lowercased, "the" and "and" are dropped, the digit 2 yields no token and
            // the underscore splits "DOGS_x", so only "cat", "dog" and "x" remain.
            Assert.Equal(new object[] {"cat", "dog", "x"}, words.ToArray());
        }

        [Fact]
        public void CategoriesRaiseEventsAndLoadWithProgress() {
            Categories cats = new Categories();
            ArrayList log = new ArrayList();
            cats.Added += delegate(Category c) { log.Add("added " + c.ID); };
            cats.Removed += delegate(Category c) { log.Add("removed " + c.ID); };
            cats.Changed += delegate(Category c) { log.Add("changed " + c.ID); };
            // Progress values go into the same log, so event order is checked together with
            // loading.
            cats.Progress += delegate(double p) { log.Add(p); };
            MemCategory a = new MemCategory("a", "one"), b = new MemCategory("b", "two", "three");
            cats.Add(a);
            cats.Add(b);
            cats.LoadAll();
            cats.Change(a);
            Assert.True(a.NeedsLoad);
            cats.Remove(a);
            // LoadAll reports 0, then 50 after the first of two categories and 100 after the
            // second, then 100 once more.
            Assert.Equal(new object[] {"added a", "added b", 0.0, 50.0, 100.0, 100.0, "changed a", "removed a"}, log.ToArray());
            Assert.Equal(1, cats.Count);
            // Only b remains, holding two documents.
            Assert.Equal(2, cats.DocumentCount);
            // Adding a second category with ID "b" is refused.
            Assert.Throws<ITextException>(() => cats.Add(new MemCategory("b")));
        }

        [Fact]
        public void UntrainedCategoriserRefuses() {
            Categoriser c = new Categoriser(new CategoriserArgs());
            // Training with no categories throws.
            Assert.Throws<ITextException>(() => c.train(new Categories()));
            // Classifying before training throws.
            Assert.Throws<ITextException>(() => c.classify(new MemDocument("d", "text")));
            // A missing model file is reported as ITextException.
            Assert.Throws<ITextException>(() => Categoriser.LoadState(Path.Combine(Path.GetTempPath(), "no-such-model.bin")));
        }
    }
}
