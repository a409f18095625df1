/*
 * Binds the generic VCLCustomCollectionEditor to LegendGroupCollection holding
 * LegendGroupCollectionItem entries; the constructor only forwards the edited type to the base.
 */
using System;
using System.ComponentModel.Design;

using Vcl;

namespace Ixvotix.PlotLab
{
	public class LegendGroupCollectionCollectionEditor : VCLCustomCollectionEditor<LegendGroupCollection, LegendGroupCollectionItem>
	{
		public LegendGroupCollectionCollectionEditor( Type type ) : base(type) { }
	}
}
