/*
 * Offers a required drop-down that chooses between upstream and current profit-center data.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 参数描述
    /// </summary>
    public class GARTEDORUpperProfitCenterPropertyDesc : ComboxPropertyDesc
    {
        /// <summary>
        /// 设置为必录项
        /// </summary>
        public override bool IsMustInput { get { return true; } }
        /// <summary>
        /// Builds exactly two entries whose values are the strings "True" and "False", not
        /// booleans. As their captions state, True (Seq 1) takes upstream profit-center data and
        /// False (Seq 2) takes the current one.
        /// </summary>
        protected override void InitEnumItems()
        {
            this.Items = new List<EnumItem>();
            this.Items.Add(new EnumItem()
            {
                EnumId = "True",
                Value = "True",
                Seq = 1,
                Caption = new LocaleValue(ResManager.LoadKDString("True  取上游利润中心数据", "002410030026371", SubSystemType.REPORT))
            });
            this.Items.Add(new EnumItem()
            {
                EnumId = "False",
                Value = "False",
                Seq = 2,
                Caption = new LocaleValue(ResManager.LoadKDString("False  取当前利润中心数据", "002410030026372", SubSystemType.REPORT))
            });
        }
    }
}
