/*
 * Performs one undoable move of a mail item between two Outlook folders. The constructor records
 * the source folder from the mail's Parent. Execute throws CommandException if either folder is
 * missing and moves only when the folders' EntryIDs differ. It keeps the item that Move returns,
 * so that Undo moves that same item back under the same EntryID check. Dispose releases the mail
 * and both folder COM objects.
 */
using System;
using System.Runtime.InteropServices;
using System.Resources;
using Outlook = Microsoft.Office.Interop.Outlook;
using iMailLight.COM;
using iMailLight.Forms;

namespace iMailLight.Commands
{
   /// <summary>
   /// Verschiebt eine Mail in einen Ordner.
   /// </summary>
   [ComVisible( false )]
   public class MoveMailCommand : ICommand, IDisposable
   {
        private Outlook.MailItem _mailItem=null;

        private Outlook.MAPIFolder _oldFolder=null;
        private Outlook.MAPIFolder _newFolder=null;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="mailItem">MailItem das verschoben werden soll.</param>
        /// <param name="newFolder">Zielordner</param>
        public MoveMailCommand (Outlook.MailItem mailItem, Outlook.MAPIFolder newFolder)
        {
            _mailItem = mailItem;
            _newFolder = newFolder;
            // If Parent is not a MAPIFolder this is null, and Execute then throws.
            _oldFolder = mailItem.Parent as Outlook.MAPIFolder;

        }

        /// <summary>
        /// Verschieben wird ausgeführt.
        /// </summary>
        public void Execute()
        {
            if ( (_newFolder != null) && ( _oldFolder != null ))
            {
                if ( _newFolder.EntryID != this._oldFolder.EntryID )
                {
                    // Move returns the item as it now sits in the target folder; keeping it gives
                    // Undo the item to move back.
                    _mailItem = _mailItem.Move(_newFolder) as Outlook.MailItem;
                }
            }
            else
            {
                throw new CommandException("Konnte E-Mail nicht verschieben. Der zugewiesene Ordner existiert nicht.");
            }
        }

        /// <summary>
        /// Macht die Verschiebeaktion wieder rückgängig
        /// </summary>
        public void Undo()
        {
            // Uses the same EntryID check as Execute, so a same-folder command neither moves in
            // Execute nor in Undo.
            if (_newFolder.EntryID != this._oldFolder.EntryID)
            {
                _mailItem.Move(_oldFolder);
            }
        }

        /// <summary>
        /// Gibt Rscourcen frei.
        /// </summary>
        public void Dispose()
        {
           OutlookInterface.DisposeObject(_mailItem);
           OutlookInterface.DisposeObject(_oldFolder);
           OutlookInterface.DisposeObject(_newFolder);
        }
    }
}
