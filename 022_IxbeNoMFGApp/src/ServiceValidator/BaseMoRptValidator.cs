/*
 * Base validator for production report bills. It collects the distinct key ids of entities whose
 * source bill type property equals SrcBillTypeKeyValue, then runs a status check that subclasses
 * override. OrmKeyName, OrmSrcBillType, SrcBillTypeKeyValue and BillStatus must be set before
 * Validate is called. BillStatusMsg turns BillStatus into text through the common service.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    /// 生产报表类校验器基类
    /// </summary>
    public abstract class BaseMoRptValidator : AbstractMfgServiceValidator
    {
        /// <summary>
        /// 主键字段名
        /// </summary>
        public string OrmKeyName { get; set; }

        /// <summary>
        /// 订单状态
        /// </summary>
        public List<BOSEnums.Enu_BillStatus> BillStatus { get; set; }

        /// <summary>
        /// 用来判断是否是门户报工单
        /// </summary>
        public string OrmSrcBillType { get; set; }

        /// <summary>
        /// 门户报工单KeyValue
        /// </summary>
        public string SrcBillTypeKeyValue { get; set; }

        /// <summary>
        /// 获取单据状态文本
        /// </summary>
        public List<string> BillStatusMsg
        {
            get
            {
                // Each read calls the service again, because the text is not cached.
                var service = Contracts.MFGServiceFactory.GetCommonService(base.Context);
                return service.GetBillStatusMsg(BillStatus);
            }
        }

        /// <summary>
        /// 单据主键ID，用于后续查询
        /// </summary>
        protected List<long> lstRptKeyId { get; set; }

        /// <summary>
        /// 校验逻辑入口
        /// </summary>
        /// <param name="dataEntities"></param>
        /// <param name="validateContext"></param>
        /// <param name="ctx"></param>
        public override void Validate(
            ExtendedDataEntity[] dataEntities
            , ValidateContext validateContext
            , Context ctx)
        {
            base.Validate(dataEntities, validateContext, ctx);
            // Strings are compared with ==, which is case-sensitive. A missing source type reads
            // as null, so a null SrcBillTypeKeyValue selects entities that lack it. Missing keys
            // read as 0, and duplicates collapse. Example: matching entities with keys 5, 5 and 7
            // give [5, 7].
            lstRptKeyId = dataEntities
                .Where(w => w.DataEntity.GetDynamicObjectItemValue<string>(OrmSrcBillType, null) == SrcBillTypeKeyValue) 
                .Select(e => e.DataEntity.GetDynamicObjectItemValue<long>(OrmKeyName, 0))
                .Distinct().ToList();
            if (lstRptKeyId == null || lstRptKeyId.Count <= 0)
            {
                return;
            }
            // ValidateStatus runs only when at least one bill status is configured, and BillStatus
            // must not be null at this point.
            if (BillStatus.Count > 0 && lstRptKeyId.Count > 0)
            {
                ValidateStatus();
            }
        }

        /// <summary>
        /// 单据状态检查
        /// </summary>
        /// <returns></returns>
        public virtual void ValidateStatus()
        {
        }
    }
}
