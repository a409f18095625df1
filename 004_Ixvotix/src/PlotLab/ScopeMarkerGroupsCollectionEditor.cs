/*
 * Binds the generic VCLCustomCollectionEditor to ScopeMarkerGroups holding ScopeMarkerGroup
 * entries, passing the edited type straight through.
 */
using System;
using System.ComponentModel.Design;

using Vcl;

namespace Ixvotix.PlotLab
{
	public class ScopeMarkerGroupsCollectionEditor : VCLCustomCollectionEditor<ScopeMarkerGroups, ScopeMarkerGroup>
	{
		public ScopeMarkerGroupsCollectionEditor( Type type ) : base(type) { }
	}
}
