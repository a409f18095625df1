/*
 * Binds the generic VCLCustomCollectionEditor to DisplayTextLabels holding DisplayTextLabel
 * entries; the constructor only forwards the edited type to the base.
 */
using System;
using System.ComponentModel.Design;

using Vcl;

namespace Ixvotix.PlotLab
{
    public class DisplayTextLabelsCollectionEditor : VCLCustomCollectionEditor<DisplayTextLabels, DisplayTextLabel>
    {
        public DisplayTextLabelsCollectionEditor( Type type ) : base(type) { }
    }
}
