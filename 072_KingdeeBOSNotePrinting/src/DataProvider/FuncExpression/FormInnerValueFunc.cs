/*
 * Implements the FormInnerValue formula, which reads an entity's sequence number or entry primary
 * key from the bill's runtime object. The factory supplies the bill context through
 * InitRuntimeArgs. The delegate from GetFuncDelegate takes an entity key and a field key, maps
 * them to the property name used on the bill object, and returns that property's value or null.
 */
using IronPython.Compiler.Ast;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using static Kingdee.BOS.NotePrinting.DataProvider.Query.BillDataSource;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.DataProvider.FuncExpression
{
    /// <summary>
    /// 获取单据体内部值
    /// </summary>
    /// <remarks>获取单据体序号、单据体主键</remarks>
    /// <example>
    /// FormInnerValue('FEntity','FSeq')
    /// </example>
    internal class FormInnerValueFunc : AbstractFunc
    {
        /// <summary>
        /// 运行时数据上下文
        /// </summary>
        BillFuncExpressionContext ExpContext;

        /// <summary>
        /// 获取公式关键字
        /// </summary>
        /// <returns>公式名称</returns>
        public override string GetFunctionKey()
        {
            return "FormInnerValue";
        }

        /// <summary>
        /// 创建函数实例
        /// </summary>
        /// <returns>函数实例</returns>
        public override AbstractFunc CreateNewInstance()
        {
            return new FormInnerValueFunc();
        }

        public override List<string> GetRefFields(IList<Arg> walkArgs)
        {
            if (walkArgs.Count <= 1)
            {
                return null;
            }
            // The second argument is reported as the referenced field when it is a literal; the
            // entity key in the first argument is not reported.
            var walkArg = walkArgs[1];
            if (walkArg == null)
            {
                return null;
            }
            var constExp = walkArg.Expression as ConstantExpression;
            if (constExp == null)
            {
                return null;
            }
            return new List<string>() { ObjectUtils.Object2String(constExp.Value).Trim() };
        }
        
        public override void InitRuntimeArgs(object[] args)
        {
            if (args == null || args.Length <= 0)
            {
                return;
            }
            // A context of any other type leaves ExpContext null.
            ExpContext = args[0] as BillFuncExpressionContext;
        }

        /// <summary>
        /// 公式实现者方法
        /// </summary>
        /// <returns>公式实际执行方法</returns>
        public override object GetFuncDelegate()
        {
            return new Func<string, string, object>(GetFormInnerValue);
        }

        /// <summary>
        /// 公式实现
        /// </summary>
        private object GetFormInnerValue(string entitykey, string fieldKey)
        {
            object result = null;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(entitykey) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldKey))
            {
                return result;
            }

            // Both keys are trimmed so padded literals such as ' FSeq ' still match metadata keys.
            entitykey = entitykey.Trim();
            fieldKey = fieldKey.Trim();
            Entity entity = ExpContext.BillBusinessInfo.GetEntity(entitykey);
            // An entity key unknown to the bill's metadata returns null.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(entity))
            {
                return result;
            }

            string tmpKey = string.Empty;
            // Matching ignores case. A sequence field is stored as entity key, underscore, field
            // key, so 'FEntity' with 'FSeq' gives 'FEntity_FSeq'.
            if (StringUtils.EqualsIgnoreCase(entity.SeqFieldKey, fieldKey))
            {
                // 单据体序号
                tmpKey = entitykey + "_" + fieldKey;
            }
            // The entry primary key is stored under the field name alone. If a field matches both
            // checks, this form wins because it is assigned last.
            if (StringUtils.EqualsIgnoreCase(entity.EntryPkFieldName, fieldKey))
            {
                // 单据体主键
                tmpKey = fieldKey;
            }

            // A key the bill object does not carry returns null rather than throwing.
            if (ExpContext.BillDynamicObj.DynamicObjectType.Properties.ContainsKey(tmpKey))
            {
                return ExpContext.BillDynamicObj[tmpKey];
            }

            return result;
        }
    }
}
