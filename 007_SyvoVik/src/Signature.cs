/*
 * Serializes a list of signature entries together with a code string via protobuf-net.
 */
using System.Collections.Generic;
using ProtoBuf;


namespace SyvoVik
{
	[ProtoContract]
	public class Signature
	{
		[ProtoMember(5)]
		public List<SignatureITem> Signatures { get; set; }

		[ProtoMember(10)]
		public string Code { get; set; }


	}
}
