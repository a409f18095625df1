/*
 * Binds the generic VCLCustomCollectionEditor to ScopeYAxesCollection holding
 * ScopeYAxesCollectionItem entries; the constructor only forwards the edited type to the base.
 */
using System;
using System.ComponentModel.Design;

using Vcl;

namespace Ixvotix.PlotLab
{
    public class ScopeYAxesCollectionCollectionEditor : VCLCustomCollectionEditor<ScopeYAxesCollection, ScopeYAxesCollectionItem>
    {
        public ScopeYAxesCollectionCollectionEditor( Type type ) : base(type) { }
    }
}
