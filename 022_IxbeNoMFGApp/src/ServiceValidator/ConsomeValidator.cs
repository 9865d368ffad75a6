/*
 * Blocks unaudit of a bill when any of its entry rows has its Consome value set to "1". For each
 * bill held by the base validator, it scans the entry collection named by FEntryEntityKey and
 * lists the 1-based positions of the flagged rows. It then reports one fatal error per bill
 * through AddErrorInfo.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    /// 分录已发生消耗汇总时，不允许反审核
    /// </summary>
    public class ConsomeValidator : AbstractMfgServiceValidator
    {
        /// <summary>
        /// The key defaults to "FEntity" unless the caller sets another entry key.
        /// </summary>
        private string _fEntryEntityKey = "FEntity";

        /// <summary>
        /// FEntryEntityKey
        /// </summary>
        public string FEntryEntityKey
        {
            get { return _fEntryEntityKey; }
            set { _fEntryEntityKey = value; }
        }

        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            base.Validate(dataEntities, validateContext, ctx);
            EntryEntity entryEntity = this.GetEntity(FEntryEntityKey, validateContext.BusinessInfo) as EntryEntity;
            // When the key does not resolve to an entry entity, the check is skipped and no error
            // is raised.
            if (entryEntity == null)
            {
                return;
            }
            if (ListUtils.IsEmpty(curDataEntities))
            {
                return;
            }
            List<string> rowIndexs = new List<string>();
            foreach (var curDataEntity in curDataEntities)
            {
                string billNo = curDataEntity.BillNo;
                // The form name is read in the current user's locale.
                string formName = vContext.BusinessInfo.GetForm().Name[this.Context.UserLocale.LCID];
                DynamicObjectCollection entryDatas = curDataEntity[entryEntity.EntryName] as DynamicObjectCollection;
                // A missing Consome value is read as "0", so only rows that explicitly hold "1"
                // are flagged.
                var entity = entryDatas.Where(x => x.GetDynamicObjectItemValue<string>("Consome", "0") == "1").ToList();
                if (entity != null && entity.Count > 0)
                {
                    entity.ForEach(x =>
                    {
                        // Each position is the row's index in the collection plus one; for
                        // example, flagged rows at indexes 0 and 2 give "[1],[3]".
                        rowIndexs.Add(string.Format("[{0}]", entryDatas.IndexOf(x) + 1));
                    });
                    AddErrorInfo(vContext, curDataEntity.DataEntity, curDataEntity.DataEntityIndex,
                            string.Format(ResManager.LoadKDString("单据编号为{0}的{1}分录{2}已发生消耗汇总，反审核不成功!","015064000012528",SubSystemType.MFG),
                            billNo, formName, string.Join(",", rowIndexs)));
                    // The list is cleared after each bill so that the next bill's message lists
                    // only its own rows.
                    rowIndexs.Clear();
                }
            }
        }

        /// <summary>
        /// Builds a fatal error pinned to the FConsome field and keyed by the bill id as text, at
        /// the bill's index in the data package, titled with the localized consumption-summary
        /// label.
        /// </summary>
        private void AddErrorInfo(ValidateContext validateContext, DynamicObject billData, int dataEntityIndex, string errMessage)
        {
            long fbillId = billData.GetDynamicObjectItemValue<long>("Id", 0);
            validateContext.AddError(billData, new ValidationErrorInfo(
                "FConsome",
                fbillId.ToString(),// 当前行主键内码
                dataEntityIndex,                                        // 当前行所在单据数据包的索引
                0,
                fbillId.ToString(),
                errMessage,                                  // 错误消息
                ResManager.LoadKDString("消耗汇总","015064000012529",SubSystemType.MFG), ErrorLevel.FatalError)); // 错误级别
        }
    }
}
