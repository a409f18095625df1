/*
 * Binds the generic VCLCustomCollectionEditor to ScopeXAxesCollection holding
 * ScopeXAxesCollectionItem entries; the constructor only forwards the edited type to the base.
 */
using System;
using System.ComponentModel.Design;

using Vcl;

namespace Ixvotix.PlotLab
{
    public class ScopeXAxesCollectionCollectionEditor : VCLCustomCollectionEditor<ScopeXAxesCollection, ScopeXAxesCollectionItem>
    {
        public ScopeXAxesCollectionCollectionEditor( Type type ) : base(type) { }
    }
}
