/*
 * Shared supply chain helpers: supply classification constants, a builder that turns a business
 * type into an SQL condition on FSUPPLYCLASSIFY, a routine that picks how a server-side dynamic
 * form opens from its parent view, and a builder of ORDER BY fragments from a related flexible
 * group field's fields. The methods are static, keep no state and do not call one another.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Text;

namespace IxbeNo.Core.SCM
{
    /// <summary>
    /// 供应链公共函数
    /// </summary>
    public class Common
    {
        #region 供应链公共参数

        #region 供应体系分类

        /// <summary>
        /// 供应分类（配置）参数ID，公共参数
        /// </summary>
        public const string supplyClassify = "def4ac2e1c994b7f8be59b7c98a415d0";

        /// <summary>
        /// 网上采购
        /// </summary>
        public const string SupplyClassifyCG = "CG";

        /// <summary>
        /// 网上卖场
        /// </summary>
        public const string SupplyClassifyWW = "WW";

        /// <summary>
        /// 智慧采购
        /// </summary>
        public const string SupplyClassifyZH = "ZH";//预置基础资料，直接使用，勿修改

        /// <summary>
        /// 售后服务
        /// </summary>
        public const string SupplyClassifyFW = "FW";

        /// <summary>
        /// 供应采购分类
        /// </summary>
        /// <param name="businessType"></param>
        /// <returns></returns>
        public static string GetSupplyClassifyFilter(string businessType)
        {
            // Each branch yields a condition padded with spaces on both sides. The == comparisons
            // are case-sensitive, and a null business type falls through to the last branch.
            string supplyFilter;

            if (businessType == SupplyClassifyWW)//网上卖场 包含网上卖场和智慧采购
            {
                // Example: "WW" gives "  FSUPPLYCLASSIFY IN ('WW','ZH')  ".
                supplyFilter = string.Format("  FSUPPLYCLASSIFY IN ('{0}','{1}')  ", SupplyClassifyWW, SupplyClassifyZH);
            }
            else if (businessType == "VMICG" || businessType == "VMI")
            {
                // Both "VMICG" and "VMI" exclude WW and also require FVMIBUSINESS='1'.
                supplyFilter = string.Format("  FSUPPLYCLASSIFY <> '{0}'  AND FVMIBUSINESS='1' ", SupplyClassifyWW);
            }
            else
            {
                // Any other value, including "CG", "FW", an empty string or null, only excludes
                // WW.
                supplyFilter = string.Format("  FSUPPLYCLASSIFY <> '{0}'  ", SupplyClassifyWW);
            }


            return supplyFilter;
        }
        #endregion

        #endregion

        #region 供应体系/采购协同

        /// <summary>
        /// 单据格式修改字段数据库定义表名
        /// </summary>
        public const string SCM_BillChangeFields = "SCM_BillChangeFields";

        #endregion

        /// <summary>
        /// 设置服务端弹出动态表单时打开方式
        /// </summary>
        /// <param name="view"></param>
        /// <param name="param"></param>
        public static void SetFormOpenStyle(IDynamicFormView view, DynamicFormShowParameter param)
        {

            // If the view or the parameter is null, nothing changes. If there is no parent view,
            // nothing below runs either, so param keeps the OpenStyle it already had.
            if (param == null || view == null) return;

            if (view.ParentFormView != null)
            {
                // When the parent is the main page, matched by page id ignoring case, the form
                // always opens in a new main tab and the custom parameter is not read.
                if (StringUtils.EqualsIgnoreCase(view.ParentFormView.PageId, FormConst.MainPageId))
                {
                    param.OpenStyle.ShowType = ShowType.MainNewTabPage;
                    return;
                }
                // Otherwise an OpenStyle passed under the custom key "openstyle" decides; a value
                // of any other type becomes null through the as cast and is ignored.
                OpenStyle openstyle = view.OpenParameter.GetCustomParameter("openstyle") as OpenStyle;
                if (openstyle != null)
                {
                    // TagetKey is upper-cased before comparing, so "fmaintab" also matches. A
                    // style that does not match keeps param's ShowType, but its target key is
                    // still copied.
                    if (openstyle.ShowType == ShowType.MainNewTabPage || (openstyle.TagetKey != null && openstyle.TagetKey.ToUpper() == "FMAINTAB"))
                    {
                        param.OpenStyle.ShowType = ShowType.MainNewTabPage;
                    }
                    param.OpenStyle.TagetKey = openstyle.TagetKey;
                    return;
                }
                param.OpenStyle.ShowType = ShowType.Default;
            }


        }

        /// <summary>
        /// 获取关联核算维度排序的字符串
        /// 把关联的核算项目中，NumberProperty属性和NameProperty属性的字段，按指定排序输出
        /// </summary>
        /// <param name="relateField"></param>
        /// <param name="sortDirect"></param>
        /// <returns></returns>
        public static string GetRelatedGroupFieldSortString(RelatedFlexGroupField relateField, string sortDirect)
        {
            // Each contributing field appends one fragment ending in " , ". A non-empty result
            // therefore ends with a trailing separator, and an empty field list gives "".
            List<Field> fields = relateField.RelateFlexBusinessInfo.GetFieldList();
            StringBuilder orderBy = new StringBuilder();
            foreach (Field f in fields)
            {
                // A lookup field sorts by its name property, else by its number property, and adds
                // nothing if it has neither. A field whose LookUpObject is null goes to the
                // plain-key branch instead.
                if (f is ILookUpField && ((ILookUpField)f).LookUpObject != null)
                {
                    ILookUpField lkField = f as ILookUpField;

                    if (lkField.NameProperty != null)
                    {
                        // Example: group key R, field F1, name property Name and direction DESC
                        // give " R.F1.Name DESC , ".
                        orderBy.AppendFormat(" {0}.{1}.{2} {3} , ", relateField.Key, f.Key, lkField.NameProperty.Key, sortDirect);
                    }
                    else if (lkField.NumberProperty != null)
                    {
                        orderBy.AppendFormat(" {0}.{1}.{2} {3} , ", relateField.Key, f.Key, lkField.NumberProperty.Key, sortDirect);
                    }
                }
                else if (!StringUtils.EqualsIgnoreCase(f.Key, "FOPCODE"))// 数量核算业务，其它核算字段，不能按FOPCODE排序，否则无法执行下推合并
                {
                    // 其它核算属性，目前可能支持单据上用户自定义的核算维度
                    orderBy.AppendFormat(" {0}.{1} {2} , ", relateField.Key, f.Key, sortDirect);
                }
            }
            return orderBy.ToString();
        }
    }
}
