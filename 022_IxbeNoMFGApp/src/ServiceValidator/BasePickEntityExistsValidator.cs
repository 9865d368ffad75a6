/*
 * Base validator that gathers the distinct key ids of entities whose source bill type property
 * equals SrcBillTypeKeyValue. If any are found, it calls ValidatePickEntityExists, which
 * subclasses override to check their entry rows. Unlike the report validator base, it has no
 * status list and returns right after the base call when OrmKeyName is blank.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    /// 领料分录存在检查基类
    /// </summary>
    public abstract class BasePickEntityExistsValidator : AbstractMfgServiceValidator
    {
        /// <summary>
        /// 主键字段名
        /// </summary>
        public string OrmKeyName { get; set; }

        /// <summary>
        /// 单据主键ID，用于后续查询
        /// </summary>
        protected List<long> lstKeyId { get; set; }

        /// <summary>
        /// 门户报工单KeyValue
        /// </summary>
        public string SrcBillTypeKeyValue { get; set; }

        /// <summary>
        /// 用来判断是否是门户报工单
        /// </summary>
        public string OrmSrcBillType { get; set; }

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
            // A blank OrmKeyName leaves lstKeyId as it was, and the entry check does not run.
            if (string.IsNullOrWhiteSpace(OrmKeyName))
            {
                return;
            }
            // Strings are compared with ==, which is case-sensitive. Entities without a key
            // contribute 0, so the list can contain 0, and the check still runs for it.
            lstKeyId = dataEntities
                .Where(w => w.DataEntity.GetDynamicObjectItemValue<string>(OrmSrcBillType, null) == SrcBillTypeKeyValue)
                        .Select(e => e.DataEntity.GetDynamicObjectItemValue<long>(OrmKeyName, 0))
                        .Distinct().ToList();
            if (lstKeyId == null || lstKeyId.Count <= 0)
            {
                return;
            }
            if (lstKeyId.Count > 0)
            {
                ValidatePickEntityExists();
            }
        }

        /// <summary>
        /// 单据明细查询检查
        /// </summary>
        /// <returns></returns>
        protected virtual void ValidatePickEntityExists()
        {
        }
    }
}
