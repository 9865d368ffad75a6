/*
 * Builds the scheme model for a summary report and then gives every cell of a pivot table a style
 * name, while collecting the matching style definitions. GetSumRptSchemeInfo reads a scheme and
 * its sub-scheme into a RptSchemeInfo that holds dimensions, actual data types, business types and
 * item data types. SetPivotCellStyle then walks each row and cell and calls SetCellStyle, which
 * picks a base name from the cell's area or item data type. When a report style object is given,
 * SetCellStyle adds the style number to that name and calls AddCellStyle. AddCellStyle unzips the
 * area's stored JSON style into pivotDataModel.DicCellStyle. Before that, updateRptStyle rebuilds
 * any missing zipped style blobs from the style's entry rows and raises the IsUpdateRptStyle flag,
 * which each call passes on to the next.
 */
using System;


using System.Collections.Generic;

using System.Data;

using System.Drawing;

using System.Linq;

using System.Text;

using Kingdee.BOS;

using Kingdee.BOS.JSON;

using Kingdee.BOS.SyveDor.Entity;

using Kingdee.BOS.SyveDor.Pivot;

using Kingdee.BOS.Orm.DataEntity;

using Kingdee.BOS.Resource;

namespace Kingdee.BOS.SyveDor.Util
{
    public partial class PivotDataModelBuilder : AbstractDataModelBuilder
    {

        public partial class Formula
        {
            /// <summary>
            /// Holds a name and a parameter array; IsReset reads and writes the private _isReset
            /// flag.
            /// </summary>
            public string name;
            /// <summary>
            /// Starts false, so a new Formula reports IsReset as false until the setter is called.
            /// </summary>
            bool _isReset = false;
            public string[] parameters;

            /// <summary>
            /// 是否重置公式
            /// </summary>
            public bool IsReset
            {
                get
                {
                    return _isReset;
                }
                set
                {
                    _isReset = value;
                }
            }
        }

        /// <summary>
        /// 总计文本
        /// </summary>
        public string msgTotal = ResManager.LoadKDString("总计", "00215203030037754", (SubSystemType)2);
        /// <summary>
        /// 汇总名称
        /// </summary>
        public string strTotal = "total";
        /// <summary>
        /// 临时总计文字
        /// </summary>
        public string strSubTotal = "subtotal";
        /// <summary>
        /// 小计文本
        /// </summary>
        public string msgSubTotal = ResManager.LoadKDString("小计", "00215203030037755", (SubSystemType)2);

