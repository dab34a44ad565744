using System;

namespace iMailLight.Commands
{
    // <summary>
    // Ausnahme die bei Fehlern in der Kommandoabarbeitung geworfen wird.
    // <summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class CommandException : ApplicationException
    {
        public CommandException()
        {
        }

        public CommandException( String message )
            : base( message )
        {
        }

        public CommandException( String message, Exception innerException )
            : base( message, innerException )
        {
        }
    }
}
