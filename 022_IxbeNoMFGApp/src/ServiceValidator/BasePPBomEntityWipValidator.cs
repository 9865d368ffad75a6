/*
 * Collects the distinct positive values of a configured key field from the validated entities and
 * passes them to a subclass hook. Validate runs the base setup and fills lstKeyId. It calls
 * ValidatePPBomEntityWip only when at least one id was found.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.Validation;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.App.Core;


namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    /// BasePPBomEntityWIP验证器基类,当源单分录要求启用BasePPBomEntityWIP后使用的验证器
    /// </summary>
    public abstract class BasePPBomEntityWipValidator : AbstractMfgServiceValidator
    {
        /// <summary>
        /// 当前单据的Orm键是否为指向BasePPBomEntryid
        /// 例如:bd_mutbdlist对应的是MutBdId
        /// </summary>
        public bool IsPpbomEntryId { get; set; }

        /// <summary>
        /// 当前单据的Orm键是否为指向BasePPBomEntryid
        /// 例如:bd_mutbdlist对应的是MutBdId
        /// </summary>
        public string OrmKeyName { get; set; }

        /// <summary>
        /// Distinct key ids above zero, which subclasses read inside ValidatePPBomEntityWip.
        /// </summary>
        protected List<long> lstKeyId { get; set; }

        /// <summary>
        /// 执行服务校验器校验
        /// </summary>
        /// <param name="dataEntities">数据包,包含了从前端传到后台的全部数据</param>
        /// <param name="validateContext">校验上下文，校验阶段，校验方案执行时的临时用变量</param>
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            //base中会设置 当前业务对象信息
            base.Validate(dataEntities, validateContext, ctx);
            // With no key name there is nothing to read, so no subclass check runs.
            if (string.IsNullOrWhiteSpace(OrmKeyName))
            {
                return;
            }
            // Entities whose key is missing or zero are dropped; e.g. the values 5, 0, 5 and 8
            // yield [5, 8].
            lstKeyId =
                dataEntities.Where(e => e.DataEntity.GetDynamicObjectItemValue(OrmKeyName, 0L) > 0L)
                    .Select(e => e.DataEntity.GetDynamicObjectItemValue(OrmKeyName, 0L)).Distinct().ToList();
            if (lstKeyId == null || lstKeyId.Count <= 0)
            {
                return;
            }
            if (lstKeyId.Count <= 0) return;
            ValidatePPBomEntityWip();
        }

        protected virtual void ValidatePPBomEntityWip()
        {
        }

    }
}
