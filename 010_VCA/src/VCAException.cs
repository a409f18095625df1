/*
 * Exception types for VCA code; VCACommsError always carries the fixed message "VCA Comms Error".
 */
using System;

namespace VCA
{
    public class VCAException : Exception
    {
        public VCAException(string name) : base(name) { }
    
    }

    public class VCACommsError : VCAException
    {
        public VCACommsError() : base("VCA Comms Error") { }
    }
}
