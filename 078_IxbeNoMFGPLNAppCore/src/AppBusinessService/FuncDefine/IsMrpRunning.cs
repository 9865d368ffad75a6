/*
 * Provides an expression function that reports whether an MRP run is in progress by checking
 * T_MRP_MRPTABLEMANAGE for a row with FISUSED set to '1'. GetFunctionDefine creates an instance
 * bound to the context and object it is given. That instance's GetFuncDefine returns a Func<bool>
 * over its own state, and GetPreparePropertys asks for the first field key of each entity that has
 * fields.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using System;
using System.Collections.Generic;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace IxbeNo.MFG.PLN.App.Core.AppBusinessService.FuncDefine
{
    /// <summary>
    /// MRP是否正在计算
    /// </summary>
    [Serializable]
    public class IsMrpRunning : AbstractFuncDefine
    {
        public IsMrpRunning() : base() { }

        public IsMrpRunning(Context ctx, object obj)
        {
            m_ctx = ctx;
            m_obj = obj;
        }

        public override IFuncDefine GetFunctionDefine(Context ctx, object obj)
        {
            return new IsMrpRunning(ctx, obj);
        }

        public override List<string> GetPreparePropertys(FuncParameter param)
        {
            List<string> propertys = new List<string>();
            BusinessInfo info = param.businessInfo;
            foreach (Entity entity in info.Entrys)
            {
                if (entity.Fields.Count > 0)
                {
                    propertys.Add(entity.Fields[0].Key);
                }
            }
            return propertys;
        }

        /// <summary>
        /// 重写 GetFuncDefine 方法,返回判断MRP是否执行中的Func<bool>委托
        /// </summary>
        /// <returns></returns>
        public override object GetFuncDefine()
        {
            //GetIsMrpRunning方法必须是返回bool类型
            Func<bool> converter = GetIsMrpRunning;
            return converter;
        }

        /// <summary>
        /// 判断MRP是否执行中
        /// </summary>
        /// <returns></returns>
        private bool GetIsMrpRunning()
        {
            bool isMrpRunning = false;
            // m_obj must be a dictionary holding an IBOSDynamicRow under "ActiveObject"; otherwise
            // the as-casts yield null and reading Model throws.
            IBOSDynamicRow rows = (m_obj as IDictionary<string, object>)["ActiveObject"] as IBOSDynamicRow;
            IDynamicFormModel model = rows.Model;
            string formSql = " SELECT TOP 1 1 FROM T_MRP_MRPTABLEMANAGE WHERE FISUSED='1' ";
            // The model's context is used for the query, and any result above zero counts as
            // running.
            int exSqlCount = DBUtils.ExecuteScalar<int>(model.Context, formSql, 0);
            isMrpRunning = exSqlCount > 0 ? true : false;
            return isMrpRunning;
        }
    }
}
