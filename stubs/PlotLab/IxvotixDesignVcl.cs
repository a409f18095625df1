// Stand-in for PlotLab as 003_Ixvotix names it (namespace Ixvotix.Design.Vcl): the same design-time
// classes as stubs/PlotLab/Vcl.cs, reached under this name, and the multi-waterfall channels that
// only 003 edits. Plain, like Vcl.cs.
using System;
using System.Collections.ObjectModel;
using System.Reflection;

namespace Ixvotix.Design.Vcl
{
    public class VclComponentDesigner : global::Vcl.VclComponentDesigner { }

    public class VclControlDesigner : global::Vcl.VclControlDesigner { }

    public class VclHostControlDesigner : global::Vcl.VclHostControlDesigner { }

    public class VclPropertyEditor : global::Vcl.VclPropertyEditor { }

    public class VCLCustomCollectionEditor<TCollection, TItem> : global::Vcl.VCLCustomCollectionEditor<TCollection, TItem>
    {
        public VCLCustomCollectionEditor(Type type) : base(type) { }
    }

    public static class LocalEditorsAccess
    {
        public static Assembly GetDesigner() => global::Vcl.LocalEditorsAccess.GetDesigner();
    }

    public class MultiWaterfallChannel { }
    public class MultiWaterfallChannels : Collection<MultiWaterfallChannel> { }
}
