using System.ComponentModel ;
using System.Windows.Forms ;

namespace LanleLix
{
    /// <summary>
    /// The relationship between the current measured and the position of the sample membrane can vary greatly from stage to stage and between each Panther unit. Not only this, but the orientation of the stage within the instance also has an effect on this relationship.
    /// </summary>
    // Public properties, numbered alphabetically, are what the server and its clients exchange.
    [ProtoBuf.ProtoContract(ImplicitFields = ProtoBuf.ImplicitFields.AllPublic)]
    public class CalibrationProperties : Component

    {

        #region Public properties

        /// <summary>
        /// Theoretically the voltage will be 0, but due to process variation, there will be an offset that needs compensating for. Likely value in counts about 9000.
        /// </summary>
        public int BiasOffset { get; set; }

        /// <summary>
        /// Considering there is a DAC that takes 10 bit inputs and outputs a voltage. This variable represents the unit of the LSB that results from the DAC. Likely value about 154.
        /// </summary>
        public int BiasSlope { get; set; }

        /// <summary>
        /// Theoretical zero on the input voltage to the ADC that converts the current measurement (high gain setting).
        /// </summary>
        public int HighGainOffset { get; set; }

        /// <summary>
        /// Considering there is the step down resistors, the slope value so that one increment (1 bit) will represent the change in the voltage seen by the ADC. From this we can extrapolate the change in current and therefore, the height of the nanopore from the sample. Likely value about 300.
        /// </summary>
        public int HighGainSlope { get; set; }

        /// <summary>
        /// Related to a gain stage that takes the 0 - 5V from the pressure module and amplifies so we can get -5 to 5mBar range from the module. The theoretical gain is 100.
        /// </summary>
        public int BelvoniaGPinterfaceADC1Gain { get; set; }

        /// <summary>
        /// Related to a gain stage that takes the 0 - 5V from the pressure module and amplifies so we can get -5 to 5mBar range from the module. The theoretical offset is 32768.
        /// </summary>
        public int BelvoniaGPinterfaceADC1Offset { get; set; }

        /// <summary>
        /// Related to a gain stage that takes the 0 - 40V from the buck-boost circuit and amplifies so we can get -10 to 10mBar range from the module. The theoretical gain is .0048828
        /// </summary>
        public int BelvoniaGPinterfaceADC2Gain { get; set; }

        /// <summary>
        /// Related to a gain stage that takes the 0 - 40V from the buck-boost circuit and amplifies so we can get -10 to 10mBar range from the module. The theoretical offset is 32768.
        /// </summary>
        public int BelvoniaGPinterfaceADC2Offset { get; set; }

        /// <summary>
        /// Related to a gain stage that takes the 0 - 40V from the buck-boost circuit and amplifies so we can get -10 to 10mBar range from the module. The theoretical gain is .0048828
        /// </summary>
        public int BelvoniaGPinterfaceADC3Gain { get; set; }

        /// <summary>
        /// Related to a gain stage that takes the 0 - 40V from the buck-boost circuit and amplifies so we can get -10 to 10mBar range from the module. The theoretical offset is 32768.
        /// </summary>
        public int BelvoniaGPinterfaceADC3Offset { get; set; }

        /// <summary>
        /// Theoretical zero on the input voltage to the ADC that converts the current measurement (low gain setting).
        /// </summary>
        public int LowGainOffset { get; set; }

        /// <summary>
        /// Considering there is the step down resistors, the slope value so that one increment (1 bit) will represent the change in the voltage seen by the ADC. From this we can extrapolate the change in current and therefore, the height of the nanopore from the sample. Likely value about 0.3.
        /// </summary>
        public int LowGainSlope { get; set; }

        /// <summary>
        /// Position calibration value.
        /// </summary>
        public int PositionCalArray { get; set; }

        /// <summary>
        /// Theoretical zero on the input voltage to the ADC that converts the temperature measurement.
        /// </summary>
        public int TempOffset { get; set; }

        /// <summary>
        /// Considering there is the step down resistors, the slope value so that one increment (1 bit) will represent the change in the voltage seen by the ADC. From this we can extrapolate the change in temperature. Likely value about 0.3.
        /// </summary>
        public int TempSlope { get; set; }

        /// <summary>
        /// Internal calibration values containing the ADC gain if there is an ADC that takes the 0 - 5V from the pressure module. The theoretical gain is 100 if there is this gain stage.
        /// </summary>
        public int VoltageMonitorADC1Gain { get; set; }
        /// <summary>
        /// Internal calibration values containing the ADC offset if there is a gain stage that takes the 0 - 5V from the pressure module and amplifies so we can get -5 to 5mBar range from the module. The theoretical offset is 32768 if there is this gain stage.
        /// </summary>
        public int VoltageMonitorADC1Offset { get; set; }
        #endregion        
    }
}
