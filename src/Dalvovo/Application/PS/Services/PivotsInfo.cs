using System.Collections.Generic;

namespace Dalvovo.Application.PS.Services
{
    /// <summary>
    /// Root of a {vehicle}_PivotInfo.xml file: the vehicle's spawn pivots.
    /// </summary>
    public class PivotsInfo
    {
        public List<PivotDescriptor> pivots = new List<PivotDescriptor>();

        public PivotsInfo() { }

        public PivotsInfo(List<PivotDescriptor> pivots)
        {
            this.pivots = pivots;
        }
    }
}
