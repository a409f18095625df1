/*
 * Empty ApplicationException subclass with no message, fields or behaviour of its own.
 */
namespace VCA
{
    using System;
    using System.Runtime.CompilerServices;

    internal class FtdiDriverError : ApplicationException
    {
        public FtdiDriverError()
        {
        }
    }
}
