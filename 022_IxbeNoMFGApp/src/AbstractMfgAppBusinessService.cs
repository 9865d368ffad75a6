/*
 * Evaluates filter formulas against one data row at a time and caches the row model and prepared
 * expression for each formula and entity key pair, so repeated checks on the same formula skip the
 * parsing and model building. The public overload fills in the service's own BusinessInfo, and the
 * second overload does the caching and evaluation. Both caches live on the service instance and
 * persist across calls. Helper methods walk a row up to its root object, collect field keys
 * referenced by an expression, and locate the link sub-entry that belongs to an entry.
 */
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core.PlugInProxy;
using Kingdee.BOS.Core.DependencyRules.RowModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.App
{
    /// <summary>
    /// 制造应用服务基类，缓存高频场合的单行校验公式
    /// </summary>
    public abstract class AbstractMfgAppBusinessService : AbstractAppBusinessService
    {
        /// <summary>
        /// 功能库，公式
        /// </summary>
        protected FunctionManage FuncLib
        {
            // A fresh lookup through GetFunctionLib runs on every access; nothing is cached in
            // this property.
            get { return GetFunctionLib(); }
        }

        /// <summary>
        /// 单行表单校验公式的缓存字典
        /// </summary>
        protected Dictionary<string, VerifyExpressionParameter> DicVerifyExpression = new Dictionary<string, VerifyExpressionParameter>();
        /// <summary>
        /// 动态表单的缓存字典
        /// </summary>
        protected Dictionary<string, DynamicRowModel> DicRowModel = new Dictionary<string, DynamicRowModel>();

        #region 公有函数
        /// <summary>
        /// 表单公式验证，只针对单行，不建议传入明细多行的数据对象
        /// </summary>
        /// <param name="activeRowData">具体其中的一行对象</param>
        /// <param name="sFormula">过滤语法</param>
        /// <param name="entityKey">实体Key</param>
        /// <returns>是否通过,只有返回FALSE的情况下，才表示不符合流程的制定范围</returns>
        protected bool ValidateFilterExpression(DynamicObject activeRowData, string sFormula, string entityKey)
        {
            bool bFlag = true;
            //如果是空的表达式则不作判断
            if (!string.IsNullOrEmpty(sFormula) && sFormula.Length > 0)
            {
                // Delegates with the service's own BusinessInfo; call the four-argument overload
                // directly when the business object is not the service's one.
                bFlag = ValidateFilterExpression(activeRowData, sFormula, entityKey, this.BusinessInfo);
            }
            return bFlag;
        }



        /// <summary>
        /// 表单公式验证，只针对单行，不建议传入明细多行的数据对象
        /// </summary>
        /// <param name="activeRowData">具体其中的一行对象</param>
        /// <param name="sFormula">过滤语法</param>
        /// <param name="entityKey">实体Key</param>
        /// <param name="businessInfo">类似委外订单这样的业务对象不是缓存的，需要传入</param>
        /// <returns>是否通过,只有返回FALSE的情况下，才表示不符合流程的制定范围</returns>
        protected bool ValidateFilterExpression(DynamicObject activeRowData, string sFormula, string entityKey, BusinessInfo businessInfo)
        {
            bool bFlag = true;
            // A null, empty or whitespace-only formula passes without creating any cache entry.
            if (string.IsNullOrWhiteSpace(sFormula))
            {
                return bFlag;
            }
              
            //公式和实体Key形成key
            string sKey = string.Format("{0}_{1}",sFormula,entityKey);
            VerifyExpressionParameter verifyParameter = null;
            // The cache key joins formula and entity key with an underscore, e.g. formula "A>0" on
            // entity "E" gives "A>0_E", so the same formula on different entities gets separate
            // entries.
            if (!DicVerifyExpression.TryGetValue(sKey, out verifyParameter))
            {
                DynamicRowModel rowModel = null;//动态行模型
                // The row model is keyed the same way, so businessInfo only matters on the first
                // call for a key. Later calls with that key reuse the model built from the first
                // businessInfo even if a different one is passed.
                if (!DicRowModel.TryGetValue(sKey, out rowModel))
                {
                    DynamicFormModelProxy formModel = Kingdee.BOS.App.Core.PlugInProxy.DynamicFormModelHelper.CreateModelProxy(this.Context, businessInfo, null);
                    rowModel = new DynamicRowModel(entityKey, formModel);
                    DicRowModel.Add(sKey, rowModel);
                }
                //对公式进行处理得到解析公式
                verifyParameter = new VerifyExpressionParameter(rowModel, ConditionParser.PrepareExpression(sFormula), this.FuncLib);
                DicVerifyExpression.Add(sKey, verifyParameter);
            }
            //取过滤的行数据
            //传入行级过滤DynamicObject类型数据,不做缓存了，用的时候再取
            verifyParameter.RowModel.SetRowContext(activeRowData);//传入行数据
            verifyParameter.ActiveRow = activeRowData;//执行表达式行时设置激活行对象
            bFlag = ConditionParser.VerifyExpression(verifyParameter);
            return bFlag;
        }

        /// <summary>
        /// 获取公式功能库
        /// </summary>
        /// <returns></returns>
        protected FunctionManage GetFunctionLib()
        {
            FunctionManage funcLib = null;
            funcLib = AppServiceContext.GetFunctionLib(this.Context);
            return funcLib;
        }
        #endregion

        #region 基础的公共函数方法-私有
        /// <summary>
        /// 获取基础的基础数据主表数据
        /// </summary>
        /// <param name="entryData"></param>
        /// <returns></returns>
        protected DynamicObject GetHeadData(DynamicObject entryData)
        {
            // A null input is returned as null.
            if (entryData == null)
            {
                return entryData;
            }
            // Follows Parent links until the top, e.g. a sub-entry row goes to its entry row and
            // then to the header object, which has no parent.
            while (entryData.Parent != null)
            {
                entryData = entryData.Parent as DynamicObject;
            }
            return entryData;
        }

        /// <summary>
        /// 从字段和表单公式中共同获取引用的字段，有去重处理,前缀统一去除
        /// </summary>
        /// <param name="express">表单公式</param>
        /// <param name="fieldKeys">字段集合</param>
        protected void GetReferenceFields(string express, ref List<string> fieldKeys)
        {
            // A null or empty list is replaced, and because the parameter is by ref the caller
            // receives the new list.
            if (ListUtils.IsEmpty(fieldKeys))
                fieldKeys = new List<string>();
            if (!string.IsNullOrWhiteSpace(express))
            {
                string[] exprParams = CalcExprParser.GetExprVariables(express);
                var fieldList = fieldKeys.Select(p=>p.ToUpper()).ToList();
                // Variables already in the list are dropped by a case-insensitive comparison, so
                // "fqty" is skipped when "FQTY" is present.
                var fieldNameList = exprParams.Where(p => !fieldList.Contains(p.ToUpper())).ToList();
                if (fieldNameList != null && fieldNameList.Count() > 0)
                {
                    List<string> parameterKeys;
                    foreach (var singleField in fieldNameList)
                    {
                        // Each remaining variable is first looked up as a function name with a
                        // "BOS_" prefix, e.g. variable "X" is looked up as "BOS_X".
                        string fielKey = string.Format("BOS_{0}", singleField);
                        //先看公式库是否有
                        FunctionManage funcLib = GetFunctionLib();
                        // When the function library knows the name, the fields that function
                        // prepares are added in place of the variable itself.
                        if (funcLib.TryGetFuncPreparePropertys(fielKey, out parameterKeys, new FuncParameter() { businessInfo = this.BusinessInfo }))
                        {
                            if (parameterKeys != null)
                            {
                                foreach (var singleParam in parameterKeys)
                                {
                                    if (!fieldKeys.Contains(singleParam))
                                        fieldKeys.Add(StringUtils.GetString(singleParam, 1, "."));
                                }
                            }
                        }
                        else
                            fieldKeys.Add(StringUtils.GetString(singleField, 1, "."));
                    }
                }
            }
        }

        /// <summary>
        /// 获取与单据体相关联的源头的单据体
        /// </summary>
        /// <param name="entity">单据体或者子单据体</param>
        /// <returns>返回关联的源头单据体</returns>
        protected Entity GetSrcLinkEntity(Entity entity)
        {
            Entity srcEntry = null;
            // Only sub-entry entities of the full business info are candidates; with none, null is
            // returned.
            List<Entity> subEntitys = this.FullBusinessInfo.Entrys.Where(p => p is SubEntryEntity).ToList();
            if (ListUtils.IsEmpty(subEntitys))
            {
                return srcEntry;
            }
            foreach (var subEntity in subEntitys)
            {
                SubEntryEntity entityEntry = subEntity as SubEntryEntity;
                // The first sub-entry whose key contains "_Link" (case-sensitive) and whose parent
                // entity key equals the given key ignoring case wins; the loop stops there, and
                // null is returned if nothing matches.
                if (entityEntry.Key.Contains("_Link") && entityEntry.ParentEntity.Key.EqualsIgnoreCase(entity.Key))
                {
                    srcEntry = subEntity;
                    break;
                }
            }

            return srcEntry;
        }
        #endregion
    }
}
