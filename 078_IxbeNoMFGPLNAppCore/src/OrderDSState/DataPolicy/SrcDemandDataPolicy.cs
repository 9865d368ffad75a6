/*
 * Loads the source demand records behind the reserve links in ODSSOption.RLDatas through
 * IOrderDSStateService, after the base OnExecute step. It stores them on the shared option
 * together with a lookup keyed by source bill.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.App;
namespace IxbeNo.MFG.PLN.App.Core.OrderDSState.DataPolicy
{
    /// <summary>
    /// 源需求数据提供
    /// </summary>
    public class SrcDemandDataPolicy : AbstractDataPolicy
    {
        public override void OnExecute()
        {
            base.OnExecute();
            SrcDemandDatas();
        }

        /// <summary>
        /// 获取源需求单据的单据信息
        /// </summary>
        private void SrcDemandDatas()
        {
            if (ListUtils.IsEmpty(ODSSOption.RLDatas))
            {
                return;
            }

            var svr = AppServiceContext.GetService<IOrderDSStateService>();
            var srcBills = svr.GetReserveLinkSrcInfos(Context, ODSSOption.RLDatas);
            if (!ListUtils.IsEmpty(srcBills))
            {
                ODSSOption.SrcDemandDatas.AddRange(srcBills);
                // Groups are rebuilt from the whole list, including earlier entries, with keys of
                // the form form|inter id|entry id, such as SAL_SaleOrder|100|101. GroupBy makes
                // the keys unique, so ToDictionary cannot fail on duplicates.
                ODSSOption.SrcDemandDataGroups = ODSSOption.SrcDemandDatas.GroupBy(g => $"{g.GetDynamicValue<string>("FSRCFORMID")}|{g.GetDynamicValue<string>("FSRCINTERID")}|{g.GetDynamicValue<string>("FSRCENTRYID")}").ToDictionary(d => d.Key);
            }

        }
    }
}
