/*
 * Binds the generic VCLCustomCollectionEditor to ScopeChannelMarkers holding ScopeChannelMarker
 * entries; the constructor only forwards the edited type to the base.
 */
using System;
using System.ComponentModel.Design;

using Vcl;

namespace Ixvotix.PlotLab
{
    public class ScopeChannelMarkersCollectionEditor : VCLCustomCollectionEditor<ScopeChannelMarkers, ScopeChannelMarker>
    {
        public ScopeChannelMarkersCollectionEditor( Type type ) : base(type) { }
    }
}
