/*
 * Callback signature that receives the ToolbarButton that was clicked.
 */
namespace iMailLight.COM
{
  public delegate void ClickHandler(ToolbarButton sender);
}
