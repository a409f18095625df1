/*
 * Holds the APS pressure setting as a protobuf-serializable object, with AppliedPressure stored
 * under field number 5.
 */
namespace SolvaNex.APS
{
    using ProtoBuf;

    [ProtoContract]
    public class ApsSettings
    {
        #region Public Constructors

        public ApsSettings()
        { }

        #endregion Public Constructors

        #region Public Properties

        [ProtoMember(5)]
        public int AppliedPressure { get; set; }

        #endregion Public Properties
    }
}
