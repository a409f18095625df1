/*
 * Declares two collection editors on the generic VCLCustomCollectionEditor base: one for
 * WaterfallMarkers of WaterfallMarker, one for WaterfallMarkerGroups of WaterfallMarkerGroup.
 */
using System;
using System.ComponentModel.Design;

using Vcl;

namespace Ixvotix.PlotLab
{
public class WaterfallMarkersCollectionEditor : VCLCustomCollectionEditor<WaterfallMarkers, WaterfallMarker>
{
    public WaterfallMarkersCollectionEditor( Type type ) : base(type) { }
}
/// <summary>
/// Like the editor above, it only forwards the edited type to the base.
/// </summary>
public class WaterfallMarkerGroupsCollectionEditor : VCLCustomCollectionEditor<WaterfallMarkerGroups, WaterfallMarkerGroup>
{
    public WaterfallMarkerGroupsCollectionEditor( Type type ) : base(type) { }
}
}
