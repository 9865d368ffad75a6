/*
 * Holds one formula reference (item, value type, use type, organisation and profit-centre ids,
 * referenced formula code) together with the custom functions that filter its indicators.
 * GetCustomFunction queries the CR_CustomFunction form, gets one row per function parameter,
 * groups the rows by FID and builds one CustomFunction per group, each with one parameter per row.
 * That list is then passed to InitCustomFuncInfo, which keeps only the functions listed in
 * CustomFuncIds in a private list. InitCustomFuncInfo must run before GetFunction or
 * GetFlexNumber, because both read that list. GetFlexValue and GetItemFlex turn a dimension group
 * into pipe-separated bracketed text.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.BusinessClass
{
    public class CustomFormulaInfo
    {
        /// <summary>
        /// OrgIds and ProfitCenterIds start empty. CustomFuncIds stays null until
        /// InitCustomFuncInfo swaps null for an empty list.
        /// </summary>
        public CustomFormulaInfo()
        {
            OrgIds = new List<long>();
            ProfitCenterIds = new List<long>();
        }

        /// <summary>
        /// 提成项目ID
        /// </summary>
        public long ItemId
        {
            get;
            set;
        }

        /// <summary>
        /// 取值类型ID
        /// </summary>
        public long ItemDataTypeId
        {
            get;
            set;
        }

        /// <summary>
        /// 取数类型 2.普通参数  3.阿米巴组织调出结果
        /// </summary>
        public string UseType
        {
            get;
            set;
        }

        /// <summary>
        /// 取数组织Ids
        /// </summary>
        public List<long> OrgIds
        {
            get;
            set;
        }


        /// <summary>
        /// 阿米巴公司Id
        /// </summary>
        public List<long> ProfitCenterIds
        {
            get;
            set;
        }

        /// <summary>
        /// 引用公式编码
        /// </summary>
        public string Formual
        {
            get;
            set;
        }

        /// <summary>
        /// 是否阿米巴组织调出结果数据
        /// </summary>
        /// <returns></returns>
        public bool IsAmibaReport
        {
            get
            {
                // Only the exact text "3" gives true; "2", null and any other value give false.
                return UseType == "3";
            }
        }

        /// <summary>
        /// 指标过滤自定义函数
        /// </summary>
        public List<long> CustomFuncIds
        {
            get;
            set;
        }

        /// <summary>
        /// Set only by InitCustomFuncInfo, so it is null until that method has run.
        /// </summary>
        private List<CustomFunction> CustomFunctions
        {
            get;
            set;
        }


        /// <summary>
        /// 初始化自定义函数信息
        /// </summary>
        public void InitCustomFuncInfo(List<CustomFunction> allCustomFunc)
        {
            // A null id list becomes an empty list, so the Count and Contains calls below work and
            // callers reading CustomFuncIds afterwards get a list.
            if (CustomFuncIds == null)
            {
                CustomFuncIds = new List<long>();
            }

            // The list is rebuilt on every call, so earlier matches are dropped. With no functions
            // or no ids it stays empty, and GetFunction then returns null.
            CustomFunctions = new List<CustomFunction>();
            if (allCustomFunc.Count == 0 || CustomFuncIds.Count == 0)
            {
                return;
            }

            // The filter walks allCustomFunc, so duplicate ids in CustomFuncIds do not add a
            // function twice.
            CustomFunctions.AddRange(allCustomFunc.Where(p => CustomFuncIds.Contains(p.Id)));
        }


        /// <summary>
        /// With an empty id list it returns an empty list and sends no query.
        /// </summary>
        public static List<CustomFunction> GetCustomFunction(List<long> funcIds)
        {
            if (funcIds.Count == 0)
            {
                return new List<CustomFunction>();
            }

            QueryServiceProxy queryServiceProxy = new QueryServiceProxy();

            var queryBuilderParemeter = new QueryBuilderParemeter();
            queryBuilderParemeter.FormId = "CR_CustomFunction";
            // FParameterEntry_FSeq and FDefValueRule come from the parameter entry, so a function
            // with several parameters comes back as several rows.
            queryBuilderParemeter.SelectItems = SelectorItemInfo.CreateItems("FID,FNumber,FParameterEntry_FSeq,FDefValueRule");
            // The ids are joined into an IN clause: ids 5 and 9 give " FID in (5,9) ".
            queryBuilderParemeter.FilterClauseWihtKey = string.Format(" FID in ({0}) ", string.Join(",", funcIds));

            DynamicObjectCollection objCol = queryServiceProxy.GetDynamicObjectCollection(queryBuilderParemeter);
            List<CustomFunction> funcions = new List<CustomFunction>();

            // Grouping by FID merges the per-parameter rows: three rows with FID 5 become one
            // CustomFunction with three parameters. Ids that match no record produce no entry.
            var funcGroups = objCol.GroupBy(p => Convert.ToInt64(p["FID"]));
            foreach (var group in funcGroups)
            {
                funcions.Add(new CustomFunction(group));
            }
            return funcions;

        }

        /// <summary>
        /// 获取自定义函数
        /// </summary>
        /// <param name="funcName"></param>
        /// <returns></returns>
        public CustomFunction GetFunction(string funcName)
        {
            // Names are compared ignoring case under the current culture. The first match wins,
            // and null means no match.
            return CustomFunctions.FirstOrDefault(p => p.Name.Equals(funcName, StringComparison.CurrentCultureIgnoreCase));
        }


        /// <summary>
        /// 获取核算维度
        /// </summary>
        /// <param name="funcName"></param>
        /// <param name="seq"></param>
        /// <param name="dimensionDataGroup"></param>
        /// <returns></returns>
        public string GetFlexNumber(string funcName, int seq, KDDynamicDimensionDataGroup dimensionDataGroup)
        {
            // An empty string is returned when the function or a parameter with that sequence is
            // missing. Otherwise the parameter itself derives the number from the dimension group.
            CustomFunction func = GetFunction(funcName);
            if (func == null)
            {
                return string.Empty;
            }
            var para = func.GetParameterBySeq(seq);
            if (para == null)
            {
                return string.Empty;
            }
            return para.GetFlexNumber(dimensionDataGroup);
        }

        /// <summary>
        /// 获取核算维度信息,如指标
        /// [类型编码~+~维度标题~+~编码]
        /// </summary>
        /// <param name="dimensionDataGroup"></param>
        /// <returns></returns>
        public string GetFlexValue(KDDynamicDimensionDataGroup dimensionDataGroup)
        {
            StringBuilder sb = new StringBuilder();

            foreach (var item in dimensionDataGroup)
            {
                // Only item dimensions are written. Items whose number is blank are skipped as
                // well, so the result is empty when no item dimension has a number.
                if (item.DimensionItem.DimensionCategory != DalvaViaDimensionCategory.ItemPkDimensionCategory)
                {
                    continue;
                }
                string itemDataTypeId = item.DimensionItem.BaseDataTypeNumber;
                string itemDataTypeCode = item.DimensionItem.DimensionTitle;
                string itemDataNumber = item.Number;

                if (string.IsNullOrWhiteSpace(itemDataNumber))
                {
                    continue;
                }
                // The separator goes only between entries: two dimensions give
                // "[T1~+~X1~+~01]|[T2~+~X2~+~02]".
                if (sb.Length > 0)
                {
                    sb.Append("|");
                }
                sb.Append("[");
                sb.Append(itemDataTypeId);
                sb.Append("~+~");
                sb.Append(itemDataTypeCode);
                sb.Append("~+~");
                sb.Append(itemDataNumber);
                sb.Append("]");
            }
            return sb.ToString();
        }

        /// <summary>
        /// 更加维度信息得到其核算维度信息
        /// [维度id~+~维度类型~指维度类型编码~+~维度编码]
        /// </summary>
        /// <param name="dimensionDataGroup"></param>
        /// <returns></returns>
        public string GetItemFlex(KDDynamicDimensionDataGroup dimensionDataGroup)
        {
            StringBuilder sb = new StringBuilder();

            // Unlike GetFlexValue, this writes every dimension with four fields, the id first.
            foreach (var item in dimensionDataGroup)
            {
                if (sb.Length > 0)
                {
                    sb.Append("|");
                }
                sb.Append("[");
                sb.Append(item.DimensionItem.DimensionId);
                sb.Append("~+~");
                sb.Append(item.DimensionItem.BaseDataTypeNumber);
                sb.Append("~+~");
                sb.Append(item.DimensionItem.DimensionTitle);
                sb.Append("~+~");
                // A blank number is written as ":", so each entry still has four parts.
                sb.Append(ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.Number) ? ":" : item.Number);
                sb.Append("]");
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// 自定义函数
    /// </summary>
    public class CustomFunction
    {
        public long Id
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }


        public List<CustomFunctionParameter> CustomFunctionParameters
        {
            get;
            set;
        }


        /// <summary>
        /// Id comes from the group key and Name from the first row's FNumber. Each row in the group
        /// then becomes one parameter.
        /// </summary>
        public CustomFunction(IGrouping<long, DynamicObject> dataGroup)
        {
            Id = dataGroup.Key;
            Name = Convert.ToString(dataGroup.First()["FNumber"]);
            this.InitParameter(dataGroup);
        }

        /// <summary>
        /// 获取序号参数
        /// </summary>
        /// <param name="seq"></param>
        /// <returns></returns>
        public CustomFunctionParameter GetParameterBySeq(int seq)
        {
            // Returns the first parameter with that sequence number, or null when none has it.
            return CustomFunctionParameters.FirstOrDefault(p => p.Seq == seq);
        }

        private void InitParameter(IEnumerable<DynamicObject> paramDatas)
        {
            // The parameter list is rebuilt with one parameter per row, in row order.
            CustomFunctionParameters = new List<CustomFunctionParameter>();
            foreach (var para in paramDatas)
            {
                CustomFunctionParameters.Add(new CustomFunctionParameter(para));
            }
        }
    }
}
