using System;

namespace iMailLight.Model
{
	/// <summary>
	/// <b>Klasse ProgressEventArgs</b>
	/// Die Klasse stellt EventArgs fuer einen Progresshandler zur Verfuegung.
	/// </summary>
	public class ProgressEventArgs : System.EventArgs
	{
		/// <summary>
		/// aktueller Prozentsatz.
		/// </summary>
		private double percent;
		
		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="percent">Prozentsatz des Vorgangs</param>
		public ProgressEventArgs(double percent)
		{
			// No range check is made here; receivers that cast Percent to a ProgressBar value need
			// it in 0 to 100.
			this.percent=percent;
		}

		/// <summary>
		/// Gibt die Prozente zurueck (Getter).
		/// </summary>
		public double Percent
		{
			get { return percent; }
			set { percent = value; }
		}

	}
}
