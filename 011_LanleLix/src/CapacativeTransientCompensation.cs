using System.ComponentModel;
using System.Windows.Forms;

namespace LanleLix
{
    /// <summary>
    /// Entension to the instance class containing seetings specific to the Enhanced command set.
    /// </summary>
    // Public properties, numbered alphabetically, are what the server and its clients exchange.
    [ProtoBuf.ProtoContract(ImplicitFields = ProtoBuf.ImplicitFields.AllPublic)]
    public class CapacativeTransientCompensation : Component
    {
        #region Constructors
        /// <summary>
        /// Default constructor for CapacativeTransientCompensation
        /// </summary>
        public CapacativeTransientCompensation()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="container">Container for the component control in the GUI that instantiated this class</param>
        /// <remarks>
        /// Default constructor inheriting base
        /// </remarks>
        public CapacativeTransientCompensation(IContainer container)
            : this()
        {
            // Registers with the designer container so the component is disposed along with its
            // owner.
            container.Add(this);
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Amplitude Factor
        /// </summary>
        public double AmplitudeFactor { get; set; }
        /// <summary>
        /// Secondary Order Correction
        /// </summary>
        public double SecondOrderCorrection { get; set; }
        /// <summary>
        /// State of Capacitive Transient Compensation
        /// </summary>
        public CapacitiveCompensationSettings State { get; set; }
        /// <summary>
        /// Time Constant for the Capacitive Transient Compensation
        /// </summary>
        public double TimeConstant { get; set; }
        #endregion
    }
}
