/*
 * Collection editor for MultiWaterfallChannels whose items are MultiWaterfallChannel; all editing
 * behavior comes from VCLCustomCollectionEditor.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using Ixvotix.Design.Vcl;
using Ixvotix.PlotLab;
using Ixvotix.Design.PlotLab;

namespace Ixvotix.PlotLab
{
    public class MultiWaterfallChannelsCollectionEditor : VCLCustomCollectionEditor<MultiWaterfallChannels, MultiWaterfallChannel>
    {
        /// <summary>
        /// Passes the edited type unchanged to the base constructor and adds no setup of its own.
        /// </summary>
        public MultiWaterfallChannelsCollectionEditor(Type type)
            : base(type)
        {
        }
    }
}
