/*
 * Binds the generic VCLCustomCollectionEditor to LevelDisplayColors holding LevelDisplayColor
 * entries, passing the edited type straight through.
 */
using System;
using System.ComponentModel.Design;
using Vcl;

namespace Ixvotix.PlotLab
{
public class LevelDisplayColorsCollectionEditor : VCLCustomCollectionEditor<LevelDisplayColors, LevelDisplayColor>
{
    public LevelDisplayColorsCollectionEditor( Type type ) : base(type) { }
}
}