        /// <summary>
        /// 获取报表方案和报表样式信息模型
        /// </summary>
        /// <param name="sumScheme">对话框里 方案子类里的方案</param>
        /// <param name="scheme">sumScheme.Parent</param>
        /// <returns></returns>
        public RptSchemeInfo GetSumRptSchemeInfo(DynamicObject sumScheme, DynamicObject scheme, ReportProperty reportProperty, bool isShowTotal)
        {
            // Header values such as Id, Number, cycles, the multi-org flag and the report style
            // come from the parent scheme; dimensions, name display flags, actual types and data
            // types come from the sub-scheme.
            RptSchemeInfo rptSchemeInfo = new RptSchemeInfo();
            rptSchemeInfo.RptSchemeId = Convert.ToInt32(scheme["Id"]);
            rptSchemeInfo.Number = Convert.ToString(scheme["Number"]);
            // The Cycles value is turned into text and parsed by GetCurrReportCycles into a list
            // of cycle types.
            string reportCycles = ((scheme["Cycles"]).ToString());
            rptSchemeInfo.ReportCycleTypes = GetCurrReportCycles(reportCycles);
            // MinReportCycle comes from the largest ReportCycleType value in the list; Max throws
            // on an empty list, so the scheme must name at least one cycle.
            rptSchemeInfo.MinReportCycle = GetReportCycle(rptSchemeInfo.ReportCycleTypes.Max<ReportCycleType>());
            rptSchemeInfo.IsMultiOrg = Convert.ToBoolean(scheme["IsMulOrg"]);
            // Row and column totals are always placed behind and no sequence column is used,
            // whatever the scheme holds.
            rptSchemeInfo.RowTotalType = TotalType.Behind;
            rptSchemeInfo.ColTotalType = TotalType.Behind;
            rptSchemeInfo.SeqType = SeqType.None;
            rptSchemeInfo.ActualCycleType = IntToStringCycleType(Convert.ToString(scheme["SJCycle"]));
            rptSchemeInfo.RptStyle = scheme["RptStyleId"] as DynamicObject;
            rptSchemeInfo.RptStyleId = Convert.ToInt32((scheme["RptStyleId_Id"]));

            DynamicObjectCollection dimensionRows = sumScheme["DimensionEntry"] as DynamicObjectCollection;
            // Dimension rows are added to the model before the total switch below, because that
            // switch walks the row dimensions they create.
            AddDimensionItemToModel(dimensionRows, rptSchemeInfo, true);
            // When totals are hidden, the grand total is switched off and every row dimension item
            // loses its subtotal flag.
            if (!isShowTotal)
            {
                rptSchemeInfo.RowDimensionGroup.IsShowGrandTotal = false;
                foreach (DimensionItem di in rptSchemeInfo.RowDimensionGroup)
                {
                    di.IsTotal = false;
                }
            }
            // Both display flags are read as booleans from the sub-scheme and stored unchanged.
            rptSchemeInfo.ShowNameFirst = Convert.ToBoolean(sumScheme["ShowNamePosition"]);
            rptSchemeInfo.ShowNameSplit = Convert.ToBoolean(sumScheme["SplitShowName"]);

            DynamicObjectCollection ActTypeRows = sumScheme["ActualDataTypeEntry"] as DynamicObjectCollection;
            // Actual data type rows are added with the report property, which supplies the digit
            // and symbol settings.
            AddActualItemDataToModel(ActTypeRows, rptSchemeInfo, reportProperty);

            DynamicObjectCollection dataTypeRows = sumScheme["DataTypeEntry"] as DynamicObjectCollection;
            // i only advances when an ItemData is added, so rows without an ItemDataType do not
            // leave gaps in the order. Example: three rows where the second has no type give
            // orders 0 and 1.
            int i = 0;
            foreach (DynamicObject dataType in dataTypeRows)
            {
                DynamicObject businessType = dataType["BusinessType"] as DynamicObject;
                // Business types are keyed by Id; a repeated Id is skipped, so Dictionary.Add
                // never meets a duplicate key and the first Number seen is kept.
                if (businessType != null && (!rptSchemeInfo.BusinessTypes.ContainsKey(Convert.ToInt32(businessType["Id"]))))
                {
                    rptSchemeInfo.BusinessTypes.Add(Convert.ToInt32(businessType["Id"]), Convert.ToString(businessType["Number"]));
                }

                DynamicObject dynamicType = dataType["ItemDataType"] as DynamicObject;
                if (dynamicType != null)
                {
                    int tempID = Convert.ToInt32(dynamicType["Id"]);

                    string tempNumber = Convert.ToString(dynamicType["Number"]);

                    string tempName = Convert.ToString(dynamicType["Name"]);

                    string remark = "";

                    bool tempIsTotal = false;

                    int tempDataType = Convert.ToInt32(dynamicType["DataType"]);

                    string tempAlign = "0";

                    // The item starts with IsTotal false, an empty remark and alignment "0", its
                    // business type Id (or 0 when there is none), and its position i. The switch
                    // below may change the total flag.
                    ItemData tempItemData = new ItemData(tempID, tempNumber, tempName, tempIsTotal, remark, string.Empty, businessType != null ? Convert.ToInt32(businessType["Id"]) : 0, tempDataType, tempAlign, i, false);
                    // Money and Price items are summed and take their digits (amount or price) and
                    // symbol from the report property. Date, Quantity and Percentage are not
                    // summed. Text is summed. Any other value leaves the item as built.
                    switch (tempDataType)
                    {
                        case (int)ItemDataProperty.Money:
                            tempItemData.IsTotal = true;
                            tempItemData.Digits = reportProperty.AmountDigits;
                            //算子符
                            tempItemData.Sysmbol = reportProperty.Sysmbol;
                            break;
                        case (int)ItemDataProperty.Price:
                            tempItemData.IsTotal = true;

                            tempItemData.Digits = reportProperty.PriceDigits;

                            tempItemData.Sysmbol = reportProperty.Sysmbol;
                            break;
                        case (int)ItemDataProperty.Date:
                            tempItemData.IsTotal = false;
                            break;
                        case (int)ItemDataProperty.Count:
                            // Count items are summed only when the type's ViewCount flag is true.
                            tempItemData.IsTotal = Convert.ToBoolean(dynamicType["ViewCount"]);
                            break;
                        case (int)ItemDataProperty.Quantity:
                            tempItemData.IsTotal = false;
                            break;
                        case (int)ItemDataProperty.Percentage:
                            tempItemData.IsTotal = false;
                            break;
                        case (int)ItemDataProperty.Text:
                            tempItemData.IsTotal = true;
                            break;
                    }
                    // Only rows with an ItemDataType reach this list, in the order of the
                    // sub-scheme rows.
                    rptSchemeInfo.ItemDataTypes.Add(tempItemData);
                    i++;
                }
            }
            return rptSchemeInfo;
        }



