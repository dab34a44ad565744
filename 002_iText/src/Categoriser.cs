/*
 * Trains, applies, saves and loads a text categorisation model. train builds a KnowledgeManager
 * from the categories and the CategoriserArgs, then creates a classifier of the configured type
 * through ClassifierFactory and relays its progress to this object's Progress event. classify
 * first turns the document into a feature vector with that same KnowledgeManager and then hands it
 * to the classifier, so both must come from one train or one load. SaveState writes only the
 * knowledge manager and the classifier. LoadState reads them back through a binder that limits
 * which types may be created, then calls OnDeserialization to finish restoring the model.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using iText.Knowledge;
using iText.Text;
using iText.Classifier;

using log4net;

namespace iText {    

    /// <summary>
    /// A Categoriser represents a text categorization solution.
    /// </summary>
    [Serializable]
    public class Categoriser : ISerializable {
        [NonSerialized]
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Raised with the classifier's percentages, and only while train is running.
        /// </summary>
        public event ProgressHandler Progress;

        /// <summary>
        /// Null until train or a load succeeds; while it is null the three properties below return
        /// null and classify throws.
        /// </summary>
        private KnowledgeManager knowledgeManager = null;
        private IMultiClassClassifier classifier = null;
        /// <summary>
        /// Never null: the public constructor rejects null and the deserialization constructor
        /// creates a default instance.
        /// </summary>
        private CategoriserArgs ca = null;



        /// <summary>
        /// Constructs a Categoriser
        /// </summary>
        public Categoriser(CategoriserArgs ca) {            
            if(ca == null) {
                throw new ArgumentNullException();
            }
            this.ca = ca;                        
        }

        /// <summary>
        /// Called by the formatter during LoadState. The names "knowledge" and "classifier" must
        /// match the ones GetObjectData writes, or GetValue fails with a SerializationException.
        /// </summary>
        protected Categoriser(SerializationInfo info, StreamingContext context) {
            log.Info("De-Serializing Categoriser...");

            knowledgeManager = (KnowledgeManager) info.GetValue("knowledge", typeof(KnowledgeManager));
            classifier = (IMultiClassClassifier) info.GetValue("classifier", typeof(IMultiClassClassifier));
            // The arguments are not kept in the file: a later train uses the defaults with this
            // model's analyzer (set in OnDeserialization).
            ca = new CategoriserArgs();
        }


        public Categories Categories {
            get {
                if(knowledgeManager!=null) {
                    return knowledgeManager.Categories;
                }
                return null;
            }
        }

        
        public Index Index {
            get {
                if(knowledgeManager!=null) {
                    return knowledgeManager.Index;
                }
                return null;
            }
        }

        public IAnalyzer Analyzer {
            get {
                if(knowledgeManager!=null) {
                    return knowledgeManager.Analyzer;
                }
                return null;
            }
        }
  
        /// <summary>
        /// Trains the Categoriser with the trainingset provided.
        /// </summary>
        /// <param name="categories">trainging set of documents, if any.</param>        
        public void train(Categories categories) {
            if(categories!=null && categories.Count>0) {                
                // Each call replaces both the knowledge manager and the classifier, so any earlier
                // model is discarded. The knowledge manager is built first because the factory
                // receives it.
                knowledgeManager = new KnowledgeManager(categories, ca);
                classifier = ClassifierFactory.Create(ca.ClassifierType, knowledgeManager);
                // The handler is attached only for the duration of training, so handlers do not
                // pile up over repeated train calls.
                classifier.Progress +=new ProgressHandler(classifier_Progress);

                classifier.train(categories);    

                // Removal works with a new delegate instance because delegates compare equal when
                // they have the same target and method.
                classifier.Progress -= new ProgressHandler(classifier_Progress);

            } else {
                throw new ITextException("Cannot train with empty categories");
            }
        }

        /// <summary>
        /// Tries to classify a document for a certain category.
        /// </summary>
        /// <param name="doc">Document to classify.</param>
        /// <returns>Document's category.</returns>
        public Category classify(Document doc) {            
            if(doc == null) {
                throw new ArgumentNullException();
            }
            if(knowledgeManager == null) {
                throw new ITextException("Cannot classify untrained");
            }
            // The vector has to be built from the trained index before the classifier reads the
            // document.
            knowledgeManager.createFeatureVector(doc);            
            return classifier.classify(doc);
        }        

        /// <summary>
        /// Create an instance given the serialized state from the given <paramref name="inputStream" />.
        /// </summary>
        /// <param name="inputStream">The serialized state of a Categoriser.</param>
        /// <returns>Deserialized Categoriser.</returns>
        public static Categoriser LoadState(Stream inputStream) {
            Categoriser categoriser = null;            
            try {
                IFormatter formatter = new BinaryFormatter();
                // Every type named in the stream passes through MyBinder.BindToType, which throws
                // for types it does not admit.
                formatter.Binder = new MyBinder();                
                                
                categoriser = (Categoriser) formatter.Deserialize(inputStream);                
                // The class declares only ISerializable and not IDeserializationCallback, so the
                // formatter does not call this method itself.
                categoriser.OnDeserialization(null);                
            }  catch(SerializationException e) {
		        // Only a SerializationException is wrapped here; any other exception reaches the
		        // caller unchanged.
		        throw new ITextException("Load failed." + e.StackTrace, e);
	        }
            return categoriser;
        }
        public static Categoriser LoadState(String fileName) {
            Stream inputStream = null;
            // A missing path is reported with its own message instead of the FileStream error.
            if(!File.Exists(fileName)) {
                throw new ITextException("Modelfile doesn't exist at the given location");
	        }
            try {                
                inputStream = new FileStream(fileName, FileMode.Open);
                return Categoriser.LoadState(inputStream);
            } catch(ITextException e) {
                // An ITextException from the stream overload is passed on as it is, so the general
                // catch below does not wrap it a second time.
                throw e;
            } catch(Exception e) {
                throw new ITextException("Load from file failed" ,e);
            } finally {
                // The stream is closed whether the load succeeded or failed; by this point the
                // object graph has been read completely.
                if(inputStream != null) {
                    inputStream.Close();                    
                }
            }
        }

        
        public void SaveState(Stream outputStream) {            
            try {
                IFormatter formatter = new BinaryFormatter();
                // No binder is needed when writing. GetObjectData decides which fields go into the
                // stream.
                formatter.Serialize(outputStream, this);
            } catch(SerializationException e) {
                throw new ITextException("Save failed.", e);
            }
	    }        
        public void SaveState(String fileName) {

            Stream outputStream = null;            
            try {
                // FileMode.Create overwrites any existing file at this path.
                outputStream = new FileStream(fileName, FileMode.Create);
                SaveState(outputStream);
            } catch(ITextException e) {
                throw e;
            } catch(Exception e) {
                throw new ITextException("Save to file failed", e);
            } finally {
                if(outputStream!=null) {                    
                    outputStream.Close();                    
                }                
            }
        }

        /// <summary>
        /// Calls each subscriber in turn. If one handler throws, the handlers after it are not
        /// called and the exception reaches the classifier's training code.
        /// </summary>
        private void classifier_Progress(double percent) {
            if(Progress!=null) {
                foreach(ProgressHandler handler in Progress.GetInvocationList()) {
                    handler(percent);
                }
            }
        }   
        /// <summary>
        /// Admits only the types a model is made of: iText's own, those of the programs built on
        /// iText (their categories and documents), the types their fields are declared with and
        /// the collections they are kept in.
        /// </summary>
        private class MyBinder : SerializationBinder {
            /// <summary>
            /// The set of types outside iText assemblies that may be bound. It starts with
            /// Hashtable and ArrayList and grows by the declared field types of every iText-based
            /// type bound so far. A type that appears only as a field of an iText type is therefore
            /// accepted only after that owning type has been bound.
            /// </summary>
            private Hashtable fieldTypes = new Hashtable();

            public MyBinder() {
                fieldTypes[typeof(Hashtable)] = true;
                fieldTypes[typeof(ArrayList)] = true;
            }

	        public override Type BindToType(String assemblyName, String typeName) {
		        // Type.GetType returns null when the type cannot be found, and the check below
		        // then rejects it.
		        Type type = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));
                bool builtOnIText = type != null && BuiltOnIText(type.Assembly);
                if(!builtOnIText && (type == null || !fieldTypes.Contains(type))) {
                    throw new SerializationException("Type not allowed in a model: " + typeName);
                }
                if(builtOnIText) {
                    // Walks up the base types because DeclaredOnly returns only the fields
                    // declared at each level. Inherited private fields therefore add their types
                    // too.
                    for(Type t = type; t != null; t = t.BaseType) {
                        foreach(FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                            fieldTypes[field.FieldType] = true;
                        }
                    }
                }
                return type;
	        }

            /// <summary>
            /// Matches the iText assembly itself, or any assembly that references it by exact full
            /// name. That name includes the version, so a reference to a different iText build does
            /// not match.
            /// </summary>
            private static bool BuiltOnIText(Assembly assembly) {
                Assembly iText = typeof(Categoriser).Assembly;
                if(assembly == iText) {
                    return true;
                }
                foreach(AssemblyName name in assembly.GetReferencedAssemblies()) {
                    if(name.FullName == iText.FullName) {
                        return true;
                    }
                }
                return false;
            }
        }





        #region ISerializable Members

        /// <summary>
        /// Only the model is written; the CategoriserArgs are not part of the stream.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            log.Info("Serializing Categoriser");
            info.AddValue("knowledge", knowledgeManager);            
            info.AddValue("classifier", classifier);    
        }

        #endregion

        #region Deserialization

        public void OnDeserialization(Object sender) {            
            log.Info("Categoriser De-Serialization finished.");
            if(knowledgeManager!=null) {
                // The knowledge manager is restored before its analyzer is read, so later training
                // tokenizes text the same way the loaded model does.
                knowledgeManager.OnDeserialization(this);
                ca.Analyzer = knowledgeManager.Analyzer;
            }
        }
        #endregion
    }
}
