using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using iText;
using iText.Knowledge;

using iMailLight.Model;

namespace iMailLight.Forms
{
	/// <summary>
	/// <b>Progresstrackform</b><br/>
	/// Wird benutzt um Ladevorgang und Training zu tracken.<br/>
	/// Mit dem Konstruktor wird das Form unsichtbar initialisiert. Es aktiviert sich wann eine Kategorie geladen oder
	/// wenn ReTrain aufgerufen wird und sich den ClassificationEvent anmeldet.<br/>
	/// Durch die <code>public static void ShowProgress()</code> Mehode wird ein nichtmodales Formular erstellt und
	/// angezeigt. Das Formular tracked auch den Ladevorgang und schließt sich, sobald das Training abgeschlossen wird.
	/// So lässt sich ermöglichen, dass ein Holding Form mit modalem Dialog waehrend der Ladeoperation o.ä. unbenutzbar
	/// gemacht werden kann, wobei dieses Formular noch bedienbar ist, da es nicht- modal erstellt wurde.
	/// </summary>
	[ System.Runtime.InteropServices.ComVisible(false) ]
	public class TrainingForm : System.Windows.Forms.Form {
		/// <summary>
		/// The training bar has no Maximum set, so Value assignments from onTrainingProcess must
		/// stay within the ProgressBar default range of 0 to 100.
		/// </summary>
		private System.Windows.Forms.ProgressBar iTextProgressBar;
		private System.Windows.Forms.ProgressBar emailProgressBar;
		private System.Windows.Forms.Label trainingLabel;
		private System.Windows.Forms.Label emailLoadLabel;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// OutlookCategoriser dessen Fortschritt angezeigt wird.
		/// </summary>
		private iMailLight.Model.OutlookCategoriser categoriser;
		
		/// <summary>
		/// Konstruktor; initialisiert die Komponenten; meldet sich an das ProgressEvent des OutlookCategorizers.
		/// </summary>
		/// <param name="categoriser">OutlookCategorizer Instanz der gerade trainiert.</param>
		public TrainingForm(iMailLight.Model.OutlookCategoriser categoriser) {
			System.Resources.ResourceManager rm;
			
			InitializeComponent();

			rm = new System.Resources.ResourceManager("iMailLight.Resources.Global",this.GetType().Assembly);
			this.Text = rm.GetString("trainingForm.Title");
			emailLoadLabel.Text = rm.GetString("trainingForm.emailLoadLabel");
			trainingLabel.Text = rm.GetString("trainingForm.trainingLabel");
			
			this.categoriser = categoriser;
			// The progress and finish events are subscribed here and removed again when the
			// training has finished and the form closes.
			categoriser.LoadProcess += new ProgressUpdateHandler(onLoadProcess);
			categoriser.TrainingProcess += new ProgressUpdateHandler(onTrainingProcess);
			categoriser.TrainingFinished += new System.EventHandler(onTrainingFinished);
		}

		/// <summary>
		/// Dispose
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// </summary>
		private void InitializeComponent() {
			this.iTextProgressBar = new System.Windows.Forms.ProgressBar();
			this.emailProgressBar = new System.Windows.Forms.ProgressBar();
			this.trainingLabel = new System.Windows.Forms.Label();
			this.emailLoadLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			//
			// iTextProgressBar
			//
			this.iTextProgressBar.Location = new System.Drawing.Point(8, 80);
			this.iTextProgressBar.Name = "iTextProgressBar";
			this.iTextProgressBar.Size = new System.Drawing.Size(328, 23);
			this.iTextProgressBar.TabIndex = 6;
			//
			// emailProgressBar
			//
			this.emailProgressBar.Location = new System.Drawing.Point(8, 24);
			this.emailProgressBar.Name = "emailProgressBar";
			this.emailProgressBar.Size = new System.Drawing.Size(328, 23);
			this.emailProgressBar.TabIndex = 5;
			//
			// trainingLabel
			//
			this.trainingLabel.Location = new System.Drawing.Point(8, 64);
			this.trainingLabel.Name = "trainingLabel";
			this.trainingLabel.Size = new System.Drawing.Size(200, 23);
			this.trainingLabel.TabIndex = 8;
			this.trainingLabel.Text = "Trainiere iText Engine...";
			//
			// emailLoadLabel
			//
			this.emailLoadLabel.Location = new System.Drawing.Point(8, 8);
			this.emailLoadLabel.Name = "emailLoadLabel";
			this.emailLoadLabel.Size = new System.Drawing.Size(208, 23);
			this.emailLoadLabel.TabIndex = 7;
			this.emailLoadLabel.Text = "Lese E-Mails ein...";
			//
			// TrainingForm
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(346, 119);
			this.ControlBox = false;
			this.Controls.Add(this.iTextProgressBar);
			this.Controls.Add(this.emailProgressBar);
			this.Controls.Add(this.trainingLabel);
			this.Controls.Add(this.emailLoadLabel);
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TrainingForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "iMailLight Training";
			this.Activated += new System.EventHandler(this.TrainingForm_Activated);
			this.ResumeLayout(false);
		}
		#endregion
		
		/// <summary>
		/// Statische Methode auf die eine Anwendung zugreifen kann um den Lade- und Trainingsvorgang tracken zu koennen.
		/// </summary>
		public static void ShowProgress(OutlookCategoriser categoriser) {
			TrainingForm f = new TrainingForm(categoriser);
			// CenterScreen overrides the CenterParent set in InitializeComponent, because Show
			// without an owner has no parent to center on.
			f.StartPosition = FormStartPosition.CenterScreen;
			f.Show();
		}

		/// <summary>
		/// ueberwacht den status eines lokalen OutlookCategorizer Objektes.
		/// </summary>
		/// <param name="sender">Das aufrufende Objekt</param>
		/// <param name="e">Eventargumente</param>
		private void TrainingForm_Activated(object sender, System.EventArgs e) {
			// Unsubscribing first makes this run only on the first activation.
			this.Activated -= new System.EventHandler(this.TrainingForm_Activated);
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
		}

		/// <summary>
		/// behandelt die Aktionen nach dem Trainingsvorgang
		/// </summary>
		/// <param name="sender">Das aufrufende Objekt</param>
		/// <param name="e">Eventargumente</param>
		private void onTrainingFinished(object sender, System.EventArgs e) {
			categoriser.LoadProcess -= new ProgressUpdateHandler(onLoadProcess);
			categoriser.TrainingProcess -= new ProgressUpdateHandler(onTrainingProcess);
			categoriser.TrainingFinished -= new System.EventHandler(onTrainingFinished);
			this.Close();
		}
		
		/// <summary>
		/// handelt den Update des Ladebalkens
		/// </summary>
		/// <param name="e">Eventargumente</param>
		private void onLoadProcess(iMailLight.Model.ProgressEventArgs e) {
			// Pumping messages here lets the form repaint while training runs on the same thread;
			// it also lets other queued UI input run in the middle of training.
			Application.DoEvents();
			// The cast truncates toward zero, so 99.9 shows as 99; a value outside 0 to 100 makes
			// the ProgressBar throw.
			emailProgressBar.Value = (int) e.Percent;
		}

		/// <summary>
		/// handelt den Update des Trainingsbalkens
		/// </summary>
		/// <param name="e">Eventargumente</param>
		private void onTrainingProcess(iMailLight.Model.ProgressEventArgs e) {
			Application.DoEvents();
			// Same range rule as the load bar: e.Percent must map into 0 to 100 after truncation,
			// so 37.8 shows as 37.
			iTextProgressBar.Value = (int) e.Percent;
		}
	}
}
