/*
 * Reruns the related-material BOM expansion using the manually added PPBOM rows held in
 * MrpGlobalDataContext as its source, then clears that list after expanding.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.MaterialScope.ManualBomEntry
{
    public class GetPPBomRelativeMaterialDataPolicy : GetRelativeMaterialDataPolicy
    {
        protected override bool BeforeExecuteDataPolicy()
        {
            bool ret = base.BeforeExecuteDataPolicy();
            // 按物料计算默认情况下会返回true, 为了触发物料展开，此处需要进行特殊处理
            if (!ret)
            {
                // 如果创建过按逻辑BOM展开生成的物料主键，说明之前没有退出展开，如果之前没有退出展开，直接返回true，以免后面的逻辑重新展开
                ret = this.MrpGlobalDataContext.PPBomManulAddMaterial.IsEmpty();
                // 如果存在之前创建的标记，清空，避免后续发生展开异常
                this.MrpGlobalDataContext.PPBomManulAddMaterial.Clear();
            }
            return ret;
        }

        protected override IEnumerable<DynamicObject> BuildBomExpandSource()
        {
            List<DynamicObject> bomExpSource = new List<DynamicObject>();
            // Rows are used as they stand, with none of the deduplication or default-BOM lookup
            // done by the base BuildBomExpandSource.
            bomExpSource.AddRange(this.MrpGlobalDataContext.PPBomManulAddMaterial);
            return bomExpSource;
        }
    }
}
