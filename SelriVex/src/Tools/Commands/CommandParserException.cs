using System;

namespace SelriVex.Tools.Commands
{
    /// <summary>
    /// An Exception that is thrown and catched when the CommandParser can't parse user input or execute
    /// ITerminalCommands
    /// </summary>
    public class CommandParserException : PrinozaException
    {
        /// <summary>
        /// Carries only a message and adds nothing to the base exception.
        /// </summary>
        public CommandParserException(string message) : base(message)
        {

        }
    }
}
