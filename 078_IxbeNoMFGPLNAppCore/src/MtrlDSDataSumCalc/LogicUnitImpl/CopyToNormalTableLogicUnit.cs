/*
 * Copies the detail, summary and aux-property temp tables back into their normal tables, one
 * INSERT…SELECT per table. The column list comes from each table's metadata fields, with FID put
 * first.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.LogicUnitImpl
{
    /// <summary>
    /// 将暂存表数据迁移回正式表逻辑
    /// </summary>
    public class CopyToNormalTableLogicUnit:AbstractCalcLogicUnit
    {
        /// <summary>
        /// 功能描述： 当前逻辑单元主体
        /// </summary>
        public override void Do()
        {
            string cmdText = "INSERT /*+append*/ INTO {0}({1}) SELECT {1} FROM {2}";
            List<string> lst = MetaDataContext.PLN_MtrlDSDetailData.DynamicMetaData.BusinessInfo.GetFieldList().Select(s => s.FieldName).ToList();
            // FID is added in front of the metadata field names so the row key is copied along
            // with the data fields.
            lst.Insert(0, "FID");
            DBUtils.Execute(this.Context, string.Format(cmdText, "T_PLN_MTRLDSDETAILDATA", string.Join(",", lst),
                MetaDataContext.PLN_MtrlDSDetailData.T_PLN_MTRLDSDETAILDATA));

            lst = MetaDataContext.PLN_MtrlDSSummaryData.DynamicMetaData.BusinessInfo.GetFieldList().Select(s => s.FieldName).ToList();
            lst.Insert(0, "FID");
            DBUtils.Execute(this.Context, string.Format(cmdText, "T_PLN_MTRLDSSUMMARYDATA", string.Join(",", lst),
                MetaDataContext.PLN_MtrlDSSummaryData.T_PLN_MTRLDSSUMMARYDATA));

            lst = MetaDataContext.PLN_MtrlDSAuxPropData.DynamicMetaData.BusinessInfo.GetFieldList().Select(s => s.FieldName).ToList();
            lst.Insert(0, "FID");
            DBUtils.Execute(this.Context, string.Format(cmdText, "T_PLN_MTRLDSAUXPROPDATA", string.Join(",", lst),
                MetaDataContext.PLN_MtrlDSAuxPropData.T_PLN_MTRLDSAUXPROPDATA));
        }

        /// <summary>
        /// 功能描述： 统一的逻辑单元执行后触发的动作方法，可用于清理缓存等操作
        /// </summary>
        public override void AfterDo()
        {
            // Adds nothing beyond the base cleanup.
            base.AfterDo();
        }
    }
}
