// MFG tools of the application layer that 078 calls (CascadeAdjustService.cs:644, CascadeCalUpdateBill.cs:138/1200).
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Serialization;

namespace IxbeNo.MFG.App
{
    public static class MFGToolsUtil
    {
        /// <summary>The XML serializer of the form's data (031's DcxmlSerializerHelper: every property, culture 2052).</summary>
        public static DcxmlSerializer GetXmlSerializer(BusinessInfo businessInfo)
        {
            return businessInfo.GetDcxmlSerializer();
        }
    }
}
