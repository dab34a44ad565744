/*
 * Callback signature that receives a FolderHook and the item added.
 */
namespace iMailLight.COM
{
  public delegate void ItemAddHandler(FolderHook folderHook, object item);
}
