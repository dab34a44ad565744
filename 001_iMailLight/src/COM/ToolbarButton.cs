/*
 * Wraps an Office command bar button and gives typed access to its style, state and icon through
 * the base class's innerControl. CommandBarClick passes an Office click on to the Click event,
 * calling each subscriber in turn with this button as sender. SetFaceImage sets a custom icon by
 * way of the system clipboard.
 */
using System.Drawing;
using System.Windows.Forms;
using Office = Microsoft.Office.Interop.Office;

namespace iMailLight.COM
{
    /// <summary>
    /// Summary description for ToolbarButton.
    /// </summary>
    public partial class ToolbarButton : ToolbarControl
    {
        private bool _isDisposed;

        public event ClickHandler Click;

        #region Properties

		public Office.MsoButtonStyle Style
		{
			get
			{
				return( ( (Office.CommandBarButton)innerControl ).Style );
			}
			set
			{
				( (Office.CommandBarButton)innerControl ).Style = value;
			}
		}
		public Office.MsoButtonState State
		{
			get
			{
				return( ( (Office.CommandBarButton)innerControl ).State );
			}
			set
			{
				( (Office.CommandBarButton)innerControl ).State = value;
			}
		}
		public int FaceID
		{
			get
			{
				return( ( (Office.CommandBarButton)innerControl ).FaceId );
			}
			set
			{
				( (Office.CommandBarButton)innerControl ).FaceId = value;
			}
		}

		public void SetFaceImage( Bitmap face )
		{
			// The bitmap replaces whatever the clipboard held, since PasteFace reads the icon from
			// there.
			Clipboard.SetDataObject( face );
			( (Office.CommandBarButton)innerControl ).PasteFace();				
		}
		#endregion Properties

		protected void CommandBarClick( Office.CommandBarButton Ctrl, ref bool CancelDefault )
		{
            if (Click != null)
            {
                // Each handler is called separately with this wrapper as sender; CancelDefault is
                // left unchanged.
                foreach (ClickHandler h in Click.GetInvocationList())
                {
                    h( this );
                }
            }
		}
	}
}
