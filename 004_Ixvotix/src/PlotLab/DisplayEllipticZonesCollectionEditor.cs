/*
 * Binds the generic VCLCustomCollectionEditor to DisplayEllipticZones holding DisplayEllipticZone
 * entries, passing the edited type straight through.
 */
using System;
using System.ComponentModel.Design;

using Vcl;

namespace Ixvotix.PlotLab
{
	public class DisplayEllipticZonesCollectionEditor : VCLCustomCollectionEditor<DisplayEllipticZones, DisplayEllipticZone>
	{
		public DisplayEllipticZonesCollectionEditor( Type type ) : base(type) { }
	}
}
