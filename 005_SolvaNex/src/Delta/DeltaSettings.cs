/*
 * Holds the Delta stretch setting as a protobuf-serializable object, with AppliedStretch stored as
 * a float under field number 5.
 */
namespace SolvaNex.Delta
{
    using ProtoBuf;

    [ProtoContract]
    public class DeltaSettings
    {
        #region Public Constructors

        public DeltaSettings()
        { }

        #endregion Public Constructors

        #region Public Properties

        [ProtoMember(5)]
        public float AppliedStretch { get; set; }

        #endregion Public Properties
    }
}
