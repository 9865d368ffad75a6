/*
 * Default base for credit-update plug-ins, where a subclass overrides only the hooks it needs.
 * Both check methods return true and leave reason as passed in, CustomerReplace returns null, and
 * the two load hooks and PreparePropertys do nothing.
 */
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm.Business
{
    /// <summary>
    /// 更新信用信息-扩展动态账套业务服务插件
    /// </summary>
    public class AbstractCreditUpdateAmountServicePlugIn : ICreditUpdateAmountServicePlugIn
    {
        public virtual bool CheckIsNeedToCheck(Context ctx, DynamicObject dataEntity, UpdateCreditBusinessServiceMeta setting, ref string reason)
        {
            return true;
        }

        public virtual bool CheckIsNeedToUpdate(Context ctx, DynamicObject dataEntity, UpdateCreditBusinessServiceMeta setting, ref string reason)
        {
            return true;
        }

        /// <summary>
        /// Returns null here, so a caller gets no substitute object unless a subclass supplies one.
        /// </summary>
        public virtual DynamicObject CustomerReplace(Context ctx, DynamicObject dataEntity)
        {
            return null;
        }

        public virtual void BeforeLoadData(Business.Args.BeforeLoadDataArgs args)
        {
            
        }

        public virtual void BeforeLoadEntryData(Business.Args.BeforeLoadEntryDataArgs args)
        {

        }

        public virtual void PreparePropertys(List<string> fieldKeys)
        {
        }
    }
}
