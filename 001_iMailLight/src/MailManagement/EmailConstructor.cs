using System;
using log4net;
using Microsoft.Office.Interop.Outlook;
using iMailLight.ExtMAPI;
using iMailLight.COM;
using MAPI33;

namespace iMailLight.MailManagement
{
	/// <summary>
	/// <b>Klasse EmailConstructor</b><br/>
	/// Diese Klasse stellt Methoden zum manupulieren von Outlook.MailItems zur Verfuegung.
	/// </summary>
	public class EmailConstructor
	{
		private MailItem eMailItem = null;
		private string bodyText = null;
		private string htmlText = null;
		private Attachments att = null;
		private MAPIFolder defaultReceiveFolder=null;



		/// <summary>
		/// Konstruktor nimmt eine E-Mail entgegen.
		/// </summary>
		/// <param name="eMail">Zu manipulierende E-Mail.</param>
		public EmailConstructor(MailItem eMail)
		{
			if(eMail!=null)
			{
				eMailItem = eMail;
			}
		}

		/// <summary>
		/// Speichert die E-Mail.
		/// </summary>
		public void saveEmail()
		{
			if(eMailItem!=null)
			{
				eMailItem.Save();
			}
		}

		/// <summary>
		/// Das bestehende Mail wird erweitert.
		/// </summary>
		/// <param name="text">Text der an die E-Mail hinzugefuegt werden soll.</param>
		public void enrichEmail(string text)
		{
			if(eMailItem==null) 
			{
				return;
			}
			
			// The MAPI message is released in the finally block even when reading the body throws.
			MAPI33.IMessage message = iMailLight.ExtMAPI.ExtendedMAPI.GetMAPIMessage(eMailItem);
			try
			{
				string oldText = iMailLight.ExtMAPI.ExtendedMAPI.GetPotentialLargeString(message, MAPI33.Tags.PR_BODY);
				// An empty plain body falls back to the HTML body, without its markup, as the new
				// Body is plain text.
				if(oldText.Length==0)
				{
					oldText = iMailLight.Model.OutlookDocument.StripHTML(iMailLight.ExtMAPI.ExtendedMAPI.GetPotentialLargeString(message,MAPI33.Tags.PR_BODY_HTML));
				}
				// The new text goes in front of the old body, so "Note: " + "Hello" becomes "Note:
				// Hello".
				text += oldText;
				eMailItem.Body=text;
			}
			finally
			{
				if(message!=null)
				{
					message.Dispose();
				}
			}
		}

		/// <summary>
		/// Eine Antwort-E-Mail wird erstellt und es kann weiter editiert werden.
		/// </summary>
		public void createReplyMail()
		{
			if (eMailItem != null)
			{
				// The field is replaced by the reply item, so later saveEmail or enrichEmail calls
				// act on the reply, not the original mail.
				eMailItem = eMailItem.Reply();
			}
		}

		/// <summary>
		/// Eine Weiterleitungs-E-Mail wird erstellt und es kann weiter editiert werden.
		/// </summary>
		public void createForwardMail()
		{
			if(eMailItem!=null)
			{
				// forward/Weiterleiten
				eMailItem = eMailItem.Forward();
			}
		}

		/// <summary>
		/// Die E-Mail wird in Text und Anhang zerlegt.
		/// </summary>
		public void splitMail()
		{
			if(eMailItem!=null)
			{
				bodyText = eMailItem.Body;
				att = eMailItem.Attachments;
			}
		}
	}
}
