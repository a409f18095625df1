/*
 * Binds the generic VCLCustomCollectionEditor to DisplayCursorChannelLinks holding
 * DisplayCursorChannelLink entries; the constructor only forwards the edited type to the base
 * constructor.
 */
using System;
using System.ComponentModel.Design;

using Vcl;

namespace Ixvotix.PlotLab
{
    public class DisplayCursorChannelLinksCollectionEditor : VCLCustomCollectionEditor<DisplayCursorChannelLinks, DisplayCursorChannelLink>
    {
        public DisplayCursorChannelLinksCollectionEditor( Type type ) : base(type) { }
    }
}
