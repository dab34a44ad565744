/*
 * Callback signature that receives a ProgressEventArgs describing progress.
 */
namespace iMailLight.Model
{
  public delegate void ProgressUpdateHandler(ProgressEventArgs e);
}
