using System.ComponentModel ;
using System.Windows.Forms ;

namespace LanleLix
{
    /// <summary>
    /// Current ranges of the Enigma/Panther/SIOS device.
    /// </summary>
    /// <remarks>This object contains elements to define allowable resolutions in the measurements at both high and low gain structures of the device.</remarks>
    // Public properties, numbered alphabetically, are what the server and its clients exchange.
    [ProtoBuf.ProtoContract(ImplicitFields = ProtoBuf.ImplicitFields.AllPublic)]
    public class CurrentRange : Component
    {
        /// <summary>
        /// These are filled from the driver's high and low current ranges each time
        /// EnigmaDevice.CurrentRanges is read.
        /// </summary>
        public double HighGainNegativeMinimum { get; set; }
        public double HighGainPositiveMaximum { get; set; }
        public double HighGainStep { get; set; }
        public double LowGainNegativeMinimum { get; set; }
        public double LowGainPositiveMaximum { get; set; }
        public double LowGainStep { get; set; }
    }
}
