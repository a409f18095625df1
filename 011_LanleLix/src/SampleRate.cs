using System.ComponentModel;
using System.Windows.Forms;

namespace LanleLix
{
    /// <summary>
    /// Stores the sample rate of the Enigma/Panther/SIOS device
    /// </summary>
    /// <remarks>
    /// Inherits the Component, to make usage and initialization simpler using the Designer and the Enigma component. 
    /// </remarks>
    // Public properties, numbered alphabetically, are what the server and its clients exchange.
    [ProtoBuf.ProtoContract(ImplicitFields = ProtoBuf.ImplicitFields.AllPublic)]
    public class SampleRate : Component
    {
        #region Declaration
        private int _value;
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor for the SampleRate class.
        /// </summary>
        /// <remarks>
        /// Variables are initialised on entry.
        /// </remarks>
        public SampleRate()
        {
            // This defaults to 100 kHz, which gives an interval of 1e-5 s. EnigmaDevice overrides
            // it with 50 kHz.
            _value = 100000;
            SampleInterval = 1.0 / _value;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="container">Container for the component control in the GUI that instantiated this class</param>
        /// <remarks>
        /// Default constructor inheriting base
        /// </remarks>
        public SampleRate(IContainer container)
            : this()
        {
            container.Add(this);
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Maximum value allowed for the sample rate.
        /// </summary>
        public int MaximumAllowableValue { get; set; }
        /// <summary>
        /// Minimum value allowed for the sample rate.
        /// </summary>
        public int MinimumAllowableValue { get; set; }

        /// <summary>
        /// Sample rate in seconds.
        /// </summary>
        public double SampleInterval { get; private set; }

        /// <summary>
        /// The value for the sample rate in Hertz.
        /// </summary>
        public int Value
        {
            get => _value; set
            {
                // The interval is kept as the reciprocal of the rate. For example, 50000 gives
                // 2e-5 s. Zero gives Infinity and does not throw. The allowed range is not
                // enforced here.
                _value = value; SampleInterval = 1.0 / _value;
            }
        }
        #endregion
    }
}