        public void SetPivotCellStyle(PivotDataModel pivotDataModel,DynamicObject rptStyle= null)
        {
            if (rptStyle == null)
            {
                // With no style passed in, the style stored on the scheme is used, so callers can
                // override it for a single run.
                rptStyle = pivotDataModel.RptSchemeInfo.RptStyle;
            }
            bool tempIsUpdateRptStyle;
            // The flag goes through every cell in turn. Once a call returns true, later calls
            // receive true, and AddCellStyle only ever sets it to true, never back to false.
            foreach (PivotRow row in pivotDataModel.PivotTable.Rows)
            {
                foreach (PivotCell cell in row.Cells)
                {
                    tempIsUpdateRptStyle = SetCellStyle(cell, pivotDataModel.DicCellStyle, pivotDataModel.IsUpdateRptStyle, rptStyle);
                    pivotDataModel.IsUpdateRptStyle = tempIsUpdateRptStyle;
                }
            }

        }

        /// <summary>
        /// 给单元格设置样式
        /// </summary>
        /// <param name="cell">单元格</param>
        public bool SetCellStyle(PivotCell cell, Dictionary<string, CellStyleInfo> dicCellStyle, bool IsUpdateRptStyle, DynamicObject rptStyle = null)
        {
            // First a base name is chosen from the area. Row cells tell sequence-number cells
            // apart from others, and any area not listed falls back to "head".
            switch (cell.PivotArea)
            {
                case PivotArea.HeadArea:
                    cell.StyleName = "head";
                    break;
                case PivotArea.ColumnArea:
                    cell.StyleName = "column";
                    break;
                case PivotArea.TitleArea:
                    cell.StyleName = "title";
                    break;
                case PivotArea.RowArea:
                    if (cell.IsSeqNum)
                    {
                        cell.StyleName = "rowhead_seq";
                    }
                    else
                    {
                        cell.StyleName = "rowhead";
                    }
                    break;
                case PivotArea.DataArea:
                case PivotArea.AttachDataArea:
                    // Data and attached data cells take their base name from the item data type of
                    // the cell's property.
                    SetCellStyle(cell, cell.Property.ItemDataType);
                    break;
                default:
                    cell.StyleName = "head";
                    break;
            }

            // With a report style, the style Number is added as a suffix. Example: a column cell
            // with style Number "S1" becomes "column_S1", and the dictionary entry is stored under
            // that key.
            if (rptStyle != null)
            {
                string styleNumber = Convert.ToString(rptStyle["Number"]);
                // Cells tagged "IsEmpty" (any case) keep their base name and add no dictionary
                // entry; in the data areas that base name is "invalid".
                if (!string.Equals(cell.Tag, "IsEmpty", StringComparison.OrdinalIgnoreCase))
                {
                    cell.StyleName = string.Concat(cell.StyleName, "_", styleNumber);
                    IsUpdateRptStyle = AddCellStyle(cell, dicCellStyle, IsUpdateRptStyle, rptStyle);
                }
            }
            return IsUpdateRptStyle;
        }


