/*
 * Gives static access to the bill data template service: saving and updating template data
 * packets, renaming a template, marking one as the default for a form, and loading one by key or
 * loading the default. Each method gets an IBillDataTemplateService proxy for the Context,
 * forwards the call with that same Context and closes the proxy in finally. No state is kept, so
 * calls can be made in any order. The loads take a BusinessInfo and a formId and return the
 * service's DynamicObject.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.DataTemplate;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.ServiceHelper.DataTemplate
{
    /// <summary>
    /// Has no fields; the class is not declared static, but every member is static.
    /// </summary>
    public class BillDataTemplateServiceHelper
    {
        /// <summary>
        /// 更新
        /// </summary>
        public static void Update(Context ctx, DynamicObject obj)
        {
            // obj goes to the service as a whole DynamicObject. Save below takes the same type
            // through a different service entry point.
            IBillDataTemplateService service = ServiceFactory.GetBillDataTemplateService(ctx);
            try {
                service.Update(ctx, obj);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据pkValue 更新模板名称
        /// </summary>
        public static void UpdateTemplateName(Context ctx, string pkValue, string newName)
        {
            // Renames by pkValue without loading the template here first; newName is not checked
            // before it is forwarded.
            IBillDataTemplateService service = ServiceFactory.GetBillDataTemplateService(ctx);
            try {
                service.UpdateTemplateName(ctx, pkValue, newName);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 设置为默认模板
        /// </summary>
        public static void SetDefaultDataTemplate(Context ctx, string pkValue, string formId)
        {
            // Both pkValue and formId are forwarded; this helper does not verify that the template
            // belongs to the form.
            IBillDataTemplateService service = ServiceFactory.GetBillDataTemplateService(ctx);
            try {
                service.SetDefaultDataTemplate(ctx, pkValue, formId);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存DynamicObject类型
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="obj">DynamicObject类型数据包</param>
        public static void Save(Context ctx, DynamicObject obj)
        {
            IBillDataTemplateService service = ServiceFactory.GetBillDataTemplateService(ctx);
            try {
                service.Save(ctx, obj);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据PKValue获取公共模板
        /// </summary>
        public static DynamicObject LoadSingleDataTemplate(Context ctx, string pkValue, BusinessInfo info, string formId)
        {
            // info and formId travel with pkValue, and the DynamicObject comes straight from the
            // service.
            IBillDataTemplateService service = ServiceFactory.GetBillDataTemplateService(ctx);
            try {
                return service.LoadSingleDataTemplate(ctx, pkValue, info, formId);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获得默认公共模板
        /// </summary>
        public static DynamicObject LoadDefaultDataTemplate(Context ctx, BusinessInfo info, string formId)
        {
            // No key is given here; the service picks the default for formId.
            IBillDataTemplateService service = ServiceFactory.GetBillDataTemplateService(ctx);
            try {
                return service.LoadDefaultDataTemplate(ctx, info, formId);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
