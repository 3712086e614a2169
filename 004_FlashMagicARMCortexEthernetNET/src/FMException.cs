/*
 * Exception that carries an Errors code with its message; the code stays ERROR_GENERIC unless a
 * constructor sets it.
 */
using System;

namespace FlashMagicARMCortexEthernetNET
{
    public class FMException : System.Exception
    {

        public Errors Error = Errors.ERROR_GENERIC;


        public FMException()
        {

        }

        public FMException(Errors Error, string Message) : base(Message)
        {
            this.Error = Error;
        }

        public FMException(Errors Error) : base("Unknown error")
        {
            this.Error = Error;    
        }

        public override string ToString()
        {
            // Gives only the message and code, without the type name and stack trace that the base
            // ToString would include.
            return string.Format("{0} ({1})", Message, Error);
        }

    }
}
