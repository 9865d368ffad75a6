/*
 * Exposes dynamic-form operations over WebApi. Each method forwards its arguments unchanged to the
 * matching WebApiServiceCall method, together with the Context stored in
 * KDContext.Session.AppContext. Nothing is validated, converted or cached here; each result or
 * exception comes back as WebApiServiceCall produces it. That Context is set by
 * AuthService.ValidateLoginInfo or ValidateUserToken, so one of them must have run in the same
 * session before any call here. formid names the target form, and data is the request body passed
 * through as text.
 */
using System;
using System.Collections.Generic;

using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceFacade.KDServiceFx;
using Kingdee.BOS.WebApi.ForgaldeRo;

namespace Kingdee.BOS.WebApi.ServicesStub
{
    /// <summary>
    /// 提供WebAPI所调用的业务服务。
    /// </summary>
    public class DynamicForgaldeRo : KDBaseService
    {
        public DynamicForgaldeRo(KDServiceContext context) : base(context) { }

        // 动态表单操作
        public object ExcuteOperation(string formid, string opNumber, string data)
        {
            // opNumber selects the operation, so this covers operations that have no dedicated
            // method below.
            return WebApiServiceCall.Execute(this.KDContext.Session.AppContext, formid, opNumber, data);
        }

        public object Save(string formid, string data)
        {
            return WebApiServiceCall.Save(this.KDContext.Session.AppContext, formid, data);
        }
        public object BatchSave(string formid, string data)
        {
            return WebApiServiceCall.BatchSave(this.KDContext.Session.AppContext, formid, data);
        }
        public object Audit(string formid, string data)
        {
            return WebApiServiceCall.Audit(this.KDContext.Session.AppContext, formid, data);
        }
        public object Delete(string formid, string data)
        {
            return WebApiServiceCall.Delete(this.KDContext.Session.AppContext, formid, data);
        }
        public object UnAudit(string formid, string data)
        {
            return WebApiServiceCall.UnAudit(this.KDContext.Session.AppContext, formid, data);
        }
        public object Submit(string formid, string data)
        {
            return WebApiServiceCall.Submit(this.KDContext.Session.AppContext, formid, data);
        }
        public object View(string formid, string data)
        {
            return WebApiServiceCall.View(this.KDContext.Session.AppContext, formid, data);
        }
        public object StatusConvert(string formid, string data)
        {
            return WebApiServiceCall.StatusConvert(this.KDContext.Session.AppContext, formid, data);
        }
        /// <summary>
        /// Takes no formid; only data is forwarded, and the result is returned as a list of rows,
        /// each a list of values.
        /// </summary>
        public List<List<object>> ExecuteBillQuery(string data)
        {
            return WebApiServiceCall.ExecuteBillQuery(this.KDContext.Session.AppContext, data);
        }
        public object Draft(string formid, string data)
        {
            return WebApiServiceCall.Draft(this.KDContext.Session.AppContext, formid, data);
        }
        /// <summary>
        /// Like ExecuteBillQuery, only data is forwarded with the session Context.
        /// </summary>
        public object LoadSysParameter(string data)
        {
            return WebApiServiceCall.LoadSysParameter(this.KDContext.Session.AppContext, data);
        }
    }
}
