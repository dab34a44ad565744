// Stand-in for Office's command bars (an explorer's toolbars with their buttons and pop-ups).
// Plain: holds the controls' state; executing a button raises its Click.
using System;
using System.Collections;

namespace Microsoft.Office.Interop.Office
{
	public enum MsoBarPosition { msoBarLeft, msoBarTop, msoBarRight, msoBarBottom, msoBarFloating }
	public enum MsoButtonStyle { msoButtonIconAndCaption }
	public enum MsoButtonState { msoButtonUp, msoButtonMixed }
	public enum MsoControlType { msoControlButton, msoControlPopup }
	public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

	public class CommandBars : IEnumerable
	{
		private ArrayList bars = new ArrayList();

		/// <summary>The bar with that name; throws when there is none.</summary>
		public CommandBar this[object Index]
		{
			get
			{
				// Index is taken as a name only; an integer index, which Office's CommandBars also
				// accepts, throws an InvalidCastException here.
				foreach (CommandBar bar in this.bars)
					if (bar.Name == (string)Index)
						return bar;
				throw new ArgumentException("No command bar " + Index);
			}
		}

		public CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
		{
			CommandBar bar = new CommandBar(this, (string)Name);
			bar.Position = (MsoBarPosition)Position;
			this.bars.Add(bar);
			return bar;
		}

		internal void Remove(CommandBar bar)
		{
			this.bars.Remove(bar);
		}

		public IEnumerator GetEnumerator()
		{
			return this.bars.GetEnumerator();
		}
	}

	public class CommandBar
	{
		private CommandBars parent;
		private string name;
		private CommandBarControls controls = new CommandBarControls();
		public MsoBarPosition Position;
		public int RowIndex;
		public int Left;
		public bool Visible;
		public bool Enabled = true;

		internal CommandBar(CommandBars parent, string name)
		{
			this.parent = parent;
			this.name = name;
		}

		public string Name { get { return this.name; } }
		public CommandBarControls Controls { get { return this.controls; } }

		public void Delete()
		{
			this.parent.Remove(this);
		}
	}

	public class CommandBarControls : IEnumerable
	{
		private ArrayList controls = new ArrayList();

		public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
		{
			// Before is ignored and the control always goes last, where Office inserts it ahead of
			// the control at position Before.
			CommandBarControl control = (MsoControlType)Type == MsoControlType.msoControlPopup ? (CommandBarControl)new CommandBarPopup(this) : new CommandBarButton(this);
			this.controls.Add(control);
			return control;
		}

		internal void Remove(CommandBarControl control)
		{
			this.controls.Remove(control);
		}

		public IEnumerator GetEnumerator()
		{
			return this.controls.GetEnumerator();
		}
	}

	public class CommandBarControl
	{
		private CommandBarControls parent;
		public string Caption;
		public string TooltipText;
		public string Tag;
		/// <summary>
		/// A new control starts hidden here, whereas Office shows a control as soon as it is added.
		/// </summary>
		public bool Visible;
		public bool Enabled = true;
		public bool BeginGroup;

		internal CommandBarControl(CommandBarControls parent)
		{
			this.parent = parent;
		}

		/// <summary>Runs the control as a click does.</summary>
		public virtual void Execute()
		{
		}

		public void Delete(object Temporary = null)
		{
			this.parent.Remove(this);
		}
	}

	public class CommandBarButton : CommandBarControl
	{
		public MsoButtonStyle Style;
		public MsoButtonState State;
		public int FaceId;
		public event _CommandBarButtonEvents_ClickEventHandler Click;

		internal CommandBarButton(CommandBarControls parent) : base(parent)
		{
		}

		/// <summary>The face comes from the clipboard; the stand-in shows no faces.</summary>
		public void PasteFace()
		{
		}

		public override void Execute()
		{
			bool cancel = false;
			if (Click != null)
				Click(this, ref cancel);
		}
	}

	public class CommandBarPopup : CommandBarControl
	{
		private CommandBarControls controls = new CommandBarControls();

		internal CommandBarPopup(CommandBarControls parent) : base(parent)
		{
		}

		public CommandBarControls Controls { get { return this.controls; } }
	}
}
