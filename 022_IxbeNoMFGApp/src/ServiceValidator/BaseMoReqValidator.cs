/*
 * Base for the material requisition validators: Validate gathers the distinct production order
 * entry ids named by OrmMoEntityId into lstMoEntityId, then calls each status hook whose setting
 * is filled in. The hooks are empty here, so a subclass overrides the ones it needs and reads
 * lstMoEntityId and the Msg properties inside them. The settings must be assigned before Validate
 * runs, because they decide which hooks fire. The Msg properties turn the same settings into
 * display text through the common service.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Util;
using IxbeNo.MFG.Common.BusinessEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Contracts;
using Enu_BillStatus = Kingdee.BOS.Core.Enums.BOSEnums.Enu_BillStatus;
using Enu_CancelStatus = Kingdee.BOS.Core.Enums.BOSEnums.Enu_CancelStatus;
using Enu_MOREQ_Status = IxbeNo.Core.MFG.EnumConst.Enums.Enu_MOREQ_Status;

namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    /// 生产领料申请单/委外领料申请单校验器基类
    /// </summary>
    public abstract class BaseMoReqValidator : AbstractMfgServiceValidator
    {
        // 是否校验是委外领料单
        public bool IsValiOptPickMtrl { set; get; }

        /// <summary>
        /// Hooks run in a fixed order: bill status, cancel status, outsourced-pick bill type, entry
        /// status, then suspend. A null entity array stops before any hook runs, and so does an
        /// empty id list when OrmMoEntityId is set.
        /// </summary>
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            base.Validate(dataEntities, validateContext, ctx);
            if (dataEntities == null)
            {
                return;
            }
            // When OrmMoEntityId is blank, no ids are gathered and lstMoEntityId keeps whatever it
            // held, yet the hooks still run, so an override should not count on the list being
            // filled in that case.
            if (!string.IsNullOrWhiteSpace(OrmMoEntityId))
            {
                // Distinct collapses rows that point at the same order entry, so three rows citing
                // entries 5, 5 and 9 give the list [5, 9].
                this.lstMoEntityId = dataEntities.Select(e => e.DataEntity.GetDynamicObjectItemValue<long>(OrmMoEntityId)).Distinct().ToList();
                if (this.lstMoEntityId == null || this.lstMoEntityId.Count <= 0)
                {
                    return;
                }
            }
            if (MoStatus != null && MoStatus.Count > 0)
            {
                ValidateBillStatus();
            }
            if (MoCancelStatus != null && MoCancelStatus.Count > 0)
            {
                ValidateCancelStatus();
            }

            if (IsValiOptPickMtrl)
            {
                this.ValidateBillTypeIsOptPickMtrl();
            }

            if (MoEntityStatus != null && MoEntityStatus.Count > 0)
            {
                ValidateEntityStatus();
            }

            // Suspend is an int and starts at 0, so this hook runs by default; only a value other
            // than 0 or 1, such as -1, turns it off.
            if (Suspend == 0 || Suspend == 1)
            {
                ValidateEntitySuspendStatus();
            }
        }

        /// <summary>
        /// 校验生产订单状态
        /// </summary>
        public virtual void ValidateBillStatus() { }

        /// <summary>
        /// 校验作废状态
        /// </summary>
        public virtual void ValidateCancelStatus() { }

        /// <summary>
        /// 校验状态以及 工单标识
        /// </summary>
        public virtual void ValidateEntityStatus() { }

        /// <summary>
        /// 挂起
        /// </summary>
        public virtual void ValidateEntitySuspendStatus() { }

        /// <summary>
        /// 校验单据类型是否是委外领料单
        /// </summary>
        public virtual void ValidateBillTypeIsOptPickMtrl() { }

        /// <summary>
        /// 生产订单实体信息Orm键名
        /// </summary>
        public string OrmMoEntityId { get; set; }

        /// <summary>
        /// 所选行
        /// </summary>
        public IEnumerable<ListSelectedRow> SelectRows { set; get; }

        /// <summary>
        /// 事务模式下的生产订单状态
        /// </summary>
        public List<Enu_BillStatus> MoStatus { get; set; }

        /// <summary>
        /// 事务模式下的生产订单作废状态
        /// </summary>
        public List<Enu_CancelStatus> MoCancelStatus { get; set; }

        /// <summary>
        /// 生产订单/委托加工订单行状态
        /// </summary>
        public List<Enu_MOREQ_Status> MoEntityStatus { set; get; }

        /// <summary>
        /// 计划订单下达状态
        /// </summary>
        public int Suspend { set; get; }

        protected List<string> MoStatusMsg
        {
            get
            {
                // Built anew through the common service on each read, from the current MoStatus
                // list; the two properties below work the same way for their own lists.
                return MFGServiceFactory.GetCommonService(this.Context).GetBillStatusMsg(this.MoStatus);
            }
        }

        protected List<string> MoCancelStatusMsg
        {
            get
            {
                return MFGServiceFactory.GetCommonService(this.Context).GetBillCancelStatusMsg(this.MoCancelStatus);
            }
        }

        protected List<string> MoEntityStatusMsg
        {
            get
            {
                return MFGServiceFactory.GetCommonService(this.Context).GetMoEntityStatusMsg(this.MoEntityStatus);
            }
        }

        protected string SuspendMsg
        {
            get
            {
                // Any non-zero Suspend, not just 1, yields the not-suspended text; only 0 yields
                // the suspended text.
                if (Suspend != 0)
                {
                    return ResManager.LoadKDString("非挂起", "015064000001282", SubSystemType.MFG);
                }
                else
                {
                    return ResManager.LoadKDString("挂起", "015064000002255", SubSystemType.MFG);
                }
            }
        }

        protected List<long> lstMoEntityId { get; set; }

        /// <summary>
        /// Loads the bill type parameters of each id under MoBillTypeParaSetting with one call per
        /// id and keys the result by that id; a null or empty list returns an empty dictionary.
        /// </summary>
        protected virtual Dictionary<string, DynamicObject> CreateBillTypeDicCache(List<string> lstBillTypeId)
        {
            Dictionary<string, DynamicObject> dicBillTypeCache = new Dictionary<string, DynamicObject>();
            // 根据ID组装数据字典
            if (ListUtils.IsEmpty(lstBillTypeId))
            {
                return dicBillTypeCache;
            }

            DynamicObject BillTypeInfo;

            foreach (var Id in lstBillTypeId)
            {
                BillTypeInfo = AppServiceContext.BusinessDataService.LoadBillTypePara(Context, "MoBillTypeParaSetting", Id, true);

                // Ids must be distinct, since Dictionary.Add throws on a repeated key.
                dicBillTypeCache.Add(Id, BillTypeInfo);
            }

            return dicBillTypeCache;
        }
    }
}
