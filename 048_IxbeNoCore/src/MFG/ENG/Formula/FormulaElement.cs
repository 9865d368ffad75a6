/*
 * Formula element built from a JSON object. The constructor copies the element's fields and then
 * derives Express, the text used in a calculation expression, and Display, its display form. All
 * properties have private setters, so an element cannot change once it is constructed.
 */
using Kingdee.BOS.JSON;
using System;

namespace IxbeNo.Core.MFG.ENG.Formula
{
    /// <summary>
    /// 公式设置界面中的公式元素类
    /// </summary>
    [Serializable]
    public class FormulaElement
    {
        public long Id { get; private set; }
        public string TypeNumber { get; private set; }
        public string TypeName { get; private set; }
        public string Number { get; private set; }
        public string Name { get; private set; }
        public string EntityMapping { get; private set; }
        public string FieldMapping { get; private set; }
        public bool IsFunction { get; private set; }
        public string FuncExpress { get; private set; }
        public string FuncMapping { get; private set; }
        public string Express { get; private set; }
        public string Display { get; private set; }
        public string DataType { get; private set; }

        /// <summary>
        /// 传入类型
        /// </summary>
        /// <param name="paramObject">
        /// 传入的JSON格式参数（只包含基本属性，不包含具体的业务列表）
        /// {
            ///  "Id":1001
            ///  "TypeNumber":"11",
            ///  "TypeName":"完工汇报求和",
            ///  "Number":"SUM_OperGood",
            ///  "Name":"投料单行用量",
            ///  "EntityMapping":"",
            ///  "FieldMapping":"SUM_OperGood",
            ///  "IsFunction":true,
            ///  "FuncExpress":"getSumOperGood([OperNumber])",
            ///  "FuncMapping":"BasePlanQty",
            ///  "DataType":"2"
        /// } 
        /// </param>
        public FormulaElement(JSONObject paramObject)
        {
            this.Id = paramObject.GetLong("Id");
            this.TypeNumber = paramObject.GetString("TypeNumber");
            this.TypeName = paramObject.GetString("TypeName");
            this.Number = paramObject.GetString("Number");
            this.Name = paramObject.GetString("Name");
            this.EntityMapping = paramObject.GetString("EntityMapping");
            this.FieldMapping = paramObject.GetString("FieldMapping");
            this.IsFunction = paramObject.GetBool("IsFunction");
            this.FuncExpress = paramObject.GetString("FuncExpress");
            this.FuncMapping = paramObject.GetString("FuncMapping");
            this.DataType = paramObject.GetString("DataType");            
            // Express and Display must be computed after the fields above, because both read
            // IsFunction, FuncExpress, Number, TypeNumber, TypeName and Name.
            this.Express = this.GetElementExpress();
            this.Display = this.GetElementDisplay();
        }

        /// <summary>
        /// 获取公式元素的计算表达式
        /// </summary>
        private string GetElementExpress()
        {
            if (this.IsFunction)
            {
                // Keeps the function name before the first '(': "getSumOperGood([OperNumber])"
                // gives "getSumOperGood". FuncExpress must contain '(', because otherwise IndexOf
                // returns -1 and Substring throws ArgumentOutOfRangeException.
                return this.FuncExpress.Substring(0, this.FuncExpress.IndexOf('('));
            }
            // Elements that are not functions use the bracketed number; for example, Number
            // SUM_OperGood gives "[SUM_OperGood]".
            return string.Format("{0}{1}{2}", '[', this.Number, ']');
        }

        /// <summary>
        /// 获取公式元素显示公式
        /// </summary>
        private string GetElementDisplay()
        {
            if (this.IsFunction)
            {
                return this.FuncExpress;
            }
            else
            {
                // "10" is the same code as FormulaCalcConst.CONST_Activity.TypeNmuber; such
                // elements show only their name, so Name Setup gives "[Setup]".
                if (this.TypeNumber.Equals("10"))
                {
                    return string.Format("{0}{1}{2}", '[', this.Name, ']');
                }

                // Other types put the type name and a dot before the name: TypeName "完工汇报求和" and
                // Name "投料单行用量" give "[完工汇报求和.投料单行用量]".
                return string.Format("{0}{1}.{2}{3}", '[', this.TypeName, this.Name, ']');
            }
        }
    }
}
