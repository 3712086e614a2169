/*
 * Defines an exception type that passes only its message to the base Exception.
 */
using System;


namespace Program
{
    public class ProgrammersFaultException
        : Exception
    {
        public ProgrammersFaultException(string message)
            : base(message)
        { }
    }
}
