/*
 * Callback signature that receives the FolderHook involved in a removal.
 */
namespace iMailLight.COM
{
  public delegate void FolderRemoveHandler(FolderHook folderHook);
}