        /// <summary>
        /// 增加自定义单元格样式
        /// </summary>
        /// <param name="cell"></param>
        public bool AddCellStyle(PivotCell cell, Dictionary<string, CellStyleInfo> dicCellStyle, bool IsUpdateRptStyle, DynamicObject rptStyle = null)
        {
            // With no style object the dictionary and flag are left unchanged. Otherwise the
            // zipped blobs are filled first, so the UnZip calls below have data to read.
            if (rptStyle != null)
            {
                IsUpdateRptStyle = updateRptStyle(IsUpdateRptStyle, rptStyle);

                // Each branch unzips the blob for its area, decodes it with Encoding.Default (the
                // same encoding ZipJsonData writes with) and deserializes it into a CellStyleInfo.
                KDZipLib kdZipLib = new KDZipLib();
                if (cell.PivotArea == PivotArea.HeadArea)
                {
                    byte[] tempJsonZipHeadStyle = kdZipLib.UnZip(rptStyle["HeadStyle"] as byte[]);
                    string tempJsonUnZipHeadStyle = Encoding.Default.GetString(tempJsonZipHeadStyle);
                    CellStyleInfo headStyle = KDObjectConverter.DeserializeObject<CellStyleInfo>(tempJsonUnZipHeadStyle);
                    // Head, title, column and row styles all use the "@" formatter and take the
                    // cell's full style name, so the entry matches the key it is stored under.
                    headStyle.formatter = "@";
                    headStyle.name = cell.StyleName;
                    // An existing entry is replaced, so for any style name the last cell processed
                    // decides what the dictionary holds.
                    if (!dicCellStyle.ContainsKey(cell.StyleName))
                    {
                        dicCellStyle.Add(cell.StyleName, headStyle);
                    }
                    else
                    {
                        dicCellStyle[cell.StyleName] = headStyle;
                    }

                }
                else if (cell.PivotArea == PivotArea.TitleArea)
                {
                    byte[] tempJsonZipTitleStyle = kdZipLib.UnZip(rptStyle["TitleStyle"] as byte[]);
                    string tempJsonUnZipTitleStyle = Encoding.Default.GetString(tempJsonZipTitleStyle);
                    CellStyleInfo titleStyle = KDObjectConverter.DeserializeObject<CellStyleInfo>(tempJsonUnZipTitleStyle);
                    titleStyle.formatter = "@";
                    titleStyle.name = cell.StyleName;
                    if (!dicCellStyle.ContainsKey(cell.StyleName))
                    {
                        dicCellStyle.Add(cell.StyleName, titleStyle);
                    }
                    else
                    {
                        dicCellStyle[cell.StyleName] = titleStyle;
                    }

                }
                else if (cell.PivotArea == PivotArea.ColumnArea)
                {
                    byte[] tempJsonZipColumnStyle = kdZipLib.UnZip(rptStyle["ColumnStyle"] as byte[]);
                    string tempJsonUnZipColumnStyle = Encoding.Default.GetString(tempJsonZipColumnStyle);
                    CellStyleInfo columnStyle = KDObjectConverter.DeserializeObject<CellStyleInfo>(tempJsonUnZipColumnStyle);
                    columnStyle.formatter = "@";
                    columnStyle.name = cell.StyleName;
                    if (!dicCellStyle.ContainsKey(cell.StyleName))
                    {
                        dicCellStyle.Add(cell.StyleName, columnStyle);
                    }
                    else
                    {
                        dicCellStyle[cell.StyleName] = columnStyle;
                    }

                }
                else if (cell.PivotArea == PivotArea.RowArea)
                {
                    byte[] tempJsonZipRowStyle = kdZipLib.UnZip(rptStyle["RowStyle"] as byte[]);
                    string tempJsonUnZipRowStyle = Encoding.Default.GetString(tempJsonZipRowStyle);
                    CellStyleInfo rowStyle = KDObjectConverter.DeserializeObject<CellStyleInfo>(tempJsonUnZipRowStyle);
                    rowStyle.formatter = "@";
                    rowStyle.name = cell.StyleName;
                    // Sequence-number cells are unlocked and get hAlign 1. Their name ends in
                    // "rowhead_seq", so they do not overwrite the plain row style entry.
                    if (cell.IsSeqNum)
                    {
                        rowStyle.locked = false;
                        rowStyle.hAlign = 1;
                    }
                    if (!dicCellStyle.ContainsKey(cell.StyleName))
                    {
                        dicCellStyle.Add(cell.StyleName, rowStyle);
                    }
                    else
                    {
                        dicCellStyle[cell.StyleName] = rowStyle;
                    }

                }
                else if (cell.PivotArea == PivotArea.AttachDataArea || cell.PivotArea == PivotArea.DataArea)
                {
                    // IsTotal picks between the DataTotalStyle and DataStyle blobs, whatever base
                    // name the data type gave the cell.
                    if (cell.IsTotal)
                    {
                        byte[] tempJsonZipDataTotalStyle = kdZipLib.UnZip(rptStyle["DataTotalStyle"] as byte[]);
                        string tempJsonUnZipDataTotalStyle = Encoding.Default.GetString(tempJsonZipDataTotalStyle);
                        CellStyleInfo dataTotalStyle = KDObjectConverter.DeserializeObject<CellStyleInfo>(tempJsonUnZipDataTotalStyle);
                        dataTotalStyle.name = cell.StyleName;
                        // The formatter comes from the item data type with 2 decimals, so money,
                        // quantity, price and count cells get a currency format with two places.
                        dataTotalStyle.formatter = GetCellFormatter(cell.Property.ItemDataType, 2);
                        if (!dicCellStyle.ContainsKey(cell.StyleName))
                        {
                            dicCellStyle.Add(cell.StyleName, dataTotalStyle);
                        }
                        else
                        {
                            dicCellStyle[cell.StyleName] = dataTotalStyle;
                        }

                    }
                    else
                    {
                        byte[] tempJsonZipDataStyle = kdZipLib.UnZip(rptStyle["DataStyle"] as byte[]);
                        string tempJsonUnZipDataStyle = Encoding.Default.GetString(tempJsonZipDataStyle);
                        CellStyleInfo dataStyle = KDObjectConverter.DeserializeObject<CellStyleInfo>(tempJsonUnZipDataStyle);
                        dataStyle.name = cell.StyleName;
                        dataStyle.formatter = GetCellFormatter(cell.Property.ItemDataType, 2);
                        if (!dicCellStyle.ContainsKey(cell.StyleName))
                        {
                            dicCellStyle.Add(cell.StyleName, dataStyle);
                        }
                        else
                        {
                            dicCellStyle[cell.StyleName] = dataStyle;
                        }

                    }
                }
            }
            return IsUpdateRptStyle;
        }


