using System;
using Office = Microsoft.Office.Interop.Office;

namespace iMailLight.COM
{
    public partial class ToolbarButton
    {
        public ToolbarButton( Office.CommandBarControls parent, string tag ) : base( parent, tag )
        {
            innerControl = parent.Add( Office.MsoControlType.msoControlButton, Type.Missing, Type.Missing, Type.Missing, true );
            innerControl.Tag = tag;
            ( (Office.CommandBarButton)innerControl ).Click += new Office._CommandBarButtonEvents_ClickEventHandler( CommandBarClick );
        }

        /// <summary>
        /// Unhooks the click handler once, removes the button from its bar or pop-up (so the
        /// re-file menu can be rebuilt) and releases the COM control.
        /// </summary>
        public override void Dispose()
        {
            if ( !_isDisposed )
            {
                ( (Office.CommandBarButton)innerControl ).Click -= new Office._CommandBarButtonEvents_ClickEventHandler( CommandBarClick );
                innerControl.Delete( Type.Missing );
                OutlookInterface.DisposeObject( innerControl );
                _isDisposed = true;
            }
        }
    }
}
