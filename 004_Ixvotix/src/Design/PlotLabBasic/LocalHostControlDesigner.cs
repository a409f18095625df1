/*
 * Extends VclHostControlDesigner only by calling LocalEditorsAccess.GetDesigner whenever an
 * instance is constructed.
 */
using System.Drawing.Design;
using System.Windows.Forms;

using Vcl;

namespace Ixvotix.Design.PlotLabBasic
{
public class LocalHostControlDesigner : VclHostControlDesigner
{
    public LocalHostControlDesigner()
    {
        LocalEditorsAccess.GetDesigner();
    }
}
}