        /// <summary>
        /// 获取单元格格式化字符串
        /// </summary>
        /// <param name="itemData"></param>
        /// <returns></returns>
        public string GetCellFormatter(ItemData itemData, int precisions = 2)
        {
            // Dates get "yyyy-MM-dd" and percentages "0.00%". Text and any value not listed return
            // an empty string.
            string numberFormat = string.Empty;
            switch ((ItemDataProperty)itemData.DataProperty)
            {
                case ItemDataProperty.Date:
                    numberFormat = "yyyy-MM-dd";
                    break;
                case ItemDataProperty.Money:
                case ItemDataProperty.Quantity:
                case ItemDataProperty.Price:
                case ItemDataProperty.Count:
                    //千位分隔符货币
                    PivotCurrencyCellType styleCurInfo = new PivotCurrencyCellType();
                    styleCurInfo.DecimalPlaces = precisions;
                    // Precision must be between 1 and 9. Otherwise, for example with 0, the
                    // numeric types return an empty format.
                    if (precisions > 0 && precisions < 10)
                    {
                        numberFormat = GetFormatterJson(styleCurInfo);
                    }
                    break;
                case ItemDataProperty.Percentage:
                    numberFormat = "0.00%";
                    break;
            }
            return numberFormat;
        }

        /// <summary>
        /// 获取单元格的样式Json
        /// </summary>
        /// <param name="styleInfo"></param>
        /// <returns></returns>
        private static string GetFormatterJson(PivotBaseCellType styleInfo)
        {
            // Calls the formatter method that matches the runtime cell type. A type not listed
            // returns an empty string; GetCellFormatter only passes a currency type.
            string numberFormat = string.Empty;
            if (styleInfo is PivotNumberCellType)
            {
                PivotNumberCellType styleNumInfo = styleInfo as PivotNumberCellType;
                numberFormat = styleNumInfo.GetNumberFormatter();
            }
            else if (styleInfo is PivotCurrencyCellType)
            {
                PivotCurrencyCellType styleCurInfo = styleInfo as PivotCurrencyCellType;
                numberFormat = styleCurInfo.GetCurrencyFormat();
            }
            else if (styleInfo is PivotPercentCellType)
            {
                PivotPercentCellType stylePerInfo = styleInfo as PivotPercentCellType;
                numberFormat = stylePerInfo.GetPercentFormatter();
            }
            else if (styleInfo is PivotDateTimeCellType)
            {
                PivotDateTimeCellType styleDate = styleInfo as PivotDateTimeCellType;
                numberFormat = styleDate.GetDateTimeFormatter();
            }
            else if (styleInfo is PivotTextCellType)
            {
                PivotTextCellType styleText = styleInfo as PivotTextCellType;
                numberFormat = styleText.GetTextFormatter();
            }
            return numberFormat;
        }



