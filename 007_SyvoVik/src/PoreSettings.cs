/*
 * Stores the pore type and the resolution range bounds as a protobuf-net serialized settings
 * object.
 */
using ProtoBuf;

namespace SyvoVik
{
	[ProtoContract]
	public class PoreSettings
	{
		[ProtoMember(5)]
		public PoreTypes PoreType { get; set; }

		[ProtoMember(15)]
		public int ResolutionRangeMin { get; set; }

		[ProtoMember(25)]
		public int ResolutionRangeMax { get; set; }
	}
}
