/*
 * Exception carrying the message shown when a dial-table change is refused.
 */
using System;

namespace Meldaria
{
    public class DialReferenceException : Exception
    {
        public DialReferenceException(string msg) : base(msg) { }
    }
}
