/*
 * Checks the rows of an exception-message adjustment bill against the current state of the source
 * bills they point to, and splits them into rows that may proceed and rows that may not. Validator
 * first loads each referenced source bill once into DicBillData, keyed by bill Id. It then runs
 * BilllInfoIsExistsValidator and passes only the rows that survive to BillDataValidator, which
 * subclasses override with their own business checks. Both checks add FatalError entries to the
 * shared result and return the rows they reject; whatever neither rejects becomes
 * SuccessDataEnity. GetAllBillEntryRowDic maps the loaded bills' entry rows by Id for subclasses,
 * so it depends on DicBillData having been filled first.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.AdjustBillLogic.Validator
{
    /// <summary>
    /// 抽象的例外清单调整的校验类
    /// </summary>
    public class AbstractExpMsgValidator
    {
        /// <summary>
        /// 单据标识
        /// </summary>
        public string BillFormId { get; set; }
        /// <summary>
        /// 窗体上下文
        /// </summary>
        public Context Ctx { get; set; }

        /// <summary>
        /// 操作参数
        /// </summary>

        public OperateOption Operation { get; set; }
        /// <summary>
        /// 过程数据对象 key:为BillId
        /// </summary>
        public Dictionary<string, DynamicObject> DicBillData { get; set; }
        /// <summary>
        /// 分录key
        /// </summary>
        public string BillEntryKey { get; set; }

        private string billNoFormat = "单据编号:{0}";

        private string billNoAndSeqFormat = "单据编号:{0},序号:{1}";
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        public AbstractExpMsgValidator(Context ctx, string formId, string entrykey, OperateOption option)
        {
            // BillEntryKey may be null or blank; the existence check and GetAllBillEntryRowDic
            // then skip all entry-level work.
            this.BillFormId = formId;
            this.BillEntryKey = entrykey;
            this.Ctx = ctx;
            // Starts empty; Validator replaces it with freshly loaded bills on every call.
            this.DicBillData = new Dictionary<string, DynamicObject>();
            // A null option is replaced with a new OperateOption, so Operation is not null after
            // construction.
            this.Operation = option ?? OperateOption.Create();
        }

        /// <summary>
        /// 单据元数据对象
        /// </summary>
        public FormMetadata BillFormMeta
        {
            get
            {
                // Loaded from the metadata service on every access, since nothing here keeps the
                // result; the as-cast gives null if the loaded metadata is not a FormMetadata.
                return AppServiceContext.MetadataService.Load(this.Ctx, this.BillFormId, true) as FormMetadata;
            }
        }
        /// <summary>
        /// 总校验器
        /// </summary>
        /// <param name="adjustBill">调整单据</param>
        /// <param name="lstAdjustEntry">调整单据分录</param>
        /// <returns>校验结果</returns>
        public virtual IOperationResult Validator(DynamicObject adjustBill, List<DynamicObject> lstAdjustEntry)
        {
            IOperationResult result = new OperationResult();
            result.IsSuccess = true;
            // Must come before both checks, because each looks rows up in DicBillData; the
            // dictionary from an earlier call is discarded here.
            this.DicBillData = this.GetBillDataDic(lstAdjustEntry);

            List<DynamicObject> lstFilterAdjustEntry=new List<DynamicObject>();
            // Rows whose source bill or entry is gone are set aside first, so the business check
            // only sees rows whose bill Id is a key of DicBillData.
            lstFilterAdjustEntry.AddRange( this.BilllInfoIsExistsValidator(adjustBill, lstAdjustEntry, result));
           
            lstFilterAdjustEntry.AddRange(this.BillDataValidator(adjustBill, lstAdjustEntry.Except(lstFilterAdjustEntry).ToList(),result));

            // Rows rejected by either check are subtracted, and Except yields each remaining row
            // once. Example: five rows, one with a deleted bill and one with a changed quantity,
            // leave three success rows.
            result.SuccessDataEnity = lstAdjustEntry.Except(lstFilterAdjustEntry).ToList();
            return result;
        }

        /// <summary>
        /// 单据信息是否存在校验
        /// </summary>
        /// <param name="adjustBill">调整单</param>
        /// <param name="lstAdjustEntry">调整单分录对象</param>
        /// <param name="result">记录错误信息到此对象中</param>
        /// <returns></returns>
        public virtual List<DynamicObject> BilllInfoIsExistsValidator(DynamicObject adjustBill, List<DynamicObject> lstAdjustEntry, IOperationResult result)
        {
            List<DynamicObject> lstErrorData = new List<DynamicObject>();

            // 无调整行时，直接返回
            if (ListUtils.IsEmpty(lstAdjustEntry))
            {
                return lstErrorData;
            }

            // Bill Ids already reported as missing, so several rows of the same vanished bill
            // produce a single message.
            HashSet<string> setCheckedBillId = new HashSet<string>();
            // Entry Ids pooled from every loaded bill; a row's entry Id is looked up in this pool
            // rather than in its own bill's entries only.
            HashSet<string> setCheckedEntryBillId = new HashSet<string>();

            // 获取所有单据明细分录的ID  如果存在entrykey才取
            if (!ListUtils.IsEmpty(DicBillData) && !string.IsNullOrWhiteSpace(BillEntryKey))
            {
                // The entity is needed for its EntryName, the property holding the entry rows on
                // each bill object.
                Entity entity = BillFormMeta.BusinessInfo.GetEntity(BillEntryKey);

                foreach (DynamicObject billObject in DicBillData.Values)
                {
                    DynamicObjectCollection entryCol = billObject[entity.EntryName] as DynamicObjectCollection;
                    foreach (var item in entryCol)
                    {
                        setCheckedEntryBillId.Add(item["Id"].ToString());
                    }
                }
            }

            // 校验
            string adjBillId = adjustBill["Id"].ToString();

            DynamicObjectCollection dataRows = adjustBill["Entity"] as DynamicObjectCollection;
            foreach (var row in lstAdjustEntry)
            {
                // 行的单据主档内码
                string billId = DataEntityExtend.GetDynamicValue<string>(row, "BillId");
                // 单据不存在时，记录错误
                if (!DicBillData.Keys.Contains(billId))
                {
                    // A later row of a bill already reported is rejected without a new message.
                    // Example: three rows of one deleted bill give one error and three rejected
                    // rows.
                    if (setCheckedBillId.Contains(billId))
                    {
                        lstErrorData.Add(row);
                        continue;
                    }
                    setCheckedBillId.Add(billId);
                    string msg = String.Format("单据编号为[{0}]的单据己不存在!", DataEntityExtend.GetDynamicValue<string>(row, "BillNo"));
                    // The error is tied to the row's position in the adjustment bill's Entity
                    // collection, used for both row index arguments.
                    ValidationErrorInfo error = new ValidationErrorInfo("", adjBillId, dataRows.IndexOf(row), dataRows.IndexOf(row), "ExpMsgAdjust", msg, "例外信息调整", ErrorLevel.FatalError);
                    result.ValidationErrors.Add(error);
                    lstErrorData.Add(row);
                    continue;
                }
                // 行的单据分录内码
                string billEntryId = DataEntityExtend.GetDynamicValue<string>(row, "BillEId");
                //分录关键字不为空 且单据分录内码有值时
                if (!string.IsNullOrWhiteSpace(BillEntryKey) && !string.IsNullOrWhiteSpace(billEntryId) && !"0".Equals(billEntryId))
                {
                    DynamicObject billObject = DicBillData[billId];
                    // 单据分录不存在时，记录错误
                    if (!setCheckedEntryBillId.Contains(billEntryId))
                    {
                        // Reached only when BillEntryKey is set and the row carries a non-blank
                        // entry Id other than "0"; rows with an empty or "0" entry Id pass on bill
                        // existence alone.
                        string msg = String.Format("单据编号为[{0}],序号为[{1}]的单据分录己不存在!", DataEntityExtend.GetDynamicValue<string>(row, "BillNo"), DataEntityExtend.GetDynamicValue<string>(row, "BillSeq"));
                        ValidationErrorInfo error = new ValidationErrorInfo("", adjBillId, dataRows.IndexOf(row), dataRows.IndexOf(row), "ExpMsgAdjust", msg, "例外信息调整", ErrorLevel.FatalError);
                        result.ValidationErrors.Add(error);
                        lstErrorData.Add(row);
                        continue;
                    }

                }
            }


            return lstErrorData;
        }

        /// <summary>
        /// 单据据业务数据校验
        /// </summary>
        /// <param name="adjustBill">调整单</param>
        /// <param name="lstAdjustEntry">调整单分录对象</param>
        /// <param name="result">记录错误信息到此对象中</param>
        /// <returns></returns>
        public virtual List<DynamicObject> BillDataValidator(DynamicObject adjustBill, List<DynamicObject> lstAdjustEntry, IOperationResult result)
        {
            // The base version rejects nothing; subclasses override it with comparisons for their
            // bill type.
            List<DynamicObject> lstErrorData = new List<DynamicObject>();
            // 无调整行时，直接返回
            if (ListUtils.IsEmpty(lstAdjustEntry))
            {
                return lstErrorData;
            }



            return lstErrorData;
        }

        /// <summary>
        /// 根据明细集合，取单据信息
        /// </summary>
        /// <param name="lstAdjustEntry">明细行集合</param>
        /// <returns>单据信息</returns>
        public virtual Dictionary<string, DynamicObject> GetBillDataDic(List<DynamicObject> lstAdjustEntry)
        {
            Dictionary<string, DynamicObject> dicBillData = new Dictionary<string, DynamicObject>();

            if (ListUtils.IsEmpty(lstAdjustEntry))
            {
                return dicBillData;
            }

            // Distinct bill Ids, so a bill referenced by many rows is loaded once.
            List<string> billIlstBillIddList = lstAdjustEntry.Select(p => (DataEntityExtend.GetDynamicValue<string>(p, "BillId"))).Distinct().ToList();

            // 加载单据数据包
            DynamicObject[] ArrayBillObject = AppServiceContext.ViewService.Load(Ctx, billIlstBillIddList.Select(p=>((object)(p))).ToArray(), BillFormMeta.BusinessInfo.GetDynamicObjectType());

            if (!ListUtils.IsEmpty(ArrayBillObject))
            {
                // Keys come from each loaded bill's own Id, so a requested Id that the load does
                // not return has no key and counts as missing later.
                dicBillData = ArrayBillObject.ToDictionary(p => DataEntityExtend.GetDynamicValue<string>(p, "Id"));
            }

            return dicBillData;
        }

        /// <summary>
        /// Maps entry-row Id to entry row across all bills in DicBillData, or returns an empty map
        /// when no entry key is set.
        /// </summary>
        public Dictionary<string, DynamicObject> GetAllBillEntryRowDic()
        {
            Dictionary<string, DynamicObject> dicRowObject = new Dictionary<string, DynamicObject>();

            if (string.IsNullOrWhiteSpace(this.BillEntryKey))
            {
                return dicRowObject;
            }

            Entity entity = this.BillFormMeta.BusinessInfo.GetEntity(this.BillEntryKey);

            foreach (DynamicObject billObject in this.DicBillData.Values)
            {
                DynamicObjectCollection entryCol = billObject[entity.EntryName] as DynamicObjectCollection;
                foreach (var item in entryCol)
                {
                    // Indexer assignment means a repeated Id keeps the last row instead of
                    // throwing.
                    dicRowObject[item["Id"].ToString()]=item;
                   
                }
            }

            return dicRowObject;
        }

        

    }
}
