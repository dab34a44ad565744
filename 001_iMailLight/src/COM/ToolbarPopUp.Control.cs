/*
 * Wraps an Office pop-up menu control. The constructor adds a temporary pop-up to the given
 * controls and tags it, and Controls returns the pop-up's own child collection so buttons can be
 * added under it.
 */
using System;
using Office = Microsoft.Office.Interop.Office;

namespace iMailLight.COM
{
    public partial class ToolbarPopUp
    {
        public ToolbarPopUp( Office.CommandBarControls parent, string tag ) : base( parent, tag )
        {
            innerControl = parent.Add( Office.MsoControlType.msoControlPopup, Type.Missing, Type.Missing, Type.Missing, true );
            innerControl.Tag = tag;
        }

        public Office.CommandBarControls Controls
        {
            get
            {
                return ( (Office.CommandBarPopup)innerControl ).Controls;
            }
        }
    }
}
