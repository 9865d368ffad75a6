/*
 * Declares two attribute-registration calls: one for ordinary fields that takes no argument, and
 * one that is handed the ProxyField whose attributes it registers.
 */
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.SyveDor;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.AttributeBinding
{
    public interface IAtrributeBinding
    {
        /// <summary>
        /// 注册普通字段属性
        /// </summary>
        void RegistFieldAttribute();

        /// <summary>
        /// 注册代理字段(业务对象或全局业务对象)属性
        /// </summary>
        void RegistProxyFieldAttribute(ProxyField proxyField);
    }
}
