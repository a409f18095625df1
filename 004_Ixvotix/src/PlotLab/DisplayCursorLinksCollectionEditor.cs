/*
 * Binds the generic VCLCustomCollectionEditor to DisplayCursorLinks holding DisplayCursorLink
 * entries; the constructor only forwards the edited type to the base.
 */
using System;
using System.ComponentModel.Design;

using Vcl;

namespace Ixvotix.PlotLab
{
    public class DisplayCursorLinksCollectionEditor : VCLCustomCollectionEditor<DisplayCursorLinks, DisplayCursorLink>
    {
        public DisplayCursorLinksCollectionEditor( Type type ) : base(type) { }
    }
}
