/*
 * Gives expressions a zero-argument function that answers whether the current bill has been
 * pushed. It passes the active model, business info and row to the IExprFuncService the model
 * provides. Its preload step asks for the first field key of every entity.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.Core.Metadata.Expression.FuncDefine
{
    [Serializable]
    public class IsPushFuncDefine : AbstractFuncDefine
    {
        public IsPushFuncDefine()
            : base()
        {
        }

        public IsPushFuncDefine(object obj)
        {
            m_obj = obj;
        }

        public IsPushFuncDefine(Context ctx, object obj)
        {
            m_ctx = ctx;
            m_obj = obj;
        }

        public IsPushFuncDefine(Context ctx, IDictionary<string, object> obj)
        {
            this.m_ctx = ctx;
            this.m_objV2 = obj;
        }

        public override IFuncDefine GetFunctionDefine(Context ctx, object obj)
        {
            return new IsPushFuncDefine(ctx, obj);
        }

        public override IFuncDefine GetFunctionDefineV2(Context ctx, IDictionary<string, object> obj)
        {
            return new IsPushFuncDefine(ctx, obj);
        }

        /// <summary>
        /// 预加载所有单据体主键
        /// </summary>
        public override List<string> GetPreparePropertys(FuncParameter param)
        {
            List<string> list = new List<string>();
            BusinessInfo businessInfo = param.businessInfo;
            foreach (Entity entity in businessInfo.Entrys)
            {
                // Entities without fields are skipped, so three entities, one with no fields,
                // yield two keys.
                if (entity.Fields.Count > 0)
                {
                    list.Add(entity.Fields[0].Key);
                }
            }
            return list;
        }

        private bool IsPush()
        {
            IDictionary<string, object> obj = null;
            // The V2 dictionary wins; otherwise the plain object must itself be a string-to-object
            // dictionary holding ActiveInfo and ActiveObject.
            if (m_objV2 != null)
            {
                obj = m_objV2;
            }
            else
            {
                obj = (m_obj as IDictionary<string, object>);
            }
            BusinessInfo businessInfo = obj["ActiveInfo"] as BusinessInfo;
            IBOSDynamicRow iBOSDynamicRow = obj["ActiveObject"] as IBOSDynamicRow;
            // The service is resolved from the row's own model on each call, so the answer comes
            // from the model that owns the row.
            IDynamicFormModel model = iBOSDynamicRow.Model;
            IExprFuncService service = model.GetService<IExprFuncService>();
            return service.IsPush(model, businessInfo, iBOSDynamicRow);
        }

        public override object GetFuncDefine()
        {
            return new Func<bool>(IsPush);
        }
    }
}
