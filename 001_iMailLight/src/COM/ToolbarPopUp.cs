/*
 * A popup toolbar control whose Dispose releases the underlying COM object.
 */
using Office = Microsoft.Office.Interop.Office;

namespace iMailLight.COM
{
    public partial class ToolbarPopUp : ToolbarControl
    {
        public override void Dispose()
        {
            OutlookInterface.DisposeObject( innerControl );
        }
    }
}
