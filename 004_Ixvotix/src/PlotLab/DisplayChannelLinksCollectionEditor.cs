/*
 * Binds the generic VCLCustomCollectionEditor to DisplayChannelLinks holding DisplayChannelLink
 * entries, passing the edited type straight to the base.
 */
using System;
using System.ComponentModel.Design;

using Vcl;

namespace Ixvotix.PlotLab
{
	public class DisplayChannelLinksCollectionEditor : VCLCustomCollectionEditor<DisplayChannelLinks, DisplayChannelLink>
	{
		public DisplayChannelLinksCollectionEditor( Type type ) : base(type) { }
    }
}
