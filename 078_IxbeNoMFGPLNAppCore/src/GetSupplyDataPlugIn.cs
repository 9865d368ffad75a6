/*
 * Narrows the supply data that an MRP compute run loads into memory. When the prepare-data event
 * concerns the PRD_MO form and the MODataPolicy supply policy, the plugin replaces the event's
 * filter string; every other form or policy keeps its filter unchanged.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Log;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply;
using System;
namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// 获取供给数据插件
    /// </summary>
    public class GetSupplyDataPlugIn : AbstractMrpComputeServicePlugIn
    {
        /// <summary>
        /// 获取需供匹配数据之前事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnPrepareMemDataPolicy(PrepareMemDataPolicyArgs e)
        {
            // Both tests must pass: the form id must be exactly "PRD_MO", and the policy name must
            // equal MODataPolicy's assembly-qualified name.
            if (((AbstractBusinessMetadata)e.TargetFormMetadata).Id.Equals("PRD_MO") && e.Name.Equals(typeof(MODataPolicy).AssemblyQualifiedName))
            {
                // Keeps only rows whose FStatus compares above '1' and below '5' and whose
                // FCANCELSTATUS is 'A'. This overwrites any filter set earlier instead of
                // appending to it.
                e.FilterString = " FStatus>'1' and FStatus<'5' and FCANCELSTATUS = 'A' ";               
            }
        }
    }
}
