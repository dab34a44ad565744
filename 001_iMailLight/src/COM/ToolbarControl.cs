/*
 * Abstract base for toolbar controls, pairing an Office CommandBarControl with a tag and a free
 * Data slot. Caption, ToolTip, Visible, Enabled and BeginGroup each read or write straight through
 * to innerControl, which this class does not assign itself. The constructor only checks its
 * arguments and stores the tag, so innerControl must be set by a subclass before any property is
 * used. Subclasses decide how Dispose releases the control; ToolbarPopUp, for example, releases
 * the COM reference.
 */
using System;
using Office = Microsoft.Office.Interop.Office;

namespace iMailLight.COM
{
    /// <summary>
    /// Summary description for ToolbarControl.
    /// </summary>
    public abstract class ToolbarControl : IDisposable
    {
        /// <summary>
        /// Every property accessor dereferences this field.
        /// </summary>
        protected Office.CommandBarControl innerControl = null;
        private string _tag = null;
        /// <summary>
        /// Opaque caller data; the recategorise buttons carry their OutlookCategory here.
        /// </summary>
        private object _data = null;

        public ToolbarControl( Office.CommandBarControls parent, string Tag )
        {
            // A null parent or tag raises ArgumentNullException; the parent is only checked here,
            // not stored.
            if (parent == null || Tag == null)
            {
                throw new ArgumentNullException();
            }
            _tag = Tag;
        }

        #region Properties

        public string Tag 
        {
            get 
            {
                return( _tag );
            }
        }
        public object Data
        {
            get
            {
                return (_data);
            }
            set
            {
                _data = value;
            }
        }
        public string Caption
        {
            get
            {
                return(innerControl.Caption);
            }
            set
            {
                innerControl.Caption = value;
            }
        }
        public string ToolTip
        {
            get
            {
                return(innerControl.TooltipText);
            }
            set
            {
                innerControl.TooltipText = value;
            }
        }
        public bool Visible
        {
            get
            {
                return( innerControl.Visible);
            }
            set
            {
                innerControl.Visible = value;
            }
        }
        public bool Enabled
        {
            get
            {
                return( innerControl.Enabled);
            }
            set
            {
                innerControl.Enabled = value;
            }
        }
        public bool BeginGroup
        {
            get
            {
                return(innerControl.BeginGroup);
            }
            set
            {
                innerControl.BeginGroup = value;
            }
        }
        #endregion Properties
        
        public abstract void Dispose();
    }
}