        /// <summary>
        /// 给单元格设置样式
        /// </summary>
        /// <param name="cell">单元格</param>
        /// <param name="itemData">数据项</param>
        public void SetCellStyle(PivotCell cell, ItemData itemData)
        {
            // Empty cells are named "invalid" before the data type is checked, so they never take
            // a data style name.
            if (string.Equals(cell.Tag, "IsEmpty", StringComparison.OrdinalIgnoreCase))
            {
                cell.StyleName = "invalid";
                return;
            }
            // Each data type has a detail name and a total name. Money, Quantity and Count share
            // "data", and they share "datatotal" with Price. A type not listed leaves StyleName
            // unchanged.
            switch ((ItemDataProperty)itemData.DataProperty)
            {
                case ItemDataProperty.Date:
                    // Date totals use the "text" name instead of a date name.
                    if (cell.IsTotal == false)
                    {
                        cell.StyleName = "date";
                    }
                    else
                    {
                        cell.StyleName = "text";
                    }

                    break;
                case ItemDataProperty.Money:
                    if (cell.IsTotal == false)
                    {
                        cell.StyleName = "data";
                    }
                    else
                    {
                        cell.StyleName = "datatotal";
                    }

                    break;
                case ItemDataProperty.Percentage:
                    if (cell.IsTotal == false)
                    {
                        cell.StyleName = "datapercentage";
                    }
                    else
                    {
                        cell.StyleName = "datapercentagetotal";
                    }
                    break;
                case ItemDataProperty.Price:
                    if (cell.IsTotal == false)
                    {
                        cell.StyleName = "price";
                    }
                    else
                    {
                        cell.StyleName = "datatotal";
                    }
                    break;
                case ItemDataProperty.Quantity:
                    if (cell.IsTotal == false)
                    {
                        cell.StyleName = "data";
                    }
                    else
                    {
                        cell.StyleName = "datatotal";
                    }
                    break;
                case ItemDataProperty.Count:
                    if (cell.IsTotal == false)
                    {
                        cell.StyleName = "data";
                    }
                    else
                    {
                        cell.StyleName = "datatotal";
                    }
                    break;
                case ItemDataProperty.Text:
                    if (cell.IsTotal == false)
                    {
                        cell.StyleName = "text";
                    }
                    else
                    {
                        cell.StyleName = "texttotal";
                    }

                    break;
            }
        }




