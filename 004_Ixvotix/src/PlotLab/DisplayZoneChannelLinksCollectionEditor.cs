/*
 * Binds the generic VCLCustomCollectionEditor to DisplayZoneChannelLinks holding
 * DisplayZoneChannelLink entries; the constructor only forwards the edited type to the base
 * constructor.
 */
using System;
using System.ComponentModel.Design;

using Vcl;

namespace Ixvotix.PlotLab
{
    public class DisplayZoneChannelLinksCollectionEditor : VCLCustomCollectionEditor<DisplayZoneChannelLinks, DisplayZoneChannelLink>
    {
        public DisplayZoneChannelLinksCollectionEditor( Type type ) : base(type) { }
    }
}
