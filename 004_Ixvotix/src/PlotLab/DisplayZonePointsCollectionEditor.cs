/*
 * Declares two collection editors on the generic VCLCustomCollectionEditor base: one for
 * DisplayZonePoints of DisplayZonePoint, one for DisplayZones of DisplayZone.
 */
using System;
using System.ComponentModel.Design;

using Vcl;

namespace Ixvotix.PlotLab
{
	public class DisplayZonePointsCollectionEditor : VCLCustomCollectionEditor<DisplayZonePoints, DisplayZonePoint>
	{
		public DisplayZonePointsCollectionEditor( Type type ) : base(type) { }
	}
	/// <summary>
	/// Like the editor above, adds nothing beyond forwarding the edited type.
	/// </summary>
	public class DisplayZonesCollectionEditor : VCLCustomCollectionEditor<DisplayZones, DisplayZone>
	{
		public DisplayZonesCollectionEditor( Type type ) : base(type) { }
	}
}
