/*
 * Binds VCLCustomCollectionEditor to DisplayCursors holding DisplayCursor entries, forwarding the
 * edited type to the base.
 */
using System;
using System.ComponentModel.Design;

using Vcl;

namespace Ixvotix.PlotLab
{
public class DisplayCursorsCollectionEditor : VCLCustomCollectionEditor<DisplayCursors, DisplayCursor>
{
    public DisplayCursorsCollectionEditor( Type type ) : base(type) { }
}
}
