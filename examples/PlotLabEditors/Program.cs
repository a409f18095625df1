// Does a forms designer's part for the PlotLab design-time editors (003_Ixvotix, 004_Ixvotix):
// registers the collection editor for a collection type, asks for it as a designer does, lets it
// create a new item as its editing form does, and prints the item's type.
// Usage: PlotLabEditors.exe [collection type name, default ScopeChannels]
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;

static class Program
{
    static int Main(string[] args)
    {
        string name = args.Length > 0 ? args[0] : "ScopeChannels";
        Type editorType = new[] { typeof(Ixvotix.PlotLab.MultiWaterfallChannelsCollectionEditor), typeof(Ixvotix.PlotLab.ScopeChannelsCollectionEditor) }
            .SelectMany(t => t.Assembly.GetExportedTypes())
            .FirstOrDefault(t => t.Name == name + "CollectionEditor");
        if (editorType == null)
        {
            Console.Error.WriteLine("No collection editor for " + name);
            return 1;
        }
        Type collectionType = editorType.BaseType.GetGenericArguments()[0];

        // The designer finds a property type's editor through its Editor attribute.
        TypeDescriptor.AddAttributes(collectionType, new EditorAttribute(editorType, typeof(UITypeEditor)));
        var editor = (CollectionEditor)TypeDescriptor.GetEditor(collectionType, typeof(UITypeEditor));

        // The editor's form asks for the types it may add and creates one on "Add".
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
        var itemTypes = (Type[])typeof(CollectionEditor).GetMethod("CreateNewItemTypes", flags).Invoke(editor, null);
        object item = typeof(CollectionEditor).GetMethod("CreateInstance", flags).Invoke(editor, new object[] { itemTypes[0] });
        Console.WriteLine(editor.GetType().FullName + " on " + collectionType.FullName + " created " + item.GetType().FullName);
        return 0;
    }
}
