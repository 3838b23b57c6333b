/*
 * Exception that writes its message to SWLogger as soon as it is constructed. Its Message also
 * appends the messages of its inner exceptions.
 */
using System;

namespace SW_API
{
    public class SWAPIException : Exception
    {
        public SWAPIException(string message, Exception inner) : base(message, inner)
        {
            SWLogger.Error(message);
        }
        public SWAPIException(string message) : base(message)
        {
            SWLogger.Error(message);
        }

        public override string Message
        {
            get
            {
                string result = base.Message + Environment.NewLine;
                Exception e = InnerException;
                // Stops at the first nested SWAPIException, whose own Message already carries its
                // chain and ends in a newline. For example, "A" wrapping IOException "B", which
                // wraps "C", gives "A\nB\nC\n".
                while (e != null)
                {
                    result += e.Message + (e is SWAPIException ? "" : Environment.NewLine);
                    e = e is SWAPIException ? null : e.InnerException;
                }
                return result;
            }
        }
    }
}
