/*
 * Picks out the validated entities whose source bill type field equals a configured value,
 * collects their distinct key ids, and passes control to a subclass status check. Subclasses set
 * OrmKeyName, OrmSrcBillType, SrcBillTypeKeyValue and BillStatus before Validate runs. Validate
 * fills lstFeedKeyId and then calls the ValidateStatus hook.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Validation;
using IxbeNo.MFG.Contracts;
using Kingdee.BOS;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    /// 翻单验证器基类
    /// </summary>
    public abstract class BaseFeedValidator : AbstractMfgServiceValidator
    {
        /// <summary>
        /// 保存数据包的ORM主键名
        /// </summary>
        public string OrmKeyName { get; set; }

        /// <summary>
        /// 工单状态
        /// </summary>
        public List<BOSEnums.Enu_BillStatus> BillStatus { get; set; }

        /// <summary>
        /// 源单类型ormKey
        /// </summary>
        public string OrmSrcBillType { get; set; }

        /// <summary>
        /// 源单类型Value
        /// </summary>
        public string SrcBillTypeKeyValue { get; set; }

        protected List<string> BillStatusMsg
        {
            // The common service recomputes this on every read, so it always follows the current
            // BillStatus list.
            get { return MFGServiceFactory.GetCommonService(Context).GetBillStatusMsg(BillStatus); }
        }

        /// <summary>
        /// Distinct key ids of the matching entities, filled by Validate before ValidateStatus
        /// runs.
        /// </summary>
        protected List<long> lstFeedKeyId { get; set; }

        /// <summary>
        /// 执行服务校验器校验
        /// </summary>
        /// <param name="dataEntities">数据包,包含了从前端传到后台的全部数据</param>
        /// <param name="validateContext">校验上下文，校验阶段，校验方案执行时的临时用变量</param>
        /// <param name="ctx">上下文,包含了当前的用户环境如当前组织Id等信息</param>
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            //base中会设置 当前业务对象信息
            base.Validate(dataEntities, validateContext, ctx);
            // The match is plain string equality, so case must agree; e.g. key ids 101, 101 and
            // 102 where only the first two match give [101].
            lstFeedKeyId =
                dataEntities.Where(w => w.DataEntity.GetDynamicObjectItemValue(OrmSrcBillType, (string)null) == SrcBillTypeKeyValue)
                    .Select(e => e.DataEntity.GetDynamicObjectItemValue(OrmKeyName, 0L)).Distinct().ToList();
            if (lstFeedKeyId == null || lstFeedKeyId.Count <= 0)
            {
                return;
            }
            // An empty BillStatus list leaves no status to check, so the hook is skipped.
            if (BillStatus.Count <= 0 || lstFeedKeyId.Count <= 0) return;
            ValidateStatus();
        }

        public virtual void ValidateStatus()
        {

        }
    }
}
