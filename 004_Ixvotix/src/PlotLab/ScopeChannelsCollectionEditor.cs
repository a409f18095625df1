/*
 * Binds VCLCustomCollectionEditor to ScopeChannels holding ScopeChannel entries, forwarding the
 * edited type to the base.
 */
using System;
using System.ComponentModel.Design;

using Vcl;

namespace Ixvotix.PlotLab
{
	public class ScopeChannelsCollectionEditor : VCLCustomCollectionEditor<ScopeChannels, ScopeChannel>
	{
		public ScopeChannelsCollectionEditor( Type type ) : base(type) { }
	}
}
