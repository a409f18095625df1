/*
 * Checks that the designer's collection editor for ScopeChannels offers and creates ScopeChannel
 * items. It calls the protected CollectionEditor methods through reflection, as the collection
 * form would.
 */
using System;
using System.ComponentModel.Design;
using System.Reflection;
using Ixvotix.PlotLab;
using Vcl;
using Xunit;

namespace Tests.Ixvotix
{
    public class CollectionEditorTests
    {
        [Fact]
        public void ScopeChannelsEditorCreatesScopeChannels()
        {
            var editor = new ScopeChannelsCollectionEditor(typeof(ScopeChannels));

            // The designer's collection form asks for the types it may add, then creates one.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            // Assert.Single below fails unless exactly one item type is offered.
            var itemTypes = (Type[])typeof(CollectionEditor).GetMethod("CreateNewItemTypes", flags).Invoke(editor, null);
            object item = typeof(CollectionEditor).GetMethod("CreateInstance", flags).Invoke(editor, new object[] { Assert.Single(itemTypes) });

            Assert.Equal(typeof(ScopeChannel), itemTypes[0]);
            Assert.IsType<ScopeChannel>(item);
        }
    }
}
