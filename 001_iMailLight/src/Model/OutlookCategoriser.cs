using System;

using iText;
using iText.Knowledge;
using Microsoft.Office.Interop.Outlook;
using iMailLight.COM;
using MAPI33;
using log4net;

namespace iMailLight.Model
{
	/// <summary>
	/// <b>class OutlookCategoriser</b><br/>
	/// Klassifizierungsengine.<br/>
	/// Das Singleton stellt eine Klassifizierungsengine zur Verfuegung,
	/// die nach Ladung der Ordnerstruktur (mittels Load) automatisch ein Training
	/// durchfuehrt. Ausserdem wird jeder neue Fortschritt auf einem ProgressHandler 
	/// gemeldet. Durch Classify kann ein Document klassifiziert werden.
	/// </summary>
	public class OutlookCategoriser
	{
		/// <summary>
		/// Klassifizierungsengine des iText-Dokumentklassifizierers.
		/// </summary>
		private iText.Categoriser categoriser = null;
		
		/// <summary>
		/// Singleton EventHandler zur Erhöhung der Fortschrittsanzeige
		/// </summary>
		private ProgressUpdateHandler loadProcess;
		
		/// <summary>
		/// Singleton EventHandler zur Erhöhung der Fortschrittsanzeige
		/// </summary>
		private ProgressUpdateHandler trainingProcess;
		
		/// <summary>
		/// Singleton EventHandler wird gefeuert, wenn das Training beginnt
		/// </summary>
		private System.EventHandler trainingBegins;
		
		/// <summary>
		/// Singleton EventHandler wird gefeuert, wenn das Training beendet wurde
		/// </summary>
		private System.EventHandler trainingFinished;

		/// <summary>
		/// ConfigurationInstance
		/// </summary>
		private iMailLight.Configuration config = null;

		/// <summary>
		/// Singleton EventHandler zur Erhoehung der Fortschrittsanzeige.
		/// </summary>
		public event ProgressUpdateHandler LoadProcess
		{
			add
			{
				loadProcess+=value;
			}
			remove
			{
				loadProcess-=value;
			}
		}

		/// <summary>
		/// Singleton EventHandler fuer den Klassifizierungsprozess.
		/// </summary>
		public event ProgressUpdateHandler TrainingProcess
		{
			add
			{
				trainingProcess+=value;
			}
			remove
			{
				trainingProcess-=value;
			}
		}

		/// <summary>
		/// Singleton EventHandler, wenn Trainingsvorgang beginnt.
		/// </summary>
		public event EventHandler TrainingBegins
		{
			add
			{
				trainingBegins+=value;
			}
			remove
			{
				trainingBegins-=value;
			}
		}

		/// <summary>
		/// Singelton EventHandler, wenn dieser Prozess abgeschlossen ist.
		/// </summary>
		public event System.EventHandler TrainingFinished
		{
			add
			{
				trainingFinished+=value;
			}
			remove
			{
				trainingFinished-=value;
			}
		}


		/// <summary>
		/// Konstruktor erzeugt ein Singleton-Objekt, welches die Klassifizierungsengine laed.
		/// </summary>
		public OutlookCategoriser()
		{
			config = iMailLight.Configuration.GetInstance();
		}

		/// <summary>
		/// Erneutes Training fuer diese Klassifizierungsengine (threadsafe).
		/// </summary>
		/// <param name="categories">Neue Kategorien die genutzt werden sollen.</param>
		/// <param name="args">Konfig fuer iText</param>
		public void ReTrain(Categories categories, CategoriserArgs args)
		{
			lock(this)
			{
				// A fresh Categoriser is built on every retrain, so the previous model is dropped
				// only once this lock is held.
				categoriser = new Categoriser(args);
				// Add a listener to the classifier, so we can track it's progress.
				categoriser.Progress += new ProgressHandler(OnTrainingProcess); // just forward iText progress handler
				
				// Forward the progress for loading the categories
				categories.Progress += new ProgressHandler(OnLoadProcess); // just forward document loader progress handler
            
				// Fire TrainingBegins-Event.
				OnTrainingBegins();

				// Train the classifier with categories and save the trained knowledge base for later use.
				categoriser.train(categories);
				categories.Progress -= new ProgressHandler(OnLoadProcess);

				// Save takes the same lock again, which works because Monitor locks are reentrant
				// on the same thread.
				Save();
				// fire TrainingFinished-Event.
				OnTrainingFinished();
			}
		}

		/// <summary>
		/// Erneutes Training fuer die Klassifizierungsengine.
		/// </summary>
		/// <param name="categories">Neue Kategorien die genutzt werden sollen.</param>
		public void ReTrain(Categories categories)
		{
			// CategoriserArgs.DEFAULT is changed in place below; if it returns a shared instance,
			// the analyzer set here persists into later uses of DEFAULT.
			CategoriserArgs pars = CategoriserArgs.DEFAULT;

			// Taking the analyzer from existing categoriser - this is not cool but
			// it is a quick fix for different analyzers per categoriser session
			// but the same analyzer in the categoriser instance
			if (categoriser != null)
			{
				// Reusing the current analyzer keeps tokenisation the same across retrains; categoriser is
				// read without the lock here.
				pars.Analyzer = categoriser.Analyzer;
			}

			ReTrain(categories, pars);
		}

