/*
 * Loads a reclassification scheme from a form data object into plain values that calculation code
 * can use without the data layer. The data constructor copies the id, number, name and fetch
 * formula, then walks three child collections. Dimension map rows become DimensionMapModel values,
 * item data type rows become a list of type numbers, and data-type-to-fetch-type rows become a
 * dictionary keyed by type number. The positive and negative item numbers come from optional
 * references. DimensionValueMapModel and ReAcctArgsModel are further value holders, one for mapped
 * dimension values and one for the arguments of a single fetch.
 */
using Kingdee.BOS.MeldaRo.Enums;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.BusinessClass
{
    /// <summary>
    /// 重分类方案
    /// </summary>
    [Serializable]
    public class RecategorizeScheme
    {
        /// <summary>
        /// Starts the three collections empty so that an unloaded scheme can be filled in through
        /// its setters; the string members stay null until set.
        /// </summary>
        public RecategorizeScheme()
        {
            ItemDataTypeNumberList = new List<string>();
            DimensionMapList = new List<DimensionMapModel>();
            DataTypeToFetchType = new Dictionary<string, string>();
        }

        /// <summary>
        /// 重分类方方案
        /// </summary>
        public RecategorizeScheme(Orm.DataEntity.DynamicObject dyObject)
        {
            // Convert.ToInt32 throws OverflowException for an id outside the int range instead of
            // truncating it.
            var schemeId = Convert.ToInt32(dyObject["Id"]);
            this.SchemeId = schemeId;

            var number = Convert.ToString(dyObject["Number"]);
            this.Number = number;

            var name = Convert.ToString(dyObject["Name"]);
            this.Name = name;

            var acctFormula = Convert.ToString(dyObject["AcctFormula"]);//新增取数表达式
            this.AcctFormula = acctFormula;

           

            this.DimensionMapList = new List<DimensionMapModel>();
            // This collection is walked without a null check, so the data object must carry
            // GARTEDOR_DimensionMap, even if it is empty.
            var dimensionMapData = dyObject["GARTEDOR_DimensionMap"] as Orm.DataEntity.DynamicObjectCollection;
            foreach (var dimensionMap in dimensionMapData)
            {
                // DimeFrom and DimeTo are read without the null check used for PositiveItem and
                // NegativeItem, so every map row must reference both dimensions. Each side
                // contributes its number, name and value source.
                var dimeFrom = dimensionMap["DimeFrom"] as Orm.DataEntity.DynamicObject;
                var dimeFromNumber = Convert.ToString(dimeFrom["Number"]);
                var dimeFromName = Convert.ToString(dimeFrom["Name"]);
                var dimeFromSource = Convert.ToString(dimeFrom["ValueSource"]);

                var dimeTo = dimensionMap["DimeTo"] as Orm.DataEntity.DynamicObject;
                var dimeToNumber = Convert.ToString(dimeTo["Number"]);
                var dimeToName = Convert.ToString(dimeTo["Name"]);
                var dimeToSource = Convert.ToString(dimeTo["ValueSource"]);

                // DimeToField is read from the map row itself, not from the target dimension
                // object, and is kept as the target field key.
                var dimeToFieldKey = Convert.ToString(dimensionMap["DimeToField"]);

                this.DimensionMapList.Add(new DimensionMapModel
                {
                    DimeFromNumber = dimeFromNumber,
                    DimeFromName = dimeFromName,
                    DimeFromSource = dimeFromSource,
                    DimeToNumber = dimeToNumber,
                    DimeToName = dimeToName,
                    DimeToSource = dimeToSource,
                    DimeToField = dimeToFieldKey
                });
            }

            // Both items are optional: when a reference is missing, its number stays null, so
            // callers must expect a null PositiveItemNumber or NegativeItemNumber.
            var positiveItem = dyObject["PositiveItem"] as Orm.DataEntity.DynamicObject;
            if (positiveItem != null)
            {
                PositiveItemNumber = Convert.ToString(positiveItem["Number"]);
            }

            var negativeItem = dyObject["NegativeItem"] as Orm.DataEntity.DynamicObject;
            if (negativeItem != null)
            {
                NegativeItemNumber =  Convert.ToString(negativeItem["Number"]);
            }
           
            this.ItemDataTypeNumberList = new List<string>();
            // Type numbers are added in row order and duplicates are kept. Every row here must
            // reference an item data type, because the reference is read without a null check.
            var itemDataType = dyObject["ItemDataType"] as Orm.DataEntity.DynamicObjectCollection;
            foreach (var childItemdataType in itemDataType)
            {
                var itemdataTypes = childItemdataType["ItemDataType"] as Orm.DataEntity.DynamicObject;
                var itemdataTypeNumber = Convert.ToString(itemdataTypes["Number"]);

                ItemDataTypeNumberList.Add(itemdataTypeNumber);
            }

            // Unlike the list above, rows with no item data type are skipped here. Dictionary.Add
            // throws ArgumentException when two rows name the same type number, so each type may
            // appear only once.
            DataTypeToFetchType = new Dictionary<string, string>();
            var dataTypeToFetchType = dyObject["DataTypeToFetchType"] as Orm.DataEntity.DynamicObjectCollection;
            foreach (var childDataType in dataTypeToFetchType)
            {
                var itemDataTypeInfo = childDataType["ItemDataType"] as Orm.DataEntity.DynamicObject;
                if (itemDataTypeInfo == null)
                {
                    continue;
                }
                var fecthType = Convert.ToString(childDataType["FetchType"]);
                DataTypeToFetchType.Add(Convert.ToString(itemDataTypeInfo["Number"]), fecthType);

            }
        }

        /// <summary>
        /// 方案ID
        /// </summary>
        public int SchemeId { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 借方分类项目编码
        /// </summary>
        public string PositiveItemNumber { get; set; }

        /// <summary>
        /// 贷方分类项目编码
        /// </summary>
        public string NegativeItemNumber { get; set; }

        /// <summary>
        /// 科目类型编码列表
        /// </summary>
        public List<string> ItemDataTypeNumberList { get; set; }

        /// <summary>
        /// 取数表达式
        /// </summary>
        public string AcctFormula { get; set; }

        /// <summary>
        /// 维度映射
        /// </summary>
        public List<DimensionMapModel> DimensionMapList { get; set; }

        /// <summary>
        /// 科目类型对应取数类型映射
        /// </summary>
        public Dictionary<string, string> DataTypeToFetchType { get; set; }
    }

    /// <summary>
    /// 维度映射
    /// </summary>
    public struct DimensionMapModel
    {
        /// <summary>
        /// 主方(来源)编号
        /// </summary>
        public string DimeFromNumber { get; set; }

        /// <summary>
        /// 主方名称
        /// </summary>
        public string DimeFromName { get; set; }

        /// <summary>
        /// 主方取值(来源):映射自报表界面、默认值
        /// </summary>
        public string DimeFromSource { get; set; }

        /// <summary>
        /// 次方（目标）编码
        /// </summary>
        public string DimeToNumber { get; set; }

        /// <summary>
        /// 次方（目标）名称
        /// </summary>
        public string DimeToName { get; set; }

        /// <summary>
        /// 次方取值(目标):映射自报表界面、默认值
        /// </summary>
        public string DimeToSource { get; set; }

        /// <summary>
        /// 次方（目标）字段ID
        /// </summary>
        public string DimeToField { get; set; }
    }

    /// <summary>
    /// This is the value-level counterpart of DimensionMapModel: it pairs the number and name of a
    /// source dimension value with those of a target dimension value, instead of a value source and
    /// a field key.
    /// </summary>
    public struct DimensionValueMapModel
    {
        /// <summary>
        /// 主方(来源)编号
        /// </summary>
        public string DimeFromNumber { get; set; }

        /// <summary>
        /// 主方名称
        /// </summary>
        public string DimeFromName { get; set; }

        /// <summary>
        /// 主方取值(来源)编码
        /// </summary>
        public string DimeFromValueNumber { get; set; }
        /// <summary>
        /// 主方取值(来源):映射自报表界面、默认值
        /// </summary>
        public string DimeFromValueName { get; set; }

        /// <summary>
        /// 次方（目标）编码
        /// </summary>
        public string DimeToNumber { get; set; }

        /// <summary>
        /// 次方（目标）名称
        /// </summary>
        public string DimeToName { get; set; }

        /// <summary>
        /// 次方取值(目标)编码
        /// </summary>
        public string DimeToValueNumber { get; set; }
        /// <summary>
        /// 次方取值(目标):映射自报表界面、默认值
        /// </summary>
        public string DimeToValueName { get; set; }
    }


    /// <summary>
    /// Bundles the inputs of one fetch: the formula and the dimension map as text, the fetch type,
    /// and the NetWorthType enum from MeldaRo.
    /// </summary>
    public  struct ReAcctArgsModel
    {
        /// <summary>
        /// 取数表达式
        /// </summary>
       public string AcctFormula { get; set; }
        /// <summary>
        /// 维度映射
        /// </summary>
       public string DimensionMap { get; set; }
        /// <summary>
        /// 取数类型
        /// </summary>
       public string FetchType { get; set; }
        /// <summary>
        /// 取数净值类型
        /// </summary>
       public NetWorthType NetWorthType { get; set; }
    }
}
