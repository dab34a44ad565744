using System;

namespace iMailLight.Model
{
	/// <summary>
	/// <b>Klasse Statistic</b>
	/// Statistik zu einer OutlookCategory.
	/// </summary>
	[Serializable]
	public class Statistic
	{
		/// <summary>
		/// Anzahl Dokumente mit denen trainiert wurde (1).<br/>
		/// wird fuer die Errechnung der Gesamt-Precision gebraucht.
		/// </summary>
		private int trainedDocs;

		/// <summary>
		/// Anzahl Dokumente die von der RuleGUI als "richtig" eingeordnet wurden.
		/// </summary>
		private int correctDocs;

		/// <summary>
		/// Anzahl Dokumente die von der RuleGUI als "falsch" eingeordnet wurden.
		/// </summary>
		private int wrongDocs;

		/// <summary>
		/// Konstruktor fuer die Statistic Klasse.
		/// </summary>
		public Statistic()
		{
			Reset();
		}


		/// <summary>
		/// Setzt alle Statisikinformationen zurueck.
		/// </summary>
		public void Reset()
		{
			// TrainedDocs is not reset, because OutlookCategory.Statistic recalculates it from the
			// document count on each read.
			this.CorrectDocs = 0;
			this.WrongDocs = 0;
		}
		
		/// <summary>
		/// Getter/Setter fuer die Anzahl der trainierten Dokumente.
		/// </summary>
		public int TrainedDocs
		{
			get { return this.trainedDocs; }
			set { this.trainedDocs = value; }
		}

		/// <summary>
		/// Getter/Setter fuer die Anzahl der als richtig bestaetigten Dokumente fuer diese
		/// Kategorie.
		/// </summary>
		public int CorrectDocs
		{
			get { return this.correctDocs; }
			set 
			{
				this.correctDocs = value; 
				// Negative assignments clamp to 0, so decrementing past zero leaves 0.
				if(this.correctDocs < 0)		// Minimum Value 0
				{
					this.correctDocs = 0;
				}
			}
		}

		/// <summary>
		/// Getter/Setter fuer die Anzahl der als falsch markierten Dokumente fuer diese
		/// Kategorie.
		/// </summary>
		public int WrongDocs
		{
			get { return this.wrongDocs; }
			set 
			{ 
				this.wrongDocs = value;
				if(this.wrongDocs < 0)			// Minimum Value 0
				{
					this.wrongDocs = 0;
				}
			}
		}
		
		/// <summary>
		/// Gibt die Qualitaet der Kategorie an.
		/// </summary>
		public double Precision
		{
			get
			{
				// Precision uses only user-rated documents: 3 correct and 1 wrong gives 0.75; with
				// none rated it is 0, not NaN.
				int tmp = CorrectDocs + WrongDocs;
				if( tmp > 0)
				{
					return (double) CorrectDocs / tmp;
				}
				return 0;
			}
		}
	}
}
