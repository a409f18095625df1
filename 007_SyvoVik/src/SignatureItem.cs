/*
 * Records one signature entry via protobuf-net: who signed, by ID and name, its type, free-text
 * notes and the time.
 */
using System;
using ProtoBuf;

namespace SyvoVik
{
	[ProtoContract]
	public class SignatureITem
	{
		[ProtoMember(5)]
		public string UserID { get; set; }

		[ProtoMember(6)]
		public string UserName { get; set; }

		[ProtoMember(10)]
		public string Type { get; set; }

		[ProtoMember(15)]
		public string Notes { get; set; }

		[ProtoMember(20)]
		public DateTime Time { get; set; }

	}
}
