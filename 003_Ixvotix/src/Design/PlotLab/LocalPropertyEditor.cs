/*
 * Property editor built on VclPropertyEditor; its only added behavior is calling
 * LocalEditorsAccess.GetDesigner() each time an instance is created.
 */
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using Ixvotix.Design.Vcl;
using Ixvotix.PlotLab;

namespace Ixvotix.Design.PlotLab
{
    public class LocalPropertyEditor : VclPropertyEditor
    {
        public LocalPropertyEditor()
        {
            LocalEditorsAccess.GetDesigner();
        }
    }
}
