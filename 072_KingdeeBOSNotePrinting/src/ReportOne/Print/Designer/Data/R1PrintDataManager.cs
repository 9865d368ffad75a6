/*
 * Designer data manager without report parameters: it reports them as unsupported, ignores any
 * that are set, returns a null parameter list and gives no icon for any data type.
 */
using System.Collections;
using System.Drawing;

using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;

using System.Collections.Generic;


namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Data
{
    public class R1PrintDataManager : AbstractR1DataManager
    {
        public override bool IsSupportReportParameters()
        {
            return false;
        }

        public override void SetReportParameters(IList param)
        {
        }

        public override IList GetReportParameters()
        {
            return null;
        }

        public override Icon GetDataTypeIcon(string type)
        {
            return null;
        }
    }
}
