// Stand-in for Outlook's explorers (the windows showing a folder): Explorers, Explorer and
// ExplorerClass, offering their events to sinks through connection points.
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.Office.Interop.Office;

namespace Microsoft.Office.Interop.Outlook
{
	[Guid("d9aef65f-d6ea-4d81-bb9b-e6a07ada3d50")]
	public interface ExplorersEvents
	{
		void NewExplorer(Explorer Explorer);
	}

	[Guid("12ed755d-502c-4002-9246-4a962a8131eb")]
	public interface ExplorerEvents
	{
		void Activate();
		void FolderSwitch();
		void BeforeFolderSwitch(object NewFolder, ref bool Cancel);
		void ViewSwitch();
		void BeforeViewSwitch(object NewView, ref bool Cancel);
		void Deactivate();
		void SelectionChange();
		void Close();
	}

	public interface Explorer
	{
		MAPIFolder CurrentFolder { get; set; }
		Selection Selection { get; }
		CommandBars CommandBars { get; }
	}

	public class Explorers : IConnectionPointContainer
	{
		private ArrayList explorers = new ArrayList();
		private ConnectionPoint point;

		internal Explorers()
		{
			this.point = new ConnectionPoint(this, typeof(ExplorersEvents).GUID);
		}

		public int Count { get { return this.explorers.Count; } }

		public Explorer Item(int Index)
		{
			return (Explorer)this.explorers[Index - 1];
		}

		/// <summary>Opens an explorer on the folder (NewExplorer).</summary>
		public Explorer Add(object Folder, object DisplayMode)
		{
			ExplorerClass explorer = new ExplorerClass((MAPIFolder)Folder);
			this.explorers.Add(explorer);
			foreach (ExplorersEvents sink in this.point.Sinks())
				sink.NewExplorer(explorer);
			return explorer;
		}

		/// <summary>
		/// Hands back its one connection point whatever IID is asked for, where a COM container
		/// answers CONNECT_E_NOCONNECTION for an event interface it does not source.
		/// </summary>
		public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
		{
			ppCP = this.point;
		}

		public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
		{
			throw new NotImplementedException();
		}
	}

	public class ExplorerClass : Explorer, IConnectionPointContainer
	{
		private MAPIFolder currentFolder;
		private Selection selection = new Selection(new ArrayList());
		private CommandBars commandBars = new CommandBars();
		private ConnectionPoint point;

		internal ExplorerClass(MAPIFolder folder)
		{
			this.currentFolder = folder;
			this.point = new ConnectionPoint(this, typeof(ExplorerEvents).GUID);
		}

		public CommandBars CommandBars { get { return this.commandBars; } }
		public Selection Selection { get { return this.selection; } }

		/// <summary>Showing another folder: BeforeFolderSwitch, then (unless cancelled) FolderSwitch; nothing is selected there.</summary>
		public MAPIFolder CurrentFolder
		{
			get { return this.currentFolder; }
			set
			{
				bool cancel = false;
				foreach (ExplorerEvents sink in this.point.Sinks())
					sink.BeforeFolderSwitch(value, ref cancel);
				if (cancel)
					return;
				this.currentFolder = value;
				this.selection = new Selection(new ArrayList());
				foreach (ExplorerEvents sink in this.point.Sinks())
					sink.FolderSwitch();
			}
		}

		/// <summary>Selects those mails (SelectionChange).</summary>
		public void Select(IList mails)
		{
			this.selection = new Selection(mails);
			foreach (ExplorerEvents sink in this.point.Sinks())
				sink.SelectionChange();
		}

		/// <summary>Closes the window (Close).</summary>
		public void Close()
		{
			// Raises Close only: the explorer stays in Explorers, so Count does not drop, unlike
			// Outlook, where a closed explorer leaves the collection.
			foreach (ExplorerEvents sink in this.point.Sinks())
				sink.Close();
		}

		public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
		{
			ppCP = this.point;
		}

		public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>The sinks advised for one event interface.</summary>
	internal class ConnectionPoint : IConnectionPoint
	{
		private IConnectionPointContainer container;
		private Guid iid;
		private SortedList sinks = new SortedList();
		private int lastCookie;

		internal ConnectionPoint(IConnectionPointContainer container, Guid iid)
		{
			this.container = container;
			this.iid = iid;
		}

		/// <summary>A copy, so a sink may unadvise while the event is raised.</summary>
		internal ArrayList Sinks()
		{
			return new ArrayList(this.sinks.Values);
		}

		/// <summary>
		/// Keeps any sink without checking that it implements the event interface, which COM's
		/// Advise refuses with CONNECT_E_CANNOTCONNECT; here a wrong sink fails only with an
		/// InvalidCastException once an event is raised.
		/// </summary>
		public void Advise(object pUnkSink, out int pdwCookie)
		{
			pdwCookie = ++this.lastCookie;
			this.sinks[pdwCookie] = pUnkSink;
		}

		public void Unadvise(int dwCookie)
		{
			this.sinks.Remove(dwCookie);
		}

		public void GetConnectionInterface(out Guid pIID)
		{
			pIID = this.iid;
		}

		public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
		{
			ppCPC = this.container;
		}

		public void EnumConnections(out IEnumConnections ppEnum)
		{
			throw new NotImplementedException();
		}
	}
}
