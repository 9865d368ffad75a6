/*
 * Base for PPBom validators: Validate reads the ids named by OrmKeyName from the entities into
 * lstKeyId, then calls the ValidateStatus hook that subclasses override. BillStatus and
 * BillStatusMsg give the statuses to check and their display text. On the Save operation, only
 * rows chosen by the header's DocumentStatus or by a dirty-row map taken from the operation option
 * are kept.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Util;
using IxbeNo.MFG.Common.BusinessEntity;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Contracts;
using Enu_BillStatus = Kingdee.BOS.Core.Enums.BOSEnums.Enu_BillStatus;

namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    /// BOM单校验基类
    /// </summary>
    public abstract class BasePPBomValidator : AbstractMfgServiceValidator
    {
        public List<Enu_BillStatus> BillStatus { get; set; }

        /// <summary>
        /// 是否来时生产订单分录
        /// </summary>
        public bool IsFromMoEntityId { get; set; }

        public string OrmKeyName { get; set; }

        public List<string> BillStatusMsg
        {
            get
            {
                return MFGServiceFactory.GetCommonService(this.Context).GetBillStatusMsg(this.BillStatus);
            }
        }

        protected List<long> lstKeyId { get; set; }

        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            base.Validate(dataEntities, validateContext, ctx);
            if (string.IsNullOrWhiteSpace(OrmKeyName)
                || dataEntities == null)
            {
                return;
            }

            // An unset or empty BillStatus is replaced with a one-item list of Enu_BillStatus.C,
            // so from here on the list is never empty when ValidateStatus runs.
            if (this.BillStatus == null || this.BillStatus.Count <= 0)
            {
                this.BillStatus = new List<Enu_BillStatus>();
                this.BillStatus.Add(Enu_BillStatus.C);
            }

            if (validateContext.OperationNumber == "Save")// 批量保存情况下需要根据此规则处理参数
            {
                // 从单据转换过程中拿到对应单据体行的修改标记数据
                var dataDirtyTagList = this.GetDirtyRowDic();

                // A row is kept when its parent object has DocumentStatus 'Z' or its Id is a key
                // of the dirty-row map; the map's bool values are not read. With a header of
                // another status and map keys {12}, rows 11 and 12 keep only 12.
                var querySet = dataEntities
                    .Where(w => ((DynamicObject)w.DataEntity.Parent)
                     .GetDynamicObjectItemValue<char>("DocumentStatus") == 'Z'
                     || (dataDirtyTagList.Any(k => k.Key == w.DataEntity.GetDynamicObjectItemValue<long>("Id"))));

                this.lstKeyId = querySet.Select(e => e.DataEntity.GetDynamicObjectItemValue<long>(this.OrmKeyName)).ToList().Distinct().ToList();
            }
            else
            {
                this.lstKeyId = dataEntities.Select(e => e.DataEntity.GetDynamicObjectItemValue<long>(this.OrmKeyName)).Distinct().ToList();
            }

            if (this.lstKeyId == null || this.lstKeyId.Count <= 0)
            {
                return;
            }

            if (this.BillStatus.Count > 0 && this.lstKeyId.Count > 0)
            {
                ValidateStatus();
            }
        }

        /// <summary>
        /// Reads the DataDirtyTagList variable from Option and never returns null: a missing Option
        /// or variable gives an empty map, which on Save leaves only rows under a 'Z' header.
        /// </summary>
        protected virtual Dictionary<long, bool> GetDirtyRowDic()
        {
            Dictionary<long, bool> dicRowDirtyTag = null;

            if (this.Option != null)
            {
                this.Option.TryGetVariableValue("DataDirtyTagList", out dicRowDirtyTag);
            }

            if (dicRowDirtyTag == null)
            {
                dicRowDirtyTag = new Dictionary<long, bool>();
            }

            return dicRowDirtyTag;
        }

        protected virtual void ValidateStatus() { }
    }
}
