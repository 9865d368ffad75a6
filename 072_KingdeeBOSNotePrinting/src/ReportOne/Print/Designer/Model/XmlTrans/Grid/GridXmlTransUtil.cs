/*
 * Converts the designer's grid content to and from XML: cell values, merged-cell blocks and row
 * groups. Each loadCellValue overload reads the cell's "Value" child and builds a value object
 * chosen by its "type" attribute, and each saveCellValue overload writes the reverse, choosing by
 * the value's numeric cell type. Statistic type and range are names in XML but integer codes in
 * memory, and four private helpers convert between the two. The nested savers gather state over
 * per-cell or per-row calls and write it only when saveMergeBlocks or saveGroups is called.
 * GroupsLoader.loadGroups must run before supplyGroup, because rows refer to groups only by id.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common.GridCompute;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.SimpleDataGrid;
using Kingdee.BOS.Util;
using System;
using System.Collections;
using System.Drawing;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans.Grid
{
    /// <summary>	xml 转换表格元素相关的类的工具类.	</summary>
    internal class GridXmlTransUtil
    {

        /// <summary>设置统计字段的统计方式（求和？平均？极大？极小？ ）的属性名。</summary>
        internal const String STAT_SUM = "sum";
        /// <summary>
        /// The other statistic names. loadStatType matches all five without regard to case and maps
        /// them to codes 1 to 5 in this order, and saveStatType maps the codes back.
        /// </summary>
        internal const String STAT_AVG = "avg";
        internal const String STAT_MAX = "max";
        internal const String STAT_MIN = "min";
        internal const String STAT_COUNT = "count";

        /// <summary>设置统计字段的统计范围（本组？全表？本组累计？全表累计？ ）的属性名。</summary>
        internal const String STAT_RANGE_GROUP = "group";
        /// <summary>
        /// loadStatRange compares "area" and "cumulation". It never compares "group", but "group"
        /// is still what any other text, including "group" itself, falls back to.
        /// </summary>
        internal const String STAT_RANGE_AREA = "area";
        internal const String STAT_RANGE_CUMULATION = "cumulation";
        /// <summary>
        /// Used both as the cell "type" of a plain field value in every load and save overload, and
        /// as the group "according" value that GroupsSaver writes for any according type other than
        /// 2.
        /// </summary>
        internal const String GROUP_ACCORDING_FIELD = "field";
        /// <summary>
        /// Only groups use this. GroupsLoader gives according type 2 only when the attribute equals
        /// this text exactly, case included.
        /// </summary>
        internal const String GROUP_ACCORDING_FORMULA = "formula";

        /// <summary>
        /// Loads a data-grid cell. A missing "Value" child leaves the cell untouched, but a present
        /// one must carry "type", or reading its Value throws NullReferenceException. An
        /// unrecognised type still calls setValue with null, which replaces any earlier value. The
        /// pre, suf and whiteSpaceIgnoreCellCode attributes are applied whatever the type.
        /// </summary>
        public static void loadCellValue(XmlElement nodeCell, DataGridCell cell)
        {
            // The element indexer returns the first child element named "Value", or null when
            // there is none.
            XmlElement nodeValue = (XmlElement)nodeCell["Value"];
            if (nodeValue != null)
            {
                ICellValue value = null;
                String type = nodeValue.Attributes["type"].Value;
                String strValue;
                if (type == "text")
                {	//文本在这里处理，其它的统一转字符串，然后封装起来。
                    // Text keeps InnerText untrimmed, so leading and trailing spaces that
                    // saveCellValue wrote into its CDATA section survive. Every other type below
                    // is trimmed.
                    strValue = nodeValue.InnerText;
                    value = new Text(strValue);
                }
                else if (type == GROUP_ACCORDING_FIELD)
                {
                    // Trimmed so that whitespace or line breaks around the name in the XML do not
                    // become part of the field name.
                    strValue = nodeValue.InnerText.Trim();
                    value = ReportOne.Common.Element.Grid.CellValue.CellField.create(strValue, null);
                }
                else if (type == "stat")
                {
                    // The stat value is built in place. Each setter below casts value back to
                    // StatField because the variable is typed as ICellValue.
                    value = new StatField();
                    strValue = nodeValue.InnerText.Trim();
                    Field field = Field.ValueOf(strValue, null);
                    ((StatField)value).setField(field);
                    // "stat" and "range" are required, and a missing one throws
                    // NullReferenceException, unlike the optional attributes that follow. Unknown
                    // names fall back through loadStatType and loadStatRange; for example,
                    // "median" gives code 1.
                    String strType = nodeValue.Attributes["stat"].Value;
                    ((StatField)value).setType(loadStatType(strType));
                    String strRange = nodeValue.Attributes["range"].Value;
                    ((StatField)value).setRange(loadStatRange(strRange));
                    // An absent statFilter becomes an empty string, never null.
                    String statFilter = nodeValue.Attributes["statFilter"] == null ? string.Empty : nodeValue.Attributes["statFilter"].Value;
                    ((StatField)value).StatFilter = statFilter;
                    #region 是否自定义字段
                    // bool.TryParse accepts "true" or "false" in any case with surrounding
                    // whitespace, and sets the out value to false on any other text. The flag is
                    // therefore true only when written as true. Absent or blank attributes skip
                    // the parse and stay false.
                    bool isCustomField = false;
                    string _isCustomField = nodeValue.Attributes["isCustomField"] == null ? string.Empty : nodeValue.Attributes["isCustomField"].Value;
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(_isCustomField))
                    {
                        bool.TryParse(_isCustomField, out isCustomField);
                    }
                    ((StatField)value).setIsCustomField(isCustomField);
                    #endregion
                    #region 是否只统计一次
                    // Parsed by the same rule as isCustomField. Only the data-grid saver writes
                    // this flag, and the simple-grid loader never reads it.
                    bool isStatOnceField = false;
                    string _isStatOnceField = nodeValue.Attributes["isStatOnceField"] == null ? string.Empty : nodeValue.Attributes["isStatOnceField"].Value;
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(_isStatOnceField))
                    {
                        bool.TryParse(_isStatOnceField, out isStatOnceField);
                    }
                    ((StatField)value).IsStatOnceField = isStatOnceField;
                    #endregion
                    #region 是否特殊处理的字段(特殊条件下，需要自己生成该字段)
                    // Parsed by the same rule again: absent, blank or unparsable text leaves the
                    // flag false.
                    bool isOtherSourceField = false;
                    string _isOtherSourceField = nodeValue.Attributes["isOtherSourceField"] == null ? string.Empty : nodeValue.Attributes["isOtherSourceField"].Value;
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(_isOtherSourceField))
                    {
                        bool.TryParse(_isOtherSourceField, out isOtherSourceField);
                    }
                    ((StatField)value).IsOtherSourceField = isOtherSourceField;
                    #endregion
                }
                else if (type == "compute")
                {
                    // The GridCompute is created even when there is no "Expr" child, so the cell
                    // still holds a compute value without an expression. This matches
                    // saveCellValue, which writes no expression when it is null.
                    value = new GridCompute();
                    XmlElement nodeExpr = nodeValue["Expr"];
                    if (nodeExpr != null)
                    {
                        // ExprXmlTransUtil.load builds the expression from the nested element. Its
                        // counterpart, ExprXmlTransUtil.save, is used by saveCellValue.
                        AbstractExpr expr = ExprXmlTransUtil.load(nodeExpr);
                        ((GridCompute)value).setExpr(expr);
                    }
                }
                else if (type == "dynamic")
                {
                    // The saver writes a separate "Data" element beside "Value" for dynamic cells.
                    // Loading reads only the name here and does not consult that element.
                    strValue = nodeValue.InnerText.Trim();
                    value = DynamicField.create(strValue, null);
                }
                // Runs for every type, so an unrecognised type overwrites the cell with null.
                cell.setValue(value);
                // The saver writes prefix and suffix cell codes only when they are not blank. An
                // absent attribute leaves the cell's current code in place.
                if (nodeValue.Attributes["pre"] != null)
                {
                    cell.setPreCellCode(nodeValue.Attributes["pre"].Value);
                }
                if (nodeValue.Attributes["suf"] != null)
                {
                    cell.setSufCellCode(nodeValue.Attributes["suf"].Value);
                }
                if (nodeValue.Attributes["whiteSpaceIgnoreCellCode"] != null)
                {
                    // Unlike the other flags, this one uses Convert.ToBoolean, which throws
                    // FormatException for text other than true or false in any case. The saver
                    // always writes it with bool.ToString, as "True" or "False".
                    cell.WhiteSpaceIgnoreCellCode = Convert.ToBoolean(nodeValue.Attributes["whiteSpaceIgnoreCellCode"].Value);
                }
            }
        }
        /// <summary>
        /// Simple-grid version of the data-grid loader, with the same type dispatch. It has no pre,
        /// suf or whiteSpaceIgnoreCellCode handling, and its stat branch reads only statFilter and
        /// isCustomField, which is exactly what the simple-grid saveCellValue writes.
        /// </summary>
        public static void loadCellValue(XmlElement nodeCell, SimpleDataGridCell cell)
        {
            XmlElement nodeValue = (XmlElement)nodeCell["Value"];
            if (nodeValue != null)
            {
                ICellValue value = null;
                String type = nodeValue.Attributes["type"].Value;
                String strValue;
                if (type == "text")
                {	//文本在这里处理，其它的统一转字符串，然后封装起来。
                    strValue = nodeValue.InnerText;
                    value = new Text(strValue);
                }
                else if (type == GROUP_ACCORDING_FIELD)
                {
                    strValue = nodeValue.InnerText.Trim();
                    value = ReportOne.Common.Element.Grid.CellValue.CellField.create(strValue, null);
                }
                else if (type == "stat")
                {
                    // Needs the same "stat" and "range" attributes, with the same fallbacks, as
                    // the data-grid loader.
                    value = new StatField();
                    strValue = nodeValue.InnerText.Trim();
                    Field field = Field.ValueOf(strValue, null);
                    ((StatField)value).setField(field);
                    String strType = nodeValue.Attributes["stat"].Value;
                    ((StatField)value).setType(loadStatType(strType));
                    String strRange = nodeValue.Attributes["range"].Value;
                    ((StatField)value).setRange(loadStatRange(strRange));
                    String statFilter = nodeValue.Attributes["statFilter"] == null ? string.Empty : nodeValue.Attributes["statFilter"].Value;
                    ((StatField)value).StatFilter = statFilter;
                    #region 是否自定义字段
                    bool isCustomField = false;
                    string _isCustomField = nodeValue.Attributes["isCustomField"] == null ? string.Empty : nodeValue.Attributes["isCustomField"].Value;
                    // Absent or blank text skips the parse, and unparsable text leaves the flag
                    // false.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(_isCustomField))
                    {
                        bool.TryParse(_isCustomField, out isCustomField);
                    }
                    ((StatField)value).setIsCustomField(isCustomField);
                    #endregion
                }
                else if (type == "compute")
                {
                    // The expression is optional here, as in the data-grid loader.
                    value = new GridCompute();
                    XmlElement nodeExpr = nodeValue["Expr"];
                    if (nodeExpr != null)
                    {
                        AbstractExpr expr = ExprXmlTransUtil.load(nodeExpr);
                        ((GridCompute)value).setExpr(expr);
                    }
                }
                else if (type == "dynamic")
                {
                    strValue = nodeValue.InnerText.Trim();
                    value = DynamicField.create(strValue, null);
                }
                // An unknown type stores null here too.
                cell.setValue(value);
            }
        }

        /// <summary>
        /// Maps a statistic name to its code, ignoring case: "SUM" or "sum" gives 1, "avg" 2, "max"
        /// 3, "min" 4 and "count" 5. Anything else, including null and the "unknown" that
        /// saveStatType writes for an unmapped code, gives 1, so such a statistic reloads as sum.
        /// </summary>
        private static int loadStatType(string statType)
        {
            if (String.Compare(STAT_SUM, statType, true) == 0)
            {
                return 1;
            }
            else if (String.Compare(STAT_AVG, statType, true) == 0)
            {
                return 2;
            }
            else if (String.Compare(STAT_MAX, statType, true) == 0)
            {
                return 3;
            }
            else if (String.Compare(STAT_MIN, statType, true) == 0)
            {
                return 4;
            }
            else if (String.Compare(STAT_COUNT, statType, true) == 0)
            {
                return 5;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Maps a range name to its code, ignoring case: "area" gives 17 and "cumulation" gives 16.
        /// Every other text, including "group", null and the "unsure" that saveStatRange writes for
        /// an unmapped code, gives 18, which saveStatRange writes back as "group".
        /// </summary>
        private static int loadStatRange(string statRange)
        {
            if (String.Compare(STAT_RANGE_AREA, statRange, true) == 0)
            {
                return 17;
            }
            else if (String.Compare(STAT_RANGE_CUMULATION, statRange, true) == 0)
            {
                return 16;
            }
            else
            {
                return 18;
            }
        }

        /// <summary>
        /// Layout-grid loader. It understands only text and field values, and any other type stores
        /// null. A field value without the "dataSource" attribute, as saved for an invalid field,
        /// also stores null. "alias" is optional.
        /// </summary>
        public static void loadCellValue(XmlElement nodeCell, LayoutGridCell cell)
        {
            XmlElement nodeValue = (XmlElement)nodeCell["Value"];
            if (nodeValue != null)
            {
                ICellValue value = null;
                String type = nodeValue.Attributes["type"].Value;
                String strValue;
                if (type == "text")
                {	//文本在这里处理，其它的统一转字符串，然后封装起来。
                    strValue = nodeValue.InnerText;
                    value = new Text(strValue);
                }
                else if (type == GROUP_ACCORDING_FIELD && nodeValue.Attributes["dataSource"] != null)
                {
                    // The data source name is used untrimmed, while the field name is trimmed.
                    // Alias is passed as null when its attribute is absent.
                    String ds = nodeValue.Attributes["dataSource"].Value;
                    strValue = nodeValue.InnerText.Trim();
                    if (nodeValue.Attributes["alias"] != null)
                    {
                        value = CellAloneField.create(ds, strValue, nodeValue.Attributes["alias"].Value);
                    }
                    else
                    {
                        value = CellAloneField.create(ds, strValue, null);
                    }
                }
                cell.setValue(value);
            }
        }
        /// <summary>
        /// Writes a data-grid cell's value as a "Value" child of nodeCell, plus a "Data" element
        /// for code 4. A null value writes nothing. For null or empty text isValuable becomes
        /// false, so Value is not appended, and the pre, suf and whiteSpaceIgnoreCellCode
        /// attributes set on it are not written either.
        /// </summary>
        internal static void saveCellValue(DataGridCell cell, XmlElement nodeCell)
        {
            ICellValue value = cell.getValue();
            if (value != null)
            {
                int type = value.getCellType();
                // Appended before Value, so for these cells Data comes first in the output. Its
                // dataSource is always the fixed text "FBillHead", and loadCellValue does not read
                // it.
                if (type == 4)
                {
                    XmlElement nodeDatas = nodeCell.OwnerDocument.CreateElement("Data");
                    XmlAttribute attrDatasrouce = nodeDatas.OwnerDocument.CreateAttribute("dataSource");
                    attrDatasrouce.Value = "FBillHead";
                    nodeDatas.Attributes.Append(attrDatasrouce);
                    nodeCell.AppendChild(nodeDatas);
                }
                XmlElement nodeValue = nodeCell.OwnerDocument.CreateElement("Value");
                // Stays true for every case except empty text. An unrecognised code therefore
                // still appends a Value element, one without a type attribute.
                bool isValuable = true;
                switch (type)
                {
                    case 1:
                        {
                            XmlAttribute attrType = nodeCell.OwnerDocument.CreateAttribute("type");
                            attrType.Value = "text";
                            nodeValue.Attributes.Append(attrType);
                            String strValue = ((Text)value).getText();
                            // Uses IsNullOrEmpty rather than a whitespace test, so text made only
                            // of spaces is still saved.
                            isValuable = (!ObjectUtils.IsNullOrEmpty(strValue));
                            // The CDATA section keeps markup characters and surrounding whitespace
                            // intact, and loadCellValue reads the text back through InnerText
                            // without trimming.
                            nodeValue.AppendChild(nodeCell.OwnerDocument.CreateCDataSection(strValue));
                            break;
                        }
                    case 2:
                        {
                            XmlAttribute attrType = nodeCell.OwnerDocument.CreateAttribute("type");
                            attrType.Value = GROUP_ACCORDING_FIELD;
                            nodeValue.Attributes.Append(attrType);
                            // Only the field's name is stored. Loading rebuilds the value from
                            // that name with CellField.create and a null second argument.
                            Field field = (Field)value;
                            String strValue = field.Name;
                            nodeValue.InnerText = strValue;
                            break;
                        }
                    case 3:
                        {
                            XmlAttribute attrType = nodeCell.OwnerDocument.CreateAttribute("type");
                            attrType.Value = "stat";
                            nodeValue.Attributes.Append(attrType);
                            // A stat with no field still writes stat and range, but leaves the
                            // element text empty, which loads back through Field.ValueOf with an
                            // empty string.
                            Field field = ((StatField)value).getField();
                            if (field != null)
                            {
                                String strValue = field.Name;
                                nodeValue.InnerText = strValue;
                            }
                            XmlAttribute attrStat = nodeCell.OwnerDocument.CreateAttribute("stat");
                            // Both values go through the private name maps. An unmapped code
                            // writes "unknown" or "unsure", which loads back as 1 or 18.
                            attrStat.Value = saveStatType((StatField)value);
                            nodeValue.Attributes.Append(attrStat);
                            XmlAttribute attrRange = nodeCell.OwnerDocument.CreateAttribute("range");
                            attrRange.Value = saveStatRange((StatField)value);
                            nodeValue.Attributes.Append(attrRange);
                            // Always written, even when empty; the loader treats an absent
                            // attribute and an empty one the same.
                            XmlAttribute statFilter_Xml = nodeCell.OwnerDocument.CreateAttribute("statFilter");
                            statFilter_Xml.Value = ((StatField)value).StatFilter;
                            nodeValue.Attributes.Append(statFilter_Xml);
                            XmlAttribute isCustomField_Xml = nodeCell.OwnerDocument.CreateAttribute("isCustomField");
                            // The three flags are written with bool.ToString as "True" or "False",
                            // which bool.TryParse in the loader accepts regardless of case.
                            isCustomField_Xml.Value = ((StatField)value).getIsCustomField().ToString();
                            nodeValue.Attributes.Append(isCustomField_Xml);
                            XmlAttribute isStatOnceField_Xml = nodeCell.OwnerDocument.CreateAttribute("isStatOnceField");
                            isStatOnceField_Xml.Value = ((StatField)value).IsStatOnceField.ToString();
                            nodeValue.Attributes.Append(isStatOnceField_Xml);
                            XmlAttribute isOtherFieldAttr = nodeCell.OwnerDocument.CreateAttribute("isOtherSourceField");
                            isOtherFieldAttr.Value = ((StatField)value).IsOtherSourceField.ToString();
                            nodeValue.Attributes.Append(isOtherFieldAttr);
                            break;
                        }
                    case 11:
                        {
                            XmlAttribute attrType = nodeCell.OwnerDocument.CreateAttribute("type");
                            attrType.Value = "compute";
                            nodeValue.Attributes.Append(attrType);
                            AbstractExpr expr = ((GridCompute)value).getExpr();
                            // With a null expression only the type attribute is written, and the
                            // loader turns that into a GridCompute without an expression.
                            if (expr != null)
                            {
                                XmlElement nodeExpr = ExprXmlTransUtil.save(expr, nodeCell);
                                nodeValue.AppendChild(nodeExpr);
                            }
                            break;
                        }
                    case 4:
                        {
                            XmlAttribute attrType = nodeCell.OwnerDocument.CreateAttribute("type");
                            attrType.Value = "dynamic";
                            nodeValue.Attributes.Append(attrType);
                            // Stored by name only, like a field, and rebuilt on load with
                            // DynamicField.create.
                            DynamicField field = (DynamicField)value;
                            String strValue = field.Name;
                            nodeValue.InnerText = strValue;
                            break;
                        }
                    default:
                        break;
                }
                // Only non-blank codes are written, so a whitespace-only prefix or suffix is not
                // saved.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(cell.getPreCellCode()))
                {
                    XmlAttribute attrPrefix = nodeCell.OwnerDocument.CreateAttribute("pre");
                    attrPrefix.Value = cell.getPreCellCode();
                    nodeValue.Attributes.Append(attrPrefix);
                }
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(cell.getSufCellCode()))
                {
                    XmlAttribute attrSuffix = nodeCell.OwnerDocument.CreateAttribute("suf");
                    attrSuffix.Value = cell.getSufCellCode();
                    nodeValue.Attributes.Append(attrSuffix);
                }
                if (nodeCell != null)
                {
                    XmlAttribute xml_whiteSpaceIgnoreCellCode = nodeCell.OwnerDocument.CreateAttribute("whiteSpaceIgnoreCellCode");
                    // Written for every non-null value as "True" or "False", which
                    // Convert.ToBoolean in the loader accepts.
                    xml_whiteSpaceIgnoreCellCode.Value = cell.WhiteSpaceIgnoreCellCode.ToString();
                    nodeValue.Attributes.Append(xml_whiteSpaceIgnoreCellCode);
                }
                // This is the only point where the built element joins the document. For empty
                // text it is discarded together with its attributes.
                if (isValuable) nodeCell.AppendChild(nodeValue);
            }
        }
        /// <summary>
        /// Simple-grid counterpart of the data-grid saver, with the same codes and text rule. It
        /// writes no Data element for dynamic values and no pre, suf or whiteSpaceIgnoreCellCode
        /// attributes. Besides stat and range, stat values carry only statFilter and isCustomField,
        /// matching the simple-grid loader.
        /// </summary>
        internal static void saveCellValue(SimpleDataGridCell cell, XmlElement nodeCell)
        {
            ICellValue value = cell.getValue();
            bool isValuable = true;
            if (value != null)
            {
                XmlElement nodeValue = nodeCell.OwnerDocument.CreateElement("Value");
                switch (value.getCellType())
                {
                    case 1:
                        {
                            XmlAttribute attrType = nodeCell.OwnerDocument.CreateAttribute("type");
                            attrType.Value = "text";
                            nodeValue.Attributes.Append(attrType);
                            String strValue = ((Text)value).getText();
                            // Whitespace-only text is kept, while null or empty text drops the
                            // element.
                            isValuable = (!ObjectUtils.IsNullOrEmpty(strValue));
                            nodeValue.AppendChild(nodeCell.OwnerDocument.CreateCDataSection(strValue));
                            break;
                        }
                    case 2:
                        {
                            XmlAttribute attrType = nodeCell.OwnerDocument.CreateAttribute("type");
                            attrType.Value = GROUP_ACCORDING_FIELD;
                            nodeValue.Attributes.Append(attrType);
                            Field field = (Field)value;
                            String strValue = field.Name;
                            nodeValue.InnerText = strValue;
                            break;
                        }
                    case 3:
                        {
                            XmlAttribute attrType = nodeCell.OwnerDocument.CreateAttribute("type");
                            attrType.Value = "stat";
                            nodeValue.Attributes.Append(attrType);
                            // As in the data-grid case, a missing field leaves the element text
                            // empty.
                            Field field = ((StatField)value).getField();
                            if (field != null)
                            {
                                String strValue = field.Name;
                                nodeValue.InnerText = strValue;
                            }
                            XmlAttribute attrStat = nodeCell.OwnerDocument.CreateAttribute("stat");
                            attrStat.Value = saveStatType((StatField)value);
                            nodeValue.Attributes.Append(attrStat);
                            XmlAttribute attrRange = nodeCell.OwnerDocument.CreateAttribute("range");
                            attrRange.Value = saveStatRange((StatField)value);
                            nodeValue.Attributes.Append(attrRange);
                            XmlAttribute statFilter_Xml = nodeCell.OwnerDocument.CreateAttribute("statFilter");
                            statFilter_Xml.Value = ((StatField)value).StatFilter;
                            nodeValue.Attributes.Append(statFilter_Xml);
                            XmlAttribute isCustomField_Xml = nodeCell.OwnerDocument.CreateAttribute("isCustomField");
                            // Written as "True" or "False" by bool.ToString and parsed back by
                            // bool.TryParse.
                            isCustomField_Xml.Value = ((StatField)value).getIsCustomField().ToString();
                            nodeValue.Attributes.Append(isCustomField_Xml);
                            break;
                        }
                    case 11:
                        {
                            XmlAttribute attrType = nodeCell.OwnerDocument.CreateAttribute("type");
                            attrType.Value = "compute";
                            nodeValue.Attributes.Append(attrType);
                            AbstractExpr expr = ((GridCompute)value).getExpr();
                            if (expr != null)
                            {
                                // A null expression leaves Value carrying only its type.
                                XmlElement nodeExpr = ExprXmlTransUtil.save(expr, nodeCell);
                                nodeValue.AppendChild(nodeExpr);
                            }
                            break;
                        }
                    case 4:
                        {
                            XmlAttribute attrType = nodeCell.OwnerDocument.CreateAttribute("type");
                            attrType.Value = "dynamic";
                            nodeValue.Attributes.Append(attrType);
                            DynamicField field = (DynamicField)value;
                            String strValue = field.Name;
                            // Stored by name only and rebuilt with DynamicField.create on load.
                            nodeValue.InnerText = strValue;
                            break;
                        }
                    default:
                        break;
                }
                // Unrecognised codes still append a Value element that has no type attribute.
                if (isValuable) nodeCell.AppendChild(nodeValue);
            }
        }


        /// <summary>
        /// Inverse of loadStatType: codes 1 to 5 give sum, avg, max, min and count. Any other code
        /// gives "unknown", which loadStatType does not match and reads as 1, so such a statistic
        /// reloads as sum.
        /// </summary>
        private static String saveStatType(StatField designStat)
        {
            switch (designStat.getType())
            {
                case 1:
                    return STAT_SUM;
                case 2:
                    return STAT_AVG;
                case 3:
                    return STAT_MAX;
                case 4:
                    return STAT_MIN;
                case 5:
                    return STAT_COUNT;
                default:
                    return "unknown";
            }
        }

        /// <summary>
        /// Inverse of loadStatRange: 18 gives group, 17 area and 16 cumulation. Any other code
        /// gives "unsure", which loadStatRange reads as 18, so it reloads as group.
        /// </summary>
        private static String saveStatRange(StatField designStat)
        {
            switch (designStat.getRange())
            {
                case 18:
                    return STAT_RANGE_GROUP;
                case 17:
                    return STAT_RANGE_AREA;
                case 16:
                    return STAT_RANGE_CUMULATION;
                default:
                    return "unsure";
            }
        }

        /// <summary>
        /// Layout-grid saver that handles only text (code 1) and CellAloneField (code 21) values.
        /// Any other non-null value still appends a Value element without a type attribute.
        /// </summary>
        internal static void saveCellValue(LayoutGridCell cell, XmlElement nodeCell)
        {
            ICellValue value = cell.getValue();
            bool isValuable = true;
            if (value != null)
            {
                XmlElement nodeValue = nodeCell.OwnerDocument.CreateElement("Value");
                switch (value.getCellType())
                {
                    case 1:
                        {
                            XmlAttribute attrType = nodeCell.OwnerDocument.CreateAttribute("type");
                            attrType.Value = "text";
                            nodeValue.Attributes.Append(attrType);
                            String strValue = ((Text)value).getText();
                            isValuable = (!ObjectUtils.IsNullOrEmpty(strValue));
                            // The CDATA section is created through nodeValue's owner document.
                            // That is the same document as nodeCell's, because nodeValue was
                            // created from it.
                            nodeValue.AppendChild(nodeValue.OwnerDocument.CreateCDataSection(strValue));
                            break;
                        }
                    case 21:
                        {
                            XmlAttribute attrType = nodeCell.OwnerDocument.CreateAttribute("type");
                            attrType.Value = GROUP_ACCORDING_FIELD;
                            nodeValue.Attributes.Append(attrType);
                            CellAloneField field = (CellAloneField)value;

                            // An invalid field writes the type alone, with no name or data source,
                            // so the saved cell carries no field to restore.
                            if (!field.isInvalid())
                            {
                                XmlAttribute attrDataSource = nodeCell.OwnerDocument.CreateAttribute("dataSource");
                                // The layout loader reads dataSource, alias and the field name
                                // back and passes them to CellAloneField.create in the order data
                                // source, name, alias.
                                attrDataSource.Value = field.GetDs();
                                nodeValue.Attributes.Append(attrDataSource);
                                XmlAttribute attrAlias = nodeCell.OwnerDocument.CreateAttribute("alias");
                                attrAlias.Value = field.GetField().Alias;
                                nodeValue.Attributes.Append(attrAlias);
                                String strValue = field.GetField().Name;
                                nodeValue.InnerText = strValue;
                            }
                            break;
                        }
                    default:
                        break;
                }
                if (isValuable) nodeCell.AppendChild(nodeValue);
            }
        }


        /// <summary>
        /// 处理单元格合并块的加载。
        /// </summary>
        internal class MergeBlocksLoader
        {

            /// <summary>
            /// 加载表格中的“单元格合并块”。
            /// </summary>
            ///<param name="nodeGrid">含有表格中的单元格合并块的<code>XmlElement</code>节点。</param>
            /// <param name="grid">单元格合并块所属的表格。</param>
            public static void loadMergeBlock(XmlElement nodeGrid, AbstractGrid grid)
            {
                //读取“单元格合并块”。
                XmlElement nodeMergeBlocks = (XmlElement)nodeGrid["MergeBlocks"];
                // When there is no MergeBlocks element, no cell is given a merge block and any
                // existing ones are left unchanged.
                if (nodeMergeBlocks != null)
                {
                    //遍历每个“单元格合并块”，设定表格中各个单元格的合并块属性。
                    foreach (XmlElement nodeMergeBlock in nodeMergeBlocks.ChildNodes)
                    {
                        // The foreach casts every child to XmlElement, so the node must contain
                        // only elements. Of those, only "Block" elements are used and the rest are
                        // skipped. A missing or non-numeric bound makes int.Parse throw.
                        if (nodeMergeBlock.Name == "Block")
                        {
                            //读取属性。
                            int left = int.Parse(nodeMergeBlock.Attributes["left"].Value),
                                right = int.Parse(nodeMergeBlock.Attributes["right"].Value),
                                top = int.Parse(nodeMergeBlock.Attributes["top"].Value),
                                bottom = int.Parse(nodeMergeBlock.Attributes["bottom"].Value);

                            //创建一个单元格合并块。
                            MergeBlock mergeBlock = MergeBlock.create(left,right,top,bottom);

                            //分配给表格中的各个单元格。
                            for (int y = top; y <= bottom;y++)
                            {
                                // Both bounds are inclusive. For left 1, right 2, top 0 and bottom
                                // 1, the loops visit rows 0 and 1 and columns 1 and 2, giving four
                                // cells that share one MergeBlock instance.
                                for (int x = left; x <= right; x++)
                                {
                                    // getCell is called with the row index y first and the column
                                    // index x second.
                                    AbstractCell cell = grid.getCell(y, x);
                                    cell.setMergeBlock(mergeBlock);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 处理分组的加载。
        /// </summary>
        internal class GroupsLoader
        {

            /// <summary>
            /// Maps the "id" text of each Group element to its R1PrintGroup. loadGroups fills it
            /// and supplyGroup reads it, so a single instance must serve both calls for the same
            /// grid.
            /// </summary>
            private Hashtable mapGroups = new Hashtable();

            /// <summary>
            /// Reads each child of the Groups element into a group keyed by its id. A missing
            /// Groups element leaves the map empty. Every child is cast to XmlElement and must have
            /// an "id" attribute.
            /// </summary>
            public void loadGroups(XmlElement nodeGrid)
            {
                XmlElement nodeGroups = (XmlElement)nodeGrid["Groups"];
                if (nodeGroups == null)
                {
                    return;
                }
                String id;
                R1PrintGroup group;
                foreach (XmlElement nodeGroup in nodeGroups.ChildNodes)
                {
                    id = nodeGroup.Attributes["id"].Value;
                    // The element text goes to the constructor; saveGroups writes getAccording()
                    // there.
                    group = new R1PrintGroup(nodeGroup.InnerText);
                    // Only the exact text "formula" gives according type 2. A missing attribute,
                    // "field" or any other value gives 1.
                    if (nodeGroup.Attributes["according"] != null && GridXmlTransUtil.GROUP_ACCORDING_FORMULA == nodeGroup.Attributes["according"].Value)
                    {
                        group.setAccordingType(2);
                    }
                    else
                    {
                        group.setAccordingType(1);
                    }
                    // dividePage counts only when it is exactly "true" in lower case, because ==
                    // compares strings ordinally. The saver writes exactly that form.
                    group.setDividePageWhenDifferGroup(
                    nodeGroup.Attributes["dividePage"] != null && "true" == nodeGroup.Attributes["dividePage"].Value);

                    //不同的组重新开始页码
                    group.setPageNumberWhenDifferGroup(nodeGroup.Attributes["newPageNumber"] != null && StringUtils.EqualsIgnoreCase(nodeGroup.Attributes["newPageNumber"].Value, "true"));

                    // Hashtable.Add throws ArgumentException for a repeated id.
                    mapGroups.Add(id, group);
                }
            }

            /// <summary>
            /// Attaches the group that a row refers to. The id comes from the attribute named by
            /// STAT_RANGE_GROUP, the same name storeGroup writes. An id that loadGroups did not
            /// load makes the Hashtable return null, so the row gets a null group. A missing
            /// attribute throws NullReferenceException.
            /// </summary>
            public void supplyGroup(XmlElement nodeRow, DataGridGroupRow row)
            {
                String id = nodeRow.Attributes[STAT_RANGE_GROUP].Value;
                R1PrintGroup group = (R1PrintGroup)mapGroups[id];
                row.setGroup(group);
            }
        }

        /// <summary>
        /// Collects merge blocks across storeMergeBlock calls made one cell at a time, then writes
        /// them all once in saveMergeBlocks. The calls must therefore come in that order.
        /// </summary>
        public class MergeBlocksSaver
        {
            /// <summary>
            /// Created by the first storeMergeBlock call, and stays null if that method is never
            /// called.
            /// </summary>
            private XmlElement nodeMergeBlocks = null;

            /// <summary>
            /// 保存表格中的“单元格合并块”。
            /// </summary>
            ///<param name="nodeGrid">表示保存有表格中的单元格合并块的<code>XmlElement</code>节点。</param>
            public void saveMergeBlocks(XmlElement nodeGrid)
            {
                // A MergeBlocks element with no Block children is not written. A grid without
                // merges therefore produces no MergeBlocks node, which loadMergeBlock accepts.
                if (nodeMergeBlocks != null && nodeMergeBlocks.ChildNodes.Count > 0)
                {
                    nodeGrid.AppendChild(nodeMergeBlocks);
                }
            }

            /// <summary>
            /// 保存每个单元格的“单元格合并块”到<code>nodeMergeBlocks</code>节点。
            /// </summary>
            /// <param name="grid">表格。</param>
            /// <param name="cell">单元格。</param>
            /// <param name="xml">供创建<code>XmlElement</code>等节点的生成工具。</param>
            public void storeMergeBlock(AbstractGrid grid, AbstractCell cell, XmlElement xml)
            {
                // The container is made from the owner document of the first xml passed in. Later
                // blocks are made from each call's own document, and XmlNode.AppendChild throws
                // ArgumentException if that document differs from the container's.
                if (nodeMergeBlocks == null)
                {
                    nodeMergeBlocks = xml.OwnerDocument.CreateElement("MergeBlocks");
                }
                if (cell.getMergeBlock() != null)
                {
                    MergeBlock mergeBlock = cell.getMergeBlock();
                    // The position from getIndexOfCell is passed to isFirstCell as X, then Y.
                    Point index = grid.getIndexOfCell(cell);
                    
                    //只有位于该“单元格合并块”左上角的第一个单元格才保存该“单元格合并块”到节点。
                    if (mergeBlock.isFirstCell(index.X,index.Y))
                    {
                        // The four inclusive bounds are written as decimal integers under the
                        // names that loadMergeBlock parses. A block covering rows 0 to 1 and
                        // columns 1 to 2 is saved once, from its first cell, as left 1, right 2,
                        // top 0 and bottom 1.
                        XmlElement nodeBlock = xml.OwnerDocument.CreateElement("Block");

                        XmlAttribute attrLeft = xml.OwnerDocument.CreateAttribute("left");
                        attrLeft.Value = mergeBlock.getLeft().ToString();
                        nodeBlock.Attributes.Append(attrLeft);
                        XmlAttribute attrRight = xml.OwnerDocument.CreateAttribute("right");
                        attrRight.Value = mergeBlock.getRight().ToString();
                        nodeBlock.Attributes.Append(attrRight);
                        XmlAttribute attrUp = xml.OwnerDocument.CreateAttribute("top");
                        attrUp.Value = mergeBlock.getTop().ToString();
                        nodeBlock.Attributes.Append(attrUp);
                        XmlAttribute attrBottom = xml.OwnerDocument.CreateAttribute("bottom");
                        attrBottom.Value = mergeBlock.getBottom().ToString();
                        nodeBlock.Attributes.Append(attrBottom);

                        nodeMergeBlocks.AppendChild(nodeBlock);
                    }
                }
            }            
        }

        /// <summary>
        /// Gives each distinct group a generated id while rows are stored, then writes all the
        /// groups at once. storeGroup must be called for every group row before saveGroups.
        /// </summary>
        public class GroupsSaver
        {

            /// <summary>
            /// Keyed by the group object, with its id as the value, so rows that share a group
            /// share one id. Key equality follows the Equals and GetHashCode of R1PrintGroup.
            /// </summary>
            private Hashtable mapGroups = new Hashtable();
            /// <summary>
            /// Counter for the next id. It only increases, so ids never repeat within one saver.
            /// </summary>
            private int iGroupId = 0;

            /// <summary>
            /// Writes the row's group id as the "group" attribute, which supplyGroup reads back. A
            /// null group makes ContainsKey throw ArgumentNullException.
            /// </summary>
            public void storeGroup(DataGridGroupRow row, XmlElement nodeRow)
            {
                String id;
                R1PrintGroup group = (R1PrintGroup)row.getGroup();
                if (mapGroups.ContainsKey(group))
                {
                    id = (String)mapGroups[group];
                }
                else
                {
                    // Ids follow the order in which groups first appear: rows with groups A, B, A
                    // get g0, g1, g0. The post-increment uses the old value, so the first id is
                    // g0.
                    id = "g" + (iGroupId++);
                    mapGroups.Add(group, id);
                }
                XmlAttribute attrGroupId = nodeRow.OwnerDocument.CreateAttribute(STAT_RANGE_GROUP);
                attrGroupId.Value = id;
                nodeRow.Attributes.Append(attrGroupId);
            }

            /// <summary>
            /// Writes a Groups element with one Group per stored group, or nothing at all when no
            /// group was stored.
            /// </summary>
            public void saveGroups(XmlElement nodeGrid)
            {
                if (mapGroups.Count > 0)
                {
                    XmlElement nodeGroups = nodeGrid.OwnerDocument.CreateElement("Groups");
                    R1PrintGroup group;
                    String id;
                    XmlElement nodeGroup;
                    // Hashtable enumeration order is unspecified, so Group elements may not appear
                    // in id order. The loader looks groups up by id, so this order does not affect
                    // loading.
                    foreach (Object key in mapGroups.Keys)
                    {
                        group = (R1PrintGroup)key;
                        id = (String)mapGroups[group];
                        nodeGroup = nodeGrid.OwnerDocument.CreateElement("Group");
                        XmlAttribute attrId = nodeGrid.OwnerDocument.CreateAttribute("id");
                        attrId.Value = id;
                        nodeGroup.Attributes.Append(attrId);
                        XmlAttribute attrAccording = nodeGrid.OwnerDocument.CreateAttribute("according");
                        // Only type 2 writes "formula". Every other type writes "field", which
                        // loads back as 1.
                        if (group.getAccordingType() == 2)
                        {
                            attrAccording.Value = GridXmlTransUtil.GROUP_ACCORDING_FORMULA;
                        }
                        else
                        {
                            attrAccording.Value = GridXmlTransUtil.GROUP_ACCORDING_FIELD;
                        }
                        nodeGroup.Attributes.Append(attrAccording);
                        // Both page flags are written only when true, and the loader treats a
                        // missing attribute as false.
                        if (group.isDividePageWhenDifferGroup())
                        {
                            XmlAttribute attrDividePage = nodeGrid.OwnerDocument.CreateAttribute("dividePage");
                            attrDividePage.Value = "true";
                            nodeGroup.Attributes.Append(attrDividePage);
                        }

                        //不同的组重新开始页码
                        if (group.IsNewPageNumberWhenDifferentGroup())
                        {
                            XmlAttribute attrNewPageNumber = nodeGrid.OwnerDocument.CreateAttribute("newPageNumber");
                            attrNewPageNumber.Value = "true";

                            nodeGroup.Attributes.Append(attrNewPageNumber);
                        }
                        // The according text becomes the element text, which is passed back to the
                        // R1PrintGroup constructor on load.
                        nodeGroup.InnerText = group.getAccording();
                        nodeGroups.AppendChild(nodeGroup);
                    }
                    // Appended only after all its Group children are built.
                    nodeGrid.AppendChild(nodeGroups);
                }

            }

        }
    }
}
