/*
 * Host control designer built on VclHostControlDesigner; its constructor calls
 * LocalEditorsAccess.GetDesigner() once the base constructor has finished.
 */
using System.Windows.Forms.Design;
using System.Windows.Forms;
using Ixvotix.Design.Vcl;

namespace Ixvotix.Design.PlotLab
{
    public class LocalHostControlDesigner : VclHostControlDesigner
    {
        public LocalHostControlDesigner()
        {
            LocalEditorsAccess.GetDesigner();
        }
    }
}
