// Stand-in for the plotting library PlotLab (namespace Vcl): the design-time base classes that the
// Ixvotix editors (003_Ixvotix, 004_Ixvotix) derive from, and the element collections they edit.
// PlotLab can't be had here: the designers are the plain Windows Forms ones, the collection editor
// is the framework's CollectionEditor creating items of its item type, the collections hold plain
// items.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms.Design;

namespace Vcl
{
    public class VclComponentDesigner : ComponentDesigner { }

    public class VclControlDesigner : ControlDesigner { }

    public class VclHostControlDesigner : ParentControlDesigner { }

    public class VclPropertyEditor : UITypeEditor { }

    /// <summary>Collection editor for a collection of TCollection whose items are TItem.</summary>
    public class VCLCustomCollectionEditor<TCollection, TItem> : CollectionEditor
    {
        public VCLCustomCollectionEditor(Type type) : base(type) { }

        protected override Type CreateCollectionItemType() => typeof(TItem);
    }

    public static class LocalEditorsAccess
    {
        /// <summary>The assembly that holds the design-time editors.</summary>
        public static Assembly GetDesigner() => typeof(LocalEditorsAccess).Assembly;
    }

    public class CustomLegendItem { }
    public class CustomLegendItems : Collection<CustomLegendItem> { }
    public class DisplayChannelLink { }
    public class DisplayChannelLinks : Collection<DisplayChannelLink> { }
    public class DisplayCursorChannelLink { }
    public class DisplayCursorChannelLinks : Collection<DisplayCursorChannelLink> { }
    public class DisplayCursorLink { }
    public class DisplayCursorLinks : Collection<DisplayCursorLink> { }
    public class DisplayCursor { }
    public class DisplayCursors : Collection<DisplayCursor> { }
    public class DisplayEllipticZone { }
    public class DisplayEllipticZones : Collection<DisplayEllipticZone> { }
    public class DisplayTextLabel { }
    public class DisplayTextLabels : Collection<DisplayTextLabel> { }
    public class DisplayZoneChannelLink { }
    public class DisplayZoneChannelLinks : Collection<DisplayZoneChannelLink> { }
    public class DisplayZonePoint { }
    public class DisplayZonePoints : Collection<DisplayZonePoint> { }
    public class DisplayZone { }
    public class DisplayZones : Collection<DisplayZone> { }
    public class LegendGroupCollectionItem { }
    public class LegendGroupCollection : Collection<LegendGroupCollectionItem> { }
    public class LevelDisplayColor { }
    public class LevelDisplayColors : Collection<LevelDisplayColor> { }
    public class ScopeChannelMarker { }
    public class ScopeChannelMarkers : Collection<ScopeChannelMarker> { }
    public class ScopeChannel { }
    public class ScopeChannels : Collection<ScopeChannel> { }
    public class ScopeMarkerGroup { }
    public class ScopeMarkerGroups : Collection<ScopeMarkerGroup> { }
    public class ScopeXAxesCollectionItem { }
    public class ScopeXAxesCollection : Collection<ScopeXAxesCollectionItem> { }
    public class ScopeYAxesCollectionItem { }
    public class ScopeYAxesCollection : Collection<ScopeYAxesCollectionItem> { }
    public class WaterfallMarker { }
    public class WaterfallMarkers : Collection<WaterfallMarker> { }
    public class WaterfallMarkerGroup { }
    public class WaterfallMarkerGroups : Collection<WaterfallMarkerGroup> { }
}
