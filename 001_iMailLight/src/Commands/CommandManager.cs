using System;
using System.Collections;
using System.Runtime.InteropServices;
namespace iMailLight.Commands
{
    /// <summary>
    /// Verwaltet die Ausführung von Kommandos und deren Undo.
    /// </summary>
    [ComVisible( false )]
    public class CommandManager : IDisposable
    {
        /// <summary>
        /// A queue, so UndoLast reverts the oldest command still held, not the newest.
        /// </summary>
        private Queue _mUndoQueue = new Queue();

        /// <summary>
        /// Konstruktor
        /// </summary>
        public CommandManager()
        {}

        /// <summary>
        /// Ausführen des Kommandos
        /// </summary>
        /// <param name="command">Kommando</param>
        public void Invoke( ICommand command )
        {
            // A null command is ignored silently.
            if ( command != null )
            {
                //Kommando in die Liste der ausgeführten Kommandos aufnehmen.
                _mUndoQueue.Enqueue( command );
                //Kommando ausführen
                command.Execute();
            }
        }

		public void UndoLast()
		{
			if ( _mUndoQueue.Count > 0 )
			{
				// Undone commands are disposed and cannot be run again.
				ICommand command = (ICommand)_mUndoQueue.Dequeue();
				command.Undo();
				command.Dispose();
			}
		}

        public int Count
        {
           get
           {
              return( _mUndoQueue.Count);
           }
        }

        /// <summary>
        /// Garbage collectet alle noch ausstehenden Kommandos
        /// </summary>
        public void Dispose()
        {
           // Queued commands are disposed but stay in the queue.
           foreach ( ICommand command in _mUndoQueue )
           {
               command.Dispose();
           }
        }
    }
}
