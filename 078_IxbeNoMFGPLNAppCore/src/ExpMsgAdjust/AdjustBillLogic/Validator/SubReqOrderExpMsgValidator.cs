/*
 * Checks, when an exception-message adjustment bill is saved, whether each given adjustment row
 * still matches the current entry row of the business document it refers to. For each row, it
 * looks up that entry by the row's BillEId in the dictionary built by the base class. It then runs
 * three checks in order: material, BOM and MTO number; base quantity and planned finish date; and
 * the entry's status. The first check that fails adds the row to the returned list and adds one
 * Error-level ValidationErrorInfo to result, and the later checks are skipped for that row. Rows
 * that pass all three checks are not returned.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.AdjustEntry;
using Kingdee.BOS;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;

namespace IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.AdjustBillLogic.Validator
{
    /// <summary>
    /// 例外信息单保存时校验：校验单据是否发生了变化
    /// </summary>
    public class SubReqOrderExpMsgValidator : AbstractExpMsgValidator
    {
        public SubReqOrderExpMsgValidator(Context ctx, string formId, string entrykey, OperateOption option)
            : base(ctx, formId, entrykey, option)
        {
        }

        /// <summary>
        /// 例外信息单数据校验
        /// </summary>
        /// <param name="adjustBill">例外信息单数据</param>
        /// <param name="lstAdjustEntry">待校验的例外信息单数据行</param>
        /// <param name="result">IOperationResult对象</param>
        /// <returns>非法例外数据行</returns>
        public override List<DynamicObject> BillDataValidator(DynamicObject adjustBill, List<DynamicObject> lstAdjustEntry, IOperationResult result)
        {
            List<DynamicObject> lstIllegalData = new List<DynamicObject>();
            // An empty list of rows returns the empty result at once, before
            // base.GetAllBillEntryRowDic is called.
            if (ListUtils.IsEmpty(lstAdjustEntry))
            {
                return lstIllegalData;
            }
            // Maps document entry IDs to their current entry rows. Every row's BillEId must be a
            // key here, because the dictionary indexer below throws KeyNotFoundException for a
            // missing key.
            Dictionary<string, DynamicObject> adjustBillEntryRowDic = base.GetAllBillEntryRowDic();
            // The adjustment bill's Id is used as the data-entity key on every
            // ValidationErrorInfo, so all errors from one call point at the same bill.
            string billId = adjustBill["Id"].ToString();
            DynamicObjectCollection entry = adjustBill["Entity"] as DynamicObjectCollection;
            foreach (DynamicObject row in lstAdjustEntry)
            {
                string strBillID = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<string>(row, "BillId", null);
                DynamicObject objBillData = DicBillData[strBillID];
                string strBillEntryID = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<string>(row, "BillEId", null);
                DynamicObject objCurEntry = adjustBillEntryRowDic[strBillEntryID];

                // The three checks form an else-if chain, so a row that would fail several of them
                // is reported once, with the message of the first check that fails.
                if (!this.CheckFlexMatch(row, objCurEntry))
                {
                    lstIllegalData.Add(row);
                    string warningContent = string.Format("单据编号为[{0}],序号为[{1}]的单据分录的物料，BOM或计划跟踪号己发生变更!",
                        IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<string>(row, "BillNo", null),
                        IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<string>(row, "BillSeq", null));
                    //输出日志
                    ValidationErrorInfo error = new ValidationErrorInfo("", billId, entry.IndexOf(row), entry.IndexOf(row), "ExpMsgAdjust", warningContent, "例外信息调整", ErrorLevel.Error);
                    // IndexOf(row) in the Entity collection gives the row position stored in the
                    // error, which places the message on that row of the bill.
                    result.ValidationErrors.Add(error);
                }
                else if (!this.IsQtyAndDateMatch(row, objCurEntry))
                {
                    lstIllegalData.Add(row);
                    string warningContent = string.Format("单据编号为[{0}],序号为[{1}]的单据的数量或计划完工日期己发生变更!",
                        IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<string>(row, "BillNo", null),
                        IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<string>(row, "BillSeq", null));
                    //输出日志
                    ValidationErrorInfo error = new ValidationErrorInfo("", billId, entry.IndexOf(row), entry.IndexOf(row), "ExpMsgAdjust", warningContent, "例外信息调整", ErrorLevel.Error);
                    result.ValidationErrors.Add(error);
                }
                else if (!this.IsStatusMatch(row, objCurEntry))
                {
                    lstIllegalData.Add(row);
                    string warningContent = string.Format("单据编号为[{0}],序号为[{1}]的单据的业务状态不等于计划确认、下达、开工!",
                        IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<string>(row, "BillNo", null),
                        IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<string>(row, "BillSeq", null));
                    //输出日志
                    ValidationErrorInfo error = new ValidationErrorInfo("", billId, entry.IndexOf(row), entry.IndexOf(row), "ExpMsgAdjust", warningContent, "例外信息调整", ErrorLevel.Error);
                    result.ValidationErrors.Add(error);
                }
            }
            // Holds only the rejected rows; an empty list means every given row passed all three
            // checks.
            return lstIllegalData;
        }

        /// <summary>
        /// 检验辅助属性（除辅助属性字段以外的关键字段这是否与实际单据数据对应）
        /// </summary>
        /// <param name="adjRowData">例外信息单行数据</param>
        /// <param name="billRowData">对应单据行数据</param>
        /// <returns><c>true</c>关键字段匹配成功；<c>false</c>关键字段匹配失败</returns>
        private bool CheckFlexMatch(DynamicObject adjRowData, DynamicObject billRowData)
        {
            bool blRst = true;

            long materialId = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<long>(adjRowData, "MaterialId_Id", 0);
            // A missing ID reads as 0 on both sides, so two rows that both lack a material still
            // count as matching.
            if (!materialId.Equals(IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<long>(billRowData, "MaterialId_Id", 0)))
            {
                blRst = false;
            }

            // The method does not return early on a mismatch: each comparison still runs, and any
            // single difference leaves blRst false. For example, material 100 on both rows with
            // BOM 5 against BOM 6 gives false.
            if (!IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<long>(adjRowData, "BomId_Id", 0).Equals(IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<long>(billRowData, "BomId_Id", 0)))
            {
                blRst = false;
            }

            // Reads MTONO from the adjustment row and mtono from the entry row. string.Equals
            // compares ordinally and case-sensitively and treats two nulls as equal, so "MTO01"
            // against "mto01" fails.
            if (!string.Equals(IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<string>(adjRowData, "MTONO", null), IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<string>(billRowData, "mtono", null)))
            {
                blRst = false;
            }
            return blRst;
        }

        /// <summary>
        /// 检验数量和计划完工日期
        /// </summary>
        /// <param name="adjRowData">例外信息单行数据</param>
        /// <param name="billRowData">对应单据行数据</param>
        /// <returns><c>true</c>数量完工日期等于单据行数据；<c>false</c>数量完工日期不等于单据行数据</returns>
        private bool IsQtyAndDateMatch(DynamicObject adjRowData, DynamicObject billRowData)
        {
            bool blRst = true;

            decimal orderQtyDV = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<decimal>(adjRowData, "BaseBusinessQty", 0);
            // Compares the adjustment row's BaseBusinessQty with the entry's BaseUnitQty.
            // decimal.Equals compares by value, so 10.0 and 10.00 match, while 10 and 10.5 do not.
            if (!orderQtyDV.Equals(IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<decimal>(billRowData, "BaseUnitQty", 0)))
            {
                blRst = false;
            }

            DateTime planFinishDateDV = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<DateTime>(adjRowData, "PlanFinishDate", default(DateTime));
            // DateTime.Equals compares ticks, so the same day with a different time of day counts
            // as a change. A date missing on both rows reads as default(DateTime) and matches.
            if (!planFinishDateDV.Equals(IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<DateTime>(billRowData, "PlanFinishDate", default(DateTime))))
            {
                blRst = false;
            }

            return blRst;
        }

        /// <summary>
        /// 检验业务状态
        /// </summary>
        /// <param name="adjRowData">例外信息单行数据</param>
        /// <param name="billRowData">对应单据行数据</param>
        /// <returns><c>true</c>业务状态符合要求；<c>false</c>业务状态不符合要求</returns>
        private bool IsStatusMatch(DynamicObject adjRowData, DynamicObject billRowData)
        {
            bool blRst = true;
            //只有计划确认、下达、开工的单据可以调整
            HashSet<string> hashMatchStatus = new HashSet<string> { "2", "3", "4" };
            // Only the document entry's Status is read; the adjustment row plays no part in this
            // check.
            string productTaskStatus = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<string>(billRowData, "Status", null);
            // A null Status is not in the set, so that row fails. Any value other than the exact
            // strings "2", "3" or "4" also fails, for example "5" or " 2".
            if (!hashMatchStatus.Contains(productTaskStatus))
            {
                blRst = false;
            }
            return blRst;
        }
    }
}