		/// <summary>
		/// Erneutes Training fuer diese Klassifizierungsengine.
		/// </summary>
		public void ReTrain()
		{
			CategoriserArgs newArgs = null;
			if (categoriser != null)
			{
				newArgs = CategoriserArgs.DEFAULT;
				newArgs.Analyzer = categoriser.Analyzer;
			}
			else
			{
				// A retrain without arguments needs an existing model because its categories come
				// from the current categoriser.
				throw new System.Exception("No Categories loaded");
			}

			ReTrain(categoriser.Categories, newArgs);
		}

		/// <summary>
		/// Klassifiziert ein Outlookdokument (threadsafe).<br/>
		/// Diese Methode muss zunaechst geladen werden)
		/// </summary>
		/// <param name="doc">Zu klassifizierender OutlookDocument.</param>
		/// <returns>OutlookCategory diese ist ausschliesslich eine Kopie eines Knowledge.Category Objektes</returns>
		public OutlookCategory Classify(OutlookDocument doc)
		{
			OutlookCategory ret;
			lock (this)
			{
				if (doc == null || categoriser == null)
				{
					throw new System.Exception("Error while trying to classify document");
				}
				// The cast assumes every category in the model is an OutlookCategory; any other
				// Category type throws InvalidCastException.
				ret = (OutlookCategory)categoriser.classify(doc);
			}
			return ret;
		}

		
		/// <summary>
		/// Laedt den zuletzt gespeicherten Status der Klassifizierungsengine.
		/// </summary>
		public void Load()
		{
			try
			{
				lock(this)
				{
					categoriser = config.LoadCategoriser();
				}
			}
			catch (System.Exception)
			{
				// Any load failure is rethrown as ITextException without the original exception,
				// and categoriser keeps its previous value.
				throw new iText.ITextException("Could not load model");
			}

		}

		/// <summary>
		/// Speichert den gegenwaertigen Status der Klassifizierungsengine.
		/// </summary>
		public void Save()
		{
			lock(this)
			{
				if (categoriser != null)
				{
					config.SaveCategoriser(categoriser);
				}
			}
		}

		/// <summary>
		/// Getter/Setter(->ReTrain) fuer die Klasse Category.
		/// </summary>
		/// <value>Knowledge.Categories</value>
		public Categories Categories
		{
			get 
			{
				Categories ret;
				lock(this)
				{
					if (categoriser == null)
					{
						throw new System.Exception("Classifier is untrained");
					}
					ret = categoriser.Categories;
				}
				return ret;
			}
			set
			{
				// Assigning categories starts a full synchronous retrain, including the save and
				// all progress events.
				ReTrain(value);
			}
		}

		/// <summary>
		/// Getter/Setter fuer die Stoppwoerter des Analyzers des trainierten Modells; ein
		/// folgendes ReTrain uebernimmt diesen Analyzer und damit die neue Liste.
		/// </summary>
		public System.Collections.Hashtable StopWords
		{
			get { return ((iText.Text.DefaultAnalyzer)categoriser.Analyzer).StopWords; }
			set { ((iText.Text.DefaultAnalyzer)categoriser.Analyzer).StopWords = value; }
		}

		/// <summary>
		/// Meldet eine Veraenderung am ProgressUpdateHandler
		/// </summary>
		/// <param name="value">Prozent des Fortschrittes</param>
		protected virtual void OnLoadProcess(double value)
		{
			if (loadProcess != null)
			{
				loadProcess(new iMailLight.Model.ProgressEventArgs(value));
			}
		}

		/// <summary>
		/// Meldet eine Veraenderung am ProgressUpdateHandler
		/// </summary>
		/// <param name="value">Prozent des Fortschrittes</param>
		protected virtual void OnTrainingProcess(double value)
		{
			if (trainingProcess!=null)
			{
				trainingProcess(new iMailLight.Model.ProgressEventArgs(value));
			}
		}

		/// <summary>
		/// Meldet die Ausloesung des TrainingsEvent
		/// </summary>
		protected virtual void OnTrainingBegins()
		{
			if (trainingBegins != null)
			{
				trainingBegins(this, System.EventArgs.Empty);
			}
		}

		/// <summary>
		/// Meldet die Empfangsbestaetigung des TrainingsEvent.
		/// </summary>
		protected virtual void OnTrainingFinished()
		{
			if (trainingFinished != null)
			{
				trainingFinished(this, System.EventArgs.Empty);
			}
		}
	}
}