        /// <summary>
        /// 设置字体显示信息
        /// </summary>
        /// <param name="cellStyle"></param>
        /// <param name="obj"></param>
        private void SetPositionStyle(CellStyleInfo cellStyle, DynamicObject obj)
        {
            // Builds a font string in the order style, weight, size, family. Example: Italic,
            // Bold, size 12 and Arial give "italic bold 12px Arial". A value not matched in a
            // switch adds nothing to the string.
            StringBuilder sbFont = new StringBuilder();
            #region 字体是否斜体显示
            switch ((IsItalic)Convert.ToInt16(obj["IsItalic"]))
            {
                case IsItalic.Italic:
                    sbFont.AppendFormat("italic ");
                    break;
                case IsItalic.Oblique:
                    sbFont.AppendFormat("oblique ");
                    break;
                case IsItalic.Normal:
                    sbFont.AppendFormat("normal ");
                    break;
            }
            #endregion
            #region 字体是否加粗
            switch ((IsBold)Convert.ToInt16(obj["isBold"]))
            {
                case IsBold.Bold:
                case IsBold.MoreBold:
                    sbFont.AppendFormat("bold ");
                    break;
                case IsBold.Normal:
                    sbFont.AppendFormat("normal ");
                    break;
            }
            #endregion
            #region 加入大小
            // FontSize is written as whole pixels followed by a space, ready for the family name.
            sbFont.AppendFormat("{0}px ", Convert.ToInt16(obj["FontSize"]));
            #endregion
            #region 字体种类
            SetFontFamily(sbFont, obj);
            #endregion
            // The font string is complete only after SetFontFamily has appended the family name.
            cellStyle.font = sbFont.ToString();

            #region 是否有下划线

            // Underline maps to textDecoration 1; otherwise the value is reset to 0.
            if (Convert.ToBoolean(obj["IsUnderLine"]))
            {
                cellStyle.textDecoration = 1;
            }
            else
            {
                cellStyle.textDecoration = 0;
            }
            #endregion
        
            #region 设置单元格样式－－垂直对齐方式
            // Stored alignments are shifted down by one and applied only above 1. Example:
            // ValignMent 3 gives vAlign 2, while 0 or 1 leave the default in place.
            int alignment = Convert.ToInt16(obj["ValignMent"]);
            if (alignment > 1)
            {
                cellStyle.vAlign = alignment - 1;
            }
            #endregion
            #region 设置单元格样式－－水平对齐方式
            int halignment = Convert.ToInt16(obj["HalignMent"]);
            if (halignment > 1)
            {
                cellStyle.hAlign = halignment - 1;
            }
            #endregion
            #region 文本缩进
            // Only a positive indent is copied; zero or negative values leave textIndent unset.
            int textIndent = Convert.ToInt16(obj["TextIndent"]);
            if (textIndent > 0)
            {
                cellStyle.textIndent = textIndent;
            }
            #endregion
        }
        /// <summary>
        /// 获取数据边框样式
        /// </summary>
        /// <param name="borderColor">边框颜色</param>
        /// <param name="borderStyle">边框样式</param>
        /// <returns></returns>
        private static BorderStyleInfo GetBorderJson(Color borderColor, int borderStyle)
        {
            // The stored border codes 1, 2 and 3 become the style codes 1, 5 and 6; any other code
            // gives 0.
            BorderStyleInfo borderInfo = new BorderStyleInfo();
            int tempBorderStyle = 0;
            switch (borderStyle)
            {
                case 1:
                    tempBorderStyle = 1;
                    break;
                case 2:
                    tempBorderStyle = 5;
                    break;
                case 3:
                    tempBorderStyle = 6;
                    break;
            }
            borderInfo.style = tempBorderStyle;

            // A color is written only when it is not white, black or rgb(100, 100, 100); for those
            // three the border keeps its default color.
            if (borderColor.R != 255 || borderColor.G != 255 || borderColor.B != 255)
            {
                if (borderColor.R != 0 || borderColor.G != 0 || borderColor.B != 0)
                {
                    if (borderColor.R != 100 || borderColor.G != 100 || borderColor.B != 100)
                    {
                        borderInfo.color = string.Format("rgb({0}, {1}, {2})", borderColor.R, borderColor.G, borderColor.B);
                    }
                }
            }
            return borderInfo;
        }
        /// <summary>
        /// 设置字体样式
        /// </summary>
        /// <param name="sbFont"></param>
        /// <param name="obj"></param>
        private void SetFontFamily(StringBuilder sbFont, DynamicObject obj)
        {
            // Names that contain spaces are put in double quotes so the font string still parses.
            // A value not listed adds no family and leaves the trailing space after the size.
            switch ((Pivot.FontStyle)Convert.ToInt16(obj["FontStyle"]))
            {
                case Pivot.FontStyle.Arial:
                    sbFont.AppendFormat("Arial");
                    break;
                case Pivot.FontStyle.ArialBlack:
                    sbFont.AppendFormat("\"Arial Black\"");
                    break;
                case Pivot.FontStyle.Calibri:
                    sbFont.AppendFormat("Calibri");
                    break;
                case Pivot.FontStyle.Cambria:
                    sbFont.AppendFormat("Cambria");
                    break;
                case Pivot.FontStyle.Candara:
                    sbFont.AppendFormat("Candara");
                    break;
                case Pivot.FontStyle.Century:
                    sbFont.AppendFormat("Century");
                    break;
                case Pivot.FontStyle.ComicSansMS:
                    sbFont.AppendFormat("\"Comic Sans MS\"");
                    break;
                case Pivot.FontStyle.FangSong:
                    sbFont.AppendFormat("FangSong");
                    break;
                case Pivot.FontStyle.KaiTi:
                    sbFont.AppendFormat("KaiTi");
                    break;
                case Pivot.FontStyle.NSimSun:
                    sbFont.AppendFormat("NSimSun");
                    break;
                case Pivot.FontStyle.SimHei:
                    sbFont.AppendFormat("SimHei");
                    break;
                case Pivot.FontStyle.SimSun:
                    sbFont.AppendFormat("SimSun");
                    break;
                case Pivot.FontStyle.仿宋:
                    sbFont.AppendFormat("仿宋");
                    break;
                case Pivot.FontStyle.黑体:
                    sbFont.AppendFormat("黑体");
                    break;
                case Pivot.FontStyle.楷体:
                    sbFont.AppendFormat("楷体");
                    break;
                case Pivot.FontStyle.宋体:
                    sbFont.AppendFormat("宋体");
                    break;
                case Pivot.FontStyle.新宋体:
                    sbFont.AppendFormat("新宋体");
                    break;
            }
        }
        private byte[] ZipJsonData(JSONObject jsonObject)
        {
            // Serializes the JSON and turns it into bytes with Encoding.Default before zipping,
            // the reverse of the unzip path in AddCellStyle.
            string tempJson = KDObjectConverter.SerializeObject(jsonObject);
            byte[] jsonByteArray = Encoding.Default.GetBytes(tempJson);
            KDZipLib kdZipLib = new KDZipLib();
            return kdZipLib.Zip(jsonByteArray); ;
        }
        private bool updateRptStyle(bool IsUpdateRptStyle, DynamicObject rptStyle)
        {
            // The rebuild runs only when at least one of the six area blobs is null; when all six
            // are present, the flag is returned as it came in.
            if (rptStyle["HeadStyle"] == null || rptStyle["TitleStyle"] == null || rptStyle["ColumnStyle"] == null || rptStyle["RowStyle"] == null || rptStyle["DataTotalStyle"] == null || rptStyle["DataStyle"] == null)
            {
                DynamicObjectCollection entityReportStyleRows = rptStyle["EntityReportStyle"] as DynamicObjectCollection;
                // Without an EntityReportStyle collection, nothing is rebuilt and the flag is left
                // as it was.
                if (entityReportStyleRows != null)
                {
                    foreach (DynamicObject entityReportStyle in entityReportStyleRows)
                    {
                        // Each entry row gives one CellStyleInfo. Name, formatter and locked are
                        // filled with defaults that AddCellStyle overwrites later.
                        CellStyleInfo cellStyle = new CellStyleInfo();
                        //预设得有
                        cellStyle.name = string.Empty;
                        //预设得有
                        cellStyle.formatter = string.Empty;
                        //预设得有
                        cellStyle.locked = true;
                        SetPositionStyle(cellStyle, entityReportStyle);
                        //字体
                        Color fontColor = System.Drawing.ColorTranslator.FromHtml(((entityReportStyle["FontColor"]).ToString().Trim()));
                        // A black font color leaves foreColor unset.
                        if (fontColor.R != 0 || fontColor.G != 0 || fontColor.B != 0)
                        {
                            cellStyle.foreColor = string.Format("rgb({0}, {1}, {2})", fontColor.R, fontColor.G, fontColor.B);
                        }
                        //背景
                        Color backColor = System.Drawing.ColorTranslator.FromHtml(((entityReportStyle["BackColor"]).ToString().Trim()));
                        // A white or black background leaves backColor unset.
                        if (backColor.R != 255 || backColor.G != 255 || backColor.B != 255)
                        {
                            if (backColor.R != 0 || backColor.G != 0 || backColor.B != 0)
                            {
                                cellStyle.backColor = string.Format("rgb({0}, {1}, {2})", backColor.R, backColor.G, backColor.B);
                            }
                        }
                        //边框
                        Color borderColor = System.Drawing.ColorTranslator.FromHtml(((entityReportStyle["BorderColor"]).ToString().Trim()));
                        // All four borders share the row's single BorderColor; each side has its
                        // own border code.
                        cellStyle.borderBottom = GetBorderJson(borderColor, Convert.ToInt16(entityReportStyle["BorderBottom"]));
                        cellStyle.borderTop = GetBorderJson(borderColor, Convert.ToInt16(entityReportStyle["BorderTop"]));
                        cellStyle.borderRight = GetBorderJson(borderColor, Convert.ToInt16(entityReportStyle["BorderRight"]));
                        cellStyle.borderLeft = GetBorderJson(borderColor, Convert.ToInt16(entityReportStyle["borderLeft"]));
                        //锁定
                        if (Convert.ToInt32(entityReportStyle["Position"]) == 4)
                        {
                            cellStyle.locked = false;
                        }
                        // The style goes through Newtonsoft serialization, JSONObject parsing and
                        // ZipJsonData before it is stored as a zipped blob.
                        JSONObject jsonObj = JSONObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(cellStyle));
                        byte[] jsonByte = ZipJsonData(jsonObj);
                        // Position picks which blob is written. A later row with the same position
                        // overwrites an earlier one. A position that no row supplies stays null,
                        // so the check above is true again on the next call.
                        switch ((FillPosition)Convert.ToInt32(entityReportStyle["Position"]))
                        {
                            case FillPosition.Head:
                                rptStyle["HeadStyle"] = jsonByte;
                                break;
                            case FillPosition.Column:
                                rptStyle["ColumnStyle"] = jsonByte;
                                break;
                            case FillPosition.Row:
                                rptStyle["RowStyle"] = jsonByte;
                                break;
                            case FillPosition.Title:
                                rptStyle["TitleStyle"] = jsonByte;
                                break;
                            case FillPosition.Data:
                                rptStyle["DataStyle"] = jsonByte;
                                break;
                            case FillPosition.DataTotal:
                                rptStyle["DataTotalStyle"] = jsonByte;
                                break;
                        }
                    }
                    // The flag is set once the collection exists, even if it has no rows.
                    IsUpdateRptStyle = true;

                }

            }
            return IsUpdateRptStyle;
        }
    }
}
