/*
 * Binds the generic VCLCustomCollectionEditor to CustomLegendItems holding CustomLegendItem
 * entries, passing the edited type straight to the base.
 */
using System;
using System.ComponentModel.Design;

using Vcl;

namespace Ixvotix.PlotLab
{
	public class CustomLegendItemsCollectionEditor : VCLCustomCollectionEditor<CustomLegendItems, CustomLegendItem>
	{
		public CustomLegendItemsCollectionEditor( Type type ) : base(type) { }
	}
}
