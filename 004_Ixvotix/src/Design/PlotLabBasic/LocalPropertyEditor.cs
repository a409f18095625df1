/*
 * Extends VclPropertyEditor only by calling LocalEditorsAccess.GetDesigner whenever an instance is
 * constructed.
 */
using System.Drawing.Design;
using System.Windows.Forms;

using Vcl;


namespace Ixvotix.Design.PlotLabBasic
{
public class LocalPropertyEditor : VclPropertyEditor
{
    public LocalPropertyEditor()
    {
        LocalEditorsAccess.GetDesigner();
    }
}
}
