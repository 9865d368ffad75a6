/*
 * Two extension parameters that carry expression-based field definitions for a data source. The
 * second kind adds a group expression to each item. Each is read from an XML element whose inner
 * XML is the serialized list, and is attached to a DataExtend. It is written back through
 * SearializeXmlInner and finally turned into expression objects on an R1PrintDataSource by
 * FillDataSource. GetOrCreateDynamicFieldPara reuses the first instance already on the DataExtend
 * and replaces its list from the XML instead of adding another. The two classes mirror each other
 * member for member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.NotePrinting.Ctrl.Data.Modal;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Data
{
    public class DynamicFieldParamter : AbstractDataExtendParamter
    {
        /// <summary>
        /// This is the name passed to the base constructor when the parameter is built from a list
        /// rather than from XML.
        /// </summary>
        private static readonly string ParaDynamicFieldExpression = "DynamicFields";
        /// <summary>
        /// DynamicFields stays null when the XML element had no inner content, so consumers must
        /// handle null as well as an empty list.
        /// </summary>
        public List<DynamicField> DynamicFields;


        internal static DynamicFieldParamter GetOrCreateDynamicFieldPara(DataExtend dataExtend,XmlElement xmlElement)
        {
            // Only the first DynamicFieldParamter in the extend's list is considered.
            DynamicFieldParamter dynamicPara =
                dataExtend.GetParamterList().FirstOrDefault(x => x is DynamicFieldParamter) as DynamicFieldParamter;

            if (dynamicPara == null)
            {
                dynamicPara = new DynamicFieldParamter(xmlElement);
                dataExtend.AddDataExtendParameter(dynamicPara);
            }
            else
            {
                // The list is cleared first, so an element with blank inner XML leaves
                // DynamicFields null instead of keeping the earlier fields.
                dynamicPara.DynamicFields = null;
                if (!(ObjectUtils.IsNullOrEmptyOrWhiteSpace(xmlElement.InnerXml)))
                {
                    dynamicPara.DynamicFields = SerializatonUtil.DeserializeFromXml<List<DynamicField>>(xmlElement.InnerXml);

                }
            }
            return dynamicPara;
        }


        internal DynamicFieldParamter(XmlElement xmlElement):base(xmlElement)
        {
            // Blank or whitespace-only inner XML leaves DynamicFields null, not an empty list.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(xmlElement.InnerXml)) { return; }
            DynamicFields = SerializatonUtil.DeserializeFromXml<List<DynamicField>>(xmlElement.InnerXml);
        }


        /// <summary>
        /// The given list is stored as it is, not copied, so later changes to it show up here.
        /// </summary>
        internal DynamicFieldParamter(List<DynamicField> dynamicFields):base(ParaDynamicFieldExpression)
        {
            DynamicFields = dynamicFields;
        }

        public static DynamicFieldParamter Create(List<DynamicField> dynamicFields)
        {
            return new DynamicFieldParamter(dynamicFields);
        }

        [Serializable]
        public class DynamicField
        {
            private string _dynamicFieldKey;
            private string _expression;

            private List<string> _regexRefField;
            public string DynamicFieldKey { get => _dynamicFieldKey; set => _dynamicFieldKey = value; }
            public string Expression { get => _expression; set => _expression = value; }
            public List<string> RegexRefField { get => _regexRefField; set => _regexRefField = value; }
        }


        #region 重载函数

        protected override void InnerWrtieXml(XmlDocument xmlDocument, XmlElement xmlPara)
        {
            // A null or empty list writes nothing and leaves the element's inner XML as it was.
            // Reading that element back gives null fields.
            if (DynamicFields == null|| DynamicFields.Count==0) { return; }
            var innerXmlStr = SearializeXmlInner(DynamicFields);
            xmlPara.InnerXml = innerXmlStr;
        }

        internal override void InitParams(DataExtend dataExtend)
        {
            // The parameter adds itself without checking for an existing one of the same type, so
            // calling this on an extend that already holds one leaves two.
            dataExtend.AddDataExtendParameter(this);
        }

        internal override void FillDataSource(R1PrintDataSource dataSource)
        {
            // This overwrites any expressions already on the data source, and a null list sets
            // null.
            dataSource.DynamicFieldExpressions =
                Convert(DynamicFields, _dynamicFieldConvertor);
        }

        #endregion

        #region 成员函数

        private static List<T> Convert<T,TU>(List<TU> srcList, Converter<TU, T> convertFunc)
        {
            // Null in gives null out. ConvertAll keeps the order and count, and null items become
            // null through the converter.
            if (srcList == null) { return null; }
            return srcList.ConvertAll(convertFunc);
        }

        /// <summary>
        /// The delegate is created once in a static field instead of being allocated on each
        /// FillDataSource call.
        /// </summary>
        private static Converter<DynamicField, DynamicFieldExpression> _dynamicFieldConvertor = DynamicField2Expression;
        /// <summary>
        /// The RegexRefField list is shared by reference between the parameter item and the
        /// expression, not copied.
        /// </summary>
        private static DynamicFieldExpression DynamicField2Expression(DynamicField billField)
        {
            if (billField == null) { return null; }
            return new DynamicFieldExpression
            {
                DynamicFieldKey = billField.DynamicFieldKey,
                Expression = billField.Expression,
                RegexRefField = billField.RegexRefField,
            };
        }



        #endregion




    }


    /// <summary>
    /// This has the same life cycle as DynamicFieldParamter. The difference is that each item also
    /// carries a group expression and the result goes to GroupFieldExpressions.
    /// </summary>
    public class GroupDynamicFieldParamter : AbstractDataExtendParamter
    {
        /// <summary>
        /// This is the name passed to the base constructor when the parameter is built from a list.
        /// </summary>
        private static readonly string ParaDynamicFieldExpression = "GroupDynamicFields";
        public List<GroupDynamicField> GroupDynamicFields;


        internal static GroupDynamicFieldParamter GetOrCreateDynamicFieldPara(DataExtend dataExtend, XmlElement xmlElement)
        {
            GroupDynamicFieldParamter dynamicPara =
                dataExtend.GetParamterList().FirstOrDefault(x => x is GroupDynamicFieldParamter) as GroupDynamicFieldParamter;

            if (dynamicPara == null)
            {
                dynamicPara = new GroupDynamicFieldParamter(xmlElement);
                dataExtend.AddDataExtendParameter(dynamicPara);
            }
            else
            {
                // The list is cleared first, so blank inner XML leaves GroupDynamicFields null
                // instead of keeping the earlier fields.
                dynamicPara.GroupDynamicFields = null;
                if (!(ObjectUtils.IsNullOrEmptyOrWhiteSpace(xmlElement.InnerXml)))
                {
                    dynamicPara.GroupDynamicFields = SerializatonUtil.DeserializeFromXml<List<GroupDynamicField>>(xmlElement.InnerXml);

                }
            }
            return dynamicPara;
        }


        internal GroupDynamicFieldParamter(XmlElement xmlElement) : base(xmlElement)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(xmlElement.InnerXml)) { return; }
            GroupDynamicFields = SerializatonUtil.DeserializeFromXml<List<GroupDynamicField>>(xmlElement.InnerXml);
        }


        internal GroupDynamicFieldParamter(List<GroupDynamicField> dynamicFields) : base(ParaDynamicFieldExpression)
        {
            GroupDynamicFields = dynamicFields;
        }

        public static GroupDynamicFieldParamter Create(List<GroupDynamicField> dynamicFields)
        {
            return new GroupDynamicFieldParamter(dynamicFields);
        }

        [Serializable]
        public class GroupDynamicField
        {
            private string _dynamicFieldKey;
            private string _groupExpression;
            private string _expression;
            private List<string> _regexRefField;

            public string DynamicFieldKey { get => _dynamicFieldKey; set => _dynamicFieldKey = value; }
            public string GroupExpression { get => _groupExpression; set => _groupExpression = value; }
            public string Expression { get => _expression; set => _expression = value; }
            public List<string> RegexRefField { get => _regexRefField; set => _regexRefField = value; }
        }


        #region 重载函数

        protected override void InnerWrtieXml(XmlDocument xmlDocument, XmlElement xmlPara)
        {
            // A null or empty list leaves the element untouched, and reading it back gives null.
            if (GroupDynamicFields == null || GroupDynamicFields.Count == 0) { return; }
            var innerXmlStr = SearializeXmlInner(GroupDynamicFields);
            xmlPara.InnerXml = innerXmlStr;
        }

        internal override void InitParams(DataExtend dataExtend)
        {
            dataExtend.AddDataExtendParameter(this);
        }

        internal override void FillDataSource(R1PrintDataSource dataSource)
        {
            // This sets only GroupFieldExpressions. It replaces any earlier value, and a null list
            // sets null.
            dataSource.GroupFieldExpressions =
                Convert(GroupDynamicFields, _dynamicFieldConvertor);
        }

        #endregion

        #region 成员函数

        private static List<T> Convert<T, TU>(List<TU> srcList, Converter<TU, T> convertFunc)
        {
            if (srcList == null) { return null; }
            return srcList.ConvertAll(convertFunc);
        }

        private static Converter<GroupDynamicField, GroupDynamicFieldExpression> _dynamicFieldConvertor = DynamicField2Expression;
        /// <summary>
        /// All four members are copied, and the RegexRefField list is shared by reference.
        /// </summary>
        private static GroupDynamicFieldExpression DynamicField2Expression(GroupDynamicField billField)
        {
            if (billField == null) { return null; }
            return new GroupDynamicFieldExpression
            {
                DynamicFieldKey = billField.DynamicFieldKey,
                GroupExpression = billField.GroupExpression,
                Expression = billField.Expression,
                RegexRefField = billField.RegexRefField,
            };
        }



        #endregion




    }





}
