/*
 * Checks that each bill's document status and cancel status are in the allowed lists, adding an
 * error for each bill that is not. Validate does nothing unless OrmBillNo, OrmStatusName and
 * OrmCancelStatusName are all set. Rows in curDataEntities are grouped by DataEntityIndex, and the
 * first row's DataEntity is read as the bill. Each check runs only when its allowed list is
 * non-empty, so a bill failing both gets two separate errors. StatusMsg and CancelStatusMsg fetch
 * the display text of the allowed values from ICommonService on every read.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Contracts;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.App.ServiceValidator
{
 
    /// <summary>
    ///     即时校验服务执行器，校验单据是否满足某种状态
    /// </summary>
    public class StateImmediateValidator : AbstractMfgServiceValidator
    {
        #region 属性
        /// <summary>
        /// 单据编号属性名称
        /// </summary>
        public string OrmBillNo { get; set; }

        /// <summary>
        /// 单据状态属性名称
        /// </summary>
        public string OrmStatusName { get; set; }

        /// <summary>
        /// 关闭状态
        /// </summary>
        public string OrmCancelStatusName { get; set; }

        /// <summary>
        /// 允许的单据状态
        /// </summary>
        public List<BOSEnums.Enu_BillStatus> AllowStatus { get; set; }

        /// <summary>
        /// 允许的关闭状态
        /// </summary>
        public List<BOSEnums.Enu_CancelStatus> AllowCancelStatus { get; set; }

        /// <summary>
        /// 单据状态
        /// </summary>
        public List<string> StatusMsg {
            // The service is called on each read. Validate reads this once for every bill that
            // fails the status check.
            get { return AppServiceContext.GetMFGService<ICommonService>().GetBillStatusMsg(this.AllowStatus); }
        }

        /// <summary>
        /// 单据状态
        /// </summary>
        public List<string> CancelStatusMsg {
            get
            {
                return AppServiceContext.GetMFGService<ICommonService>().GetBillCancelStatusMsg(this.AllowCancelStatus); 
            }
        }

        #endregion 属性
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            // The base call runs before the property checks below, so it runs even when this
            // validator then returns.
            base.Validate(dataEntities, validateContext, ctx);
            if (string.IsNullOrWhiteSpace(this.OrmBillNo)||
                string.IsNullOrWhiteSpace(OrmStatusName)||
                string.IsNullOrWhiteSpace(this.OrmCancelStatusName))
            {
                // All three property names are required, even if only one of the two checks will
                // run.
                return;
            }
            //按单据分组
            var groupByBillDatas = this.curDataEntities.GroupBy(o => o.DataEntityIndex);
            // A null or empty AllowStatus list skips the document-status check.
            if (this.AllowStatus!=null
                &&this.AllowStatus.Count>0)
            {
                foreach (var billData in groupByBillDatas)
                {
                    // Only the first row of each group is read, so the status is taken once per
                    // bill.
                    DynamicObject billDy = billData.First().DataEntity;
                    // The status is stored as a char and converted to the enum through its numeric
                    // character code.
                    BOSEnums.Enu_BillStatus billStatus = (BOSEnums.Enu_BillStatus)billDy.GetDynamicObjectItemValue<char>(this.OrmStatusName);
                    if (!this.AllowStatus.Contains(billStatus))
                    {
                        SysBclExtend.AddError(vContext, billDy, billData.Key,
                            string.Format(ResManager.LoadKDString("{0}{1}的单据状态不是 {2}，{3}{4}不成功！", "015064000002280", SubSystemType.MFG),
                            BillName,
                            billDy.GetDynamicObjectItemValue<string>(this.OrmBillNo),
                            string.Join(",", this.StatusMsg),
                            BillName, OperationName
                            ), "", ""
                            );
                    }
                }
            }
            // A null or empty AllowCancelStatus list skips the cancel-status check.
            if (AllowCancelStatus!=null
                &&this.AllowCancelStatus.Count>0)
            {
                // GroupBy is deferred, so the rows are grouped again for this second loop.
                foreach (var billData in groupByBillDatas)
                {
                    DynamicObject billDy = billData.First().DataEntity;
                    BOSEnums.Enu_CancelStatus cancelStatus = (BOSEnums.Enu_CancelStatus)billDy.GetDynamicObjectItemValue<char>(this.OrmCancelStatusName);
                    if (!this.AllowCancelStatus.Contains(cancelStatus))
                    {
                        // The message lists the allowed cancel statuses, so the user sees which
                        // states would permit the operation.
                        SysBclExtend.AddError(vContext, billDy, billData.Key,
                            string.Format(ResManager.LoadKDString("{0}{1}{2}，{3}{4}不成功！", "015064000002281", SubSystemType.MFG),
                            BillName,
                            billDy.GetDynamicObjectItemValue<string>(this.OrmBillNo),
                            string.Join(",", this.CancelStatusMsg),
                            BillName, OperationName
                            ), "", ""
                            );
                    }
                }
            }
        }
    }
}
