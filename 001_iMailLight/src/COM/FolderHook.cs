using System;
using System.Runtime.InteropServices;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace iMailLight.COM
{
    /// <summary>
    /// Summary description for FolderHook.
    /// </summary>
    [ComVisible( false )]
    public partial class FolderHook : IDisposable
    {
        private Outlook.MAPIFolder _folder;
        private Outlook.Items _folderItems;
        private Outlook.Folders _parentFolders;
        public event ItemAddHandler ItemAdd;
        public event FolderRemoveHandler FolderRemove;

        private void FolderHook_ItemAdd(object Item)
        {
            if( ItemAdd != null )
            {
                ItemAdd( this, Item );
            }
        }

        private void FolderHook_FolderRemove()
        {
            // Folders collections are 1-based. Finding the watched EntryID still among the
            // siblings means some other folder was removed, so no event is raised. Each sibling
            // fetched is released once again.
            for (int i=1; i <= this._parentFolders.Count; i++)
            {
                Outlook.MAPIFolder sibling = _parentFolders.Item(i);
                string entryID = sibling.EntryID;
                if (Marshal.IsComObject(sibling))
                {
                    Marshal.ReleaseComObject(sibling);
                }
                if (entryID == _folder.EntryID)
                {
                    return;
                }
            }
            if ( FolderRemove != null )
            {
                FolderRemove( this );
            }
        }
    }
}
