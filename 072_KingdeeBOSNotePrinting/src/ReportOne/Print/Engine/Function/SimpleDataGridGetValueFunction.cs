/*
 * Resolves the GetValue("...") print-expression function for one simple data grid cell, optionally
 * formatting the result. Execute splits the argument text on the inherited Separator and passes
 * one to three parts to matching GetValue overloads. One part reads the raw field value from the
 * cell's data source through ExecuteHelper.DataHelper. Two or three parts also format that value
 * with the cell's FunctionFormatVal, using three flags built by GetPropByJson. Init must run
 * before Execute, because every path reads both fields it sets.
 */
#region
using System;
using System.Collections.Generic;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid;
using Kingdee.BOS.JSON;
#endregion

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Function
{
    /// <summary>
    /// 报表打印引擎 获取数据Function
    /// </summary>
    class SimpleDataGridGetValueFunction:GetValueFunction
    {
        /// <summary>
        /// Supplies DataHelper for field lookup; assigned only in Init.
        /// </summary>
        private IWidgetExecuteHelper ExecuteHelper;

        /// <summary>
        /// Provides the data source, the merged-data flag, the formatting routine and the ID used
        /// in error messages.
        /// </summary>
        private PWSimpleDataGridCell SimpleDataGridCell;  // 与那个报表数据项有关

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="widget">与那个数据项有关</param>
        /// <param name="helper">与哪个数据项相关</param>
        internal void Init(PWSimpleDataGridCell widget,IWidgetExecuteHelper helper)
        {
            this.ExecuteHelper = helper;
            this.SimpleDataGridCell = widget;
        }

        /// <summary>
        /// The {0} placeholder stands for the raw argument text that Execute later receives.
        /// </summary>
        public override string GetFunctionKey()
        {
            return "GetValue(\"{0}\")";
        }
        public override object Execute(string args)
        {
            // StringSplitOptions.None keeps empty pieces, so an empty argument between separators
            // still counts toward the argument count.
            string[] parts = args.Split(Separator, StringSplitOptions.None);
            return InnertExecute(parts);
        }
        private Object InnertExecute(params string[] args)
        {
            // The part count picks the overload: for example, three parts become field key, format
            // string and JSON options. Four or more parts fall through to the exception.
            if (args.Length == 1)
            {
                return GetValue(args[0]);
            }
            else if(args.Length==2)
            {
                return GetValue(args[0], args[1]);
            }
            else if(args.Length==3)
            {
                return GetValue(args[0], args[1] , args[2]);
            }
            // The message carries the cell ID and the parts rejoined with commas, so the bad call
            // can be found in the template.
            throw new KDNotePrintRuntimeException("NotePrint", string.Format("GetValue 函数传入参数错误,请检查控件{0}的参数:{1}",this.SimpleDataGridCell.ID, string.Join(",", args)), null);
        }
        /// <param name="fieldKey">x.y 与数据字段有关</param>
        private object GetValue(string fieldKey)
        {
            // The key is passed unchanged; the cell decides both the data source and whether
            // merged data is read.
            return ExecuteHelper.DataHelper.GetFieldValue(SimpleDataGridCell.getDatasource(), fieldKey, SimpleDataGridCell.IsMergedData);
        }


        /// <summary>
        /// 额外了添加格式化情况
        /// </summary>
        private object GetValue(string fieldKey, string formatStr)
        {
            // Passing null instead of a JSON object leaves GetPropByJson to derive the three flags
            // from the cell alone.
            Tuple<bool, bool, bool> prop = GetPropByJson(SimpleDataGridCell, null);
            return GetValue(fieldKey, formatStr, prop.Item1, prop.Item2, prop.Item3);
        }

       /// <summary>
       /// 额外了添加格式化情况,指定小数点，空格情况
       /// </summary>
        /// <param name="jsonStr">{"IgnoreDecimal":bool}</param>
       private object GetValue(string fieldKey, string formatStr, string jsonStr)
        {
            JSONObject jsonObj = null;
            Exception exception = null;
            try
            {
                // A parse failure is caught and kept so it can be attached as the inner exception
                // below.
                jsonObj = JSONObject.Parse(jsonStr);
            }
            catch(Exception e)
            {
                exception = e;
            }
            // This also covers a Parse call that returns null without throwing.
            if (jsonObj == null)
            {
                throw new KDNotePrintRuntimeException("NotePrint", string.Format("GetValue 函数传入参数错误,请检查控件{0}的参数3无法转换为JSONObject:{1}",this.SimpleDataGridCell.ID, jsonStr), exception);
            }
            // Item1, Item2 and Item3 map by position to ignoreDecimal, ignoreZero and notShowZero.
            Tuple<bool, bool, bool> prop = GetPropByJson(SimpleDataGridCell, jsonObj);
            return GetValue(fieldKey, formatStr,prop.Item1, prop.Item2, prop.Item3);
        }

        private object GetValue(string fieldKey, string formatStr,bool ignoreDecimal,bool ignoreZero,bool notShowZero)
        {
            // Reached from both the two- and the three-argument overloads, so any formatting call
            // sets the inherited flag.
            newVersion = true;//表体格式化大于2个参数时，为新版本
            // 获取数据字段
            Object value = GetValue(fieldKey);

            // Each entry is wrapped in its own one-element list so that each yields its own
            // string. For example, three LocaleValues give a list of three formatted strings.
            if (value is List<LocaleValue>)
            {
                List<object> v = new List<object>();
                List<LocaleValue> list = value as List<LocaleValue>;
                for (int i = 0; i < list.Count; i++)//当FunctionFormatVal第一个参数为单笔数据，返回单个数据
                {
                    List<LocaleValue> singleValue = new List<LocaleValue>() { list[i] };
                    string str = SimpleDataGridCell.FunctionFormatVal(singleValue, formatStr, ignoreDecimal, ignoreZero, notShowZero);
                    v.Add(str);
                }
                return v;
            }
            else if (value is List<Object>)//value中存在类型0与类型多为List<LocaleValue>的情况（价格数量结余计算中s和sp的SM1的取值将多个换算率单位组成的值一起返回）,如“0,22计量单位||,00,5000”，
            {
                // Elements are formatted one by one, so the result has the same length and order
                // as the input list.
                List<Object> ignores = value as List<Object>;
                List<Object> v = new List<Object>();
                for (int i = 0; i < ignores.Count; i++)
                {
                    v.Add(SimpleDataGridCell.FunctionFormatVal(ignores[i], formatStr, ignoreDecimal, ignoreZero, notShowZero));
                }
                return v;
            }
            else
            {
                // A single value is formatted directly and returned as whatever FunctionFormatVal
                // yields.
                Object v = SimpleDataGridCell.FunctionFormatVal(value, formatStr, ignoreDecimal, ignoreZero, notShowZero);
                return v;
            }
        }
    }
}
