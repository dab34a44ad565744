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
        /// A stack, so UndoLast reverts the newest command still held.
        /// </summary>
        private Stack _mUndoStack = new Stack();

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
                _mUndoStack.Push( command );
                //Kommando ausführen
                command.Execute();
            }
        }

		public void UndoLast()
		{
			if ( _mUndoStack.Count > 0 )
			{
				// Undone commands are disposed and cannot be run again.
				ICommand command = (ICommand)_mUndoStack.Pop();
				command.Undo();
				command.Dispose();
			}
		}

        public int Count
        {
           get
           {
              return( _mUndoStack.Count);
           }
        }

        /// <summary>
        /// Garbage collectet alle noch ausstehenden Kommandos
        /// </summary>
        public void Dispose()
        {
           // Held commands are disposed but stay on the stack.
           foreach ( ICommand command in _mUndoStack )
           {
               command.Dispose();
           }
        }
    }
}
