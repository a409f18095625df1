/*
 * Models a pore by reference dimensions and scaling factors serialized with protobuf-net, and
 * turns a Blockade's BlockadeDeltaX into estimated dimensions A, B and L. ValidPore checks that
 * the reference values allow a calculation. R2Threshold is stored clamped to the range 0 to 1. The
 * length reference and its scaler are fixed constants rather than serialized members.
 */
using System;
using ProtoBuf;

namespace SyvoVik
{
	[ProtoContract]
	public class Pore
	{
		public double ReferenceL
		{
			get { return 266.4; }
		}

		public double ReferenceLScaler
		{
			get { return -0.736; }
		}

		public struct PoreDimensions
		{
			public double A;
			public double B;
			public double L;
		}

		[ProtoMember(10)]
		public double ReferenceA { get; set; }

		[ProtoMember(30)]
		public double ReferenceAScaler { get; set; }

		[ProtoMember(40)]
		public double ReferenceB { get; set; }

		[ProtoMember(41)]
		public double ReferenceBScaler { get; set; }

		[ProtoMember(50)]
		public double ReferenceStretch { get; set; }

		private double _r2Threshold;
		[ProtoMember(60, IsRequired = false)]
		public double R2Threshold
		{
			get { return _r2Threshold; }
			// Clamps on assignment: NaN, infinities and values at or below 0 become 0, and values
			// at or above 1 become 1, so 1.7 is stored as 1 and 0.85 as 0.85.
			set
			{
				if (double.IsNaN(value) || double.IsInfinity(value))
				{
					_r2Threshold = 0;
				}
				else if (value <= 0)
				{
					_r2Threshold = 0;
				}
				else if (value >= 1)
				{
					_r2Threshold = 1;
				}
				else
				{
					_r2Threshold = value;
				}
			}
		}

		[ProtoMember(70)]
		public string Code { get; set; }

		/// <summary>
		/// Calculates the pore size and length.  Equations from the published reference:
		/// 
		/// http://dx.doi.org/10.1080/07391102.2012.687523
		/// 
		/// </summary>
		/// <param name="blockade"></param>
		/// <param name="electrolyte"></param>
		/// <returns></returns>
		public PoreDimensions GetPoreDimensions(Blockade blockade, Electrolyte electrolyte)
		{
			//a=A*SQRT(B*((C/$E$4)^2-1)+(A/$E$1-1)*(C/$E$4)^2+1)
			//c = L*((D/$E$2)^2-1)+L

			PoreDimensions ret;
			// Each width scales its reference by the squared ratio of BlockadeDeltaX to
			// ReferenceStretch: A = sqrt(scalerA*A0^2*(dx^2/stretch^2 - 1) + A0^2). When dx equals
			// ReferenceStretch, A equals ReferenceA exactly. A negative value under the root
			// yields NaN.
			var referenceASqr = ReferenceA * ReferenceA;
			var referenceBSqr = ReferenceB * ReferenceB;
			var referenceStretchSqr = ReferenceStretch * ReferenceStretch;
			var dxSqr = blockade.BlockadeDeltaX * blockade.BlockadeDeltaX;

			ret.A = Math.Sqrt(ReferenceAScaler 
				* referenceASqr * (dxSqr / referenceStretchSqr - 1) + referenceASqr);

			ret.B = Math.Sqrt(ReferenceBScaler 
				* referenceBSqr * (dxSqr / referenceStretchSqr - 1) + referenceBSqr);

			// L uses the fixed divisor 2025 in place of ReferenceStretch squared; at dx = 45 the
			// bracket is zero and L is 266.4, and at dx = 0 L is -0.736*266.4*(-1)+266.4, about
			// 462.5.
			ret.L = ReferenceLScaler * ReferenceL * (dxSqr / 2025.0 - 1) + ReferenceL;

			return ret;
		}

		public Pore(double refA, double scalerA, double refB, double scalerB, double refStretch)
		{
			ReferenceA = refA;
			ReferenceAScaler = scalerA;
			ReferenceB = refB;
			ReferenceBScaler = scalerB;
			ReferenceStretch = refStretch;
		}

		public Pore()
		{
		}

		/// <summary>
		/// Requires positive A, B and their scalers and a ReferenceStretch above 42; the
		/// parameterless constructor leaves all of these at 0, so such a pore stays invalid until
		/// they are set.
		/// </summary>
		public bool ValidPore()
		{
			if (ReferenceA <= 0 || ReferenceAScaler <= 0 || ReferenceStretch <= 42 || ReferenceB <= 0 || ReferenceBScaler <= 0)
			{
				return false;
			}

			return true;
		}
	}
}
