using System;
using Outlook = Microsoft.Office.Interop.Outlook;
using iMailLight.Commands;
using iMailLight.Forms;
using iMailLight.MailManagement;
using iMailLight.Model;
using iMailLight.Util;

namespace iMailLight.COM
{
    public partial class AddInManager
    {
        public AddInManager( Connect addIn )
        {
            _addIn = addIn;
            _configuration = Configuration.GetInstance();
            commandManager = new CommandManager();
            _explorerManager = new ExplorerManager( this );
            LoadIMailLight();
        }

        /// <summary>
        /// Sorts a new mail into the target folder of its category; a mail whose search key is
        /// already listed is left where it is. Where the category has a reply template, a reply
        /// draft with the template's text in front is saved.
        /// </summary>
        private void folderHook_ItemAdd( FolderHook folderHook, object item )
        {
            try
            {
                Outlook.MailItem mail = item as Outlook.MailItem;
                if ( !_configuration.IsEnabled || mail == null )
                {
                    return;
                }
                OutlookDocument doc = new OutlookDocument( mail );
                if ( _classifiedDocuments.Contains( doc.SearchKey ) )
                {
                    return;
                }
                OutlookCategory category = Categoriser.Classify( doc );
                Outlook.MAPIFolder target = OutlookInterface.GetInstance().NameSpace.GetFolderFromID( category.TargetFolderEntryID, Type.Missing );
                commandManager.Invoke( new MoveMailCommand( mail, target ) );
                category.Statistic.CorrectDocs++;
                _classifiedDocuments.Add( doc.SearchKey );

                // Templates are kept per category name (see CategoryChooser).
                SuggestedResponder responder = new SuggestedResponder();
                string templateName = responder.getTemplateNameForFolder( category.Name );
                if ( templateName != "" )
                {
                    EmailConstructor ec = new EmailConstructor( mail );
                    ec.createReplyMail();
                    ec.enrichEmail( responder.getTemplateTextForTemplateName( templateName ) );
                    ec.saveEmail();
                }
            }
            catch ( Exception e )
            {
                ErrorForm.Publish( e );
            }
        }
    }
}
