/*
 * Connects a folder hook to two Outlook events: items added to the watched folder, and folders
 * removed among its siblings (its parent's Folders collection). Dispose detaches both handlers.
 */
using Outlook = Microsoft.Office.Interop.Outlook;

namespace iMailLight.COM
{
    public partial class FolderHook
    {
        /// <summary>
        /// Watches the folder for new items and its parent's folders for removals.
        /// </summary>
        public FolderHook( Outlook.MAPIFolder folder )
        {
            _folder = folder;
            // Both collections are held in fields so that Dispose detaches from these same
            // objects.
            _folderItems = folder.Items;
            _folderItems.ItemAdd += new Outlook.ItemsEvents_ItemAddEventHandler( FolderHook_ItemAdd );
            _parentFolders = ( (Outlook.MAPIFolder)folder.Parent ).Folders;
            _parentFolders.FolderRemove += new Outlook.FoldersEvents_FolderRemoveEventHandler( FolderHook_FolderRemove );
        }

        public void Dispose()
        {
            // A new delegate over the same method removes the one added in the constructor,
            // because delegates compare by target and method.
            _folderItems.ItemAdd -= new Outlook.ItemsEvents_ItemAddEventHandler( FolderHook_ItemAdd );
            _parentFolders.FolderRemove -= new Outlook.FoldersEvents_FolderRemoveEventHandler( FolderHook_FolderRemove );
        }
    }
}
