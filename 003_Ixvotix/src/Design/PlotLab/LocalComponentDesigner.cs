/*
 * Component designer built on VclComponentDesigner; constructing it calls
 * LocalEditorsAccess.GetDesigner().
 */
using Ixvotix.Design.Vcl;

namespace Ixvotix.Design.PlotLab
{
    public class LocalComponentDesigner : VclComponentDesigner
    {
        public LocalComponentDesigner()
        {
            LocalEditorsAccess.GetDesigner();
        }
    }
}
