/*
 * Offers a two-choice drop-down that says whether consolidation entries must be audited or may
 * also include unaudited ones.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 合并分录审核状态参数描述
    /// </summary>
    public class CRAuditEntryPropertyDesc : ComboxPropertyDesc
    {
        /// <summary>
        /// Builds a new list with exactly two entries, N with Seq 1 and Y with Seq 2. Each caption
        /// starts with its own code letter, so the stored value can be seen in the drop-down.
        /// </summary>
        protected override void InitEnumItems()
        {
            this.Items = new List<EnumItem>();
            this.Items.Add(new EnumItem()
            {
                EnumId = "N",
                Value = "N",
                Seq = 1,
                Caption = new LocaleValue(ResManager.LoadKDString("N   已审核分录", "002410030023494", SubSystemType.REPORT))
            });
            this.Items.Add(new EnumItem()
            {
                EnumId = "Y",
                Value = "Y",
                Seq = 2,
                Caption = new LocaleValue(ResManager.LoadKDString("Y   包含未审核分录", "002410030023495", SubSystemType.REPORT))
            });
        }
    }
}
