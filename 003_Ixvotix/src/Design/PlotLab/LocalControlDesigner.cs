/*
 * Control designer built on VclControlDesigner; constructing it calls
 * LocalEditorsAccess.GetDesigner() after the base constructor has run.
 */
using System.Windows.Forms.Design;
using System.Windows.Forms;
using Ixvotix.Design.Vcl;

namespace Ixvotix.Design.PlotLab
{
    public class LocalControlDesigner : VclControlDesigner
    {
        public LocalControlDesigner()
        {
            LocalEditorsAccess.GetDesigner();
        }
    }
}
