/*
 * Offers a two-choice drop-down that says whether consolidated reports must be audited or may also
 * include unaudited ones.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 合并报表审核状态参数描述
    /// </summary>
    public class CRAuditReportPropertyDesc : ComboxPropertyDesc
    {
        /// <summary>
        /// Builds a new list with exactly two entries, N with Seq 1 and Y with Seq 2. Unlike the
        /// entry version, the captions do not show the code letter.
        /// </summary>
        protected override void InitEnumItems()
        {
            this.Items = new List<EnumItem>();
            this.Items.Add(new EnumItem()
            {
                EnumId = "N",
                Value = "N",
                Seq = 1,
                Caption = new LocaleValue(ResManager.LoadKDString("已审核报表", "002410030021626", SubSystemType.REPORT))
            });
            this.Items.Add(new EnumItem()
            {
                EnumId = "Y",
                Value = "Y",
                Seq = 2,
                Caption = new LocaleValue(ResManager.LoadKDString("包含未审核报表", "002410030021627", SubSystemType.REPORT))
            });
        }
    }
}
