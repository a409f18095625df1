using System.ComponentModel ;
using System.Windows.Forms ;

namespace LanleLix
{
    /// <summary>
    /// Stores the details related to the Bias settings of the device.
    /// </summary>
    /// <remarks>
    /// Inherits the Component, to make usage and initialization simpler using the Designer and the Enigma component.
    /// </remarks>
    public class BiasSettings : Component
    {
        #region Declaration
        /// <summary>
        /// Maximum value for the bias range.
        /// </summary>
        private double _maxAllowableValue = 10, _minAllowableValue = -10, _step = 1, _value = 1;
        #endregion       

        #region Constructors
        /// <summary>
        /// Main constructor for the BiasSettings class.
        /// </summary>
        /// <remarks>
        /// Creates a new instanceobject from the class.
        /// </remarks>
        public BiasSettings()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="container">Container for the component control in the GUI that instantiated this class</param>
        /// <remarks>
        /// Default constructor inheriting base
        /// </remarks>
        public BiasSettings(IContainer container)
            : this()
        {
            // Registers with the designer container so the component is disposed along with its
            // owner.
            container.Add(this);
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Value for the maximum allowable value
        /// </summary>
        /// <value>Defines the Maxmimum Allowable Value for the value (double)</value>
        public double MaximumAllowableValue { get => _maxAllowableValue; set => _maxAllowableValue = value; }
        /// <summary>
        /// Value for the minimum allowable value
        /// </summary>
        /// <value>Defines the Minimum Allowable Value for the instance (double)</value>
        public double MinimumAllowableValue { get => _minAllowableValue; set => _minAllowableValue = value; }

        /// <summary>
        /// Value for the device resolution
        /// </summary>
        /// <value>Defines the Device Resolution for the value, between the Min and Max Allowable Values (double)</value>
        public double Step { get => _step; set => _step = value; }
        /// <summary>
        /// Value for the default device state
        /// </summary>
        public double Value { get => _value; set { if (value > _maxAllowableValue) { _value = _maxAllowableValue; } else if (value < _minAllowableValue) { _value = _minAllowableValue; } else { _value = value; } } }
        #endregion
    }
}
