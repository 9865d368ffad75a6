/*
 * Writes report item names and item data type headings onto the active sheet of a ReportCtl, then
 * fills the grid between them with item formulas and fetch formulas. BatchFill runs
 * InitRptBatchFill, which copies option flags and a shared heading style into fields. It then cuts
 * RptItemFillInfo.ListRptItemParams into areas at each entry flagged IsStartNewRowOrCol and fills
 * the areas one at a time: horizontal areas stack downward and vertical areas sit side by side.
 * The report type picks the layout, and working-paper and KDRptByHBSa layouts are recorded in a
 * fill-info object placed in GARTEDORSheetTag. Cells whose item uses data source "3" are gathered
 * in dctSumFormula and handed to FillSumFormula after each grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using Kingdee.BOS.MeldaRo;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.WinForm.GARTEDORFunc;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.SyveDor.Expressions;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.SyveDor.OuterFunc.CustomFunc;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using DevExpress.Utils.Paint;
using Kingdee.BOS.SyveDor;
using System.Data;
namespace Kingdee.BOS.WinForm.SoldeRelCtl.BusinessClass{
    using Expression = Kingdee.BOS.SyveDor.Expressions.Expression; // the namespace Kingdee.BOS.Expression would hide the imported class
/// <summary>
/// 批量填充类
/// </summary>
public class RptBatchFill {
#region 变量
/// <summary>
/// 维度数据动态列索引
/// </summary>
private const int AMBDynamicFlexIndex = 7;
/// <summary>
/// 开始填充的行索引
/// </summary>
private int startCellRow;
/// <summary>
/// 开始填充的列索引
/// </summary>
private int startCellCol;
/// <summary>
/// 是否日(简)报表
/// </summary>
private bool blnIsDateRpt;
/// <summary>
/// 是否按项目级次缩进
/// </summary>
private bool blnShowItemLevel;
/// <summary>
/// 是否填充报表项目
/// </summary>
private bool blnFillRptItem;
/// <summary>
/// 是否填充项目数据类型
/// </summary>
private bool blnFillItemDataType;
/// <summary>
/// 是否填充项目公式
/// </summary>
private bool blnFillItemFormula;
/// <summary>
/// 是否填充取数公式
/// </summary>
private bool blnFillCellFormula;
/// <summary>
/// 是否填充自定义函数公式
/// </summary>
private bool blnFillCustomFormula;
/// <summary>
/// 当前选中的取数公式名称
/// </summary>
private string strSelectFormula;
/// <summary>
/// 底稿样式填充信息
/// </summary>
private WokingPaperSampleFillInfo wokingPaperSampleFillInfo;
/// <summary>
/// 汇总式样填充信息
/// </summary>
private SummarySampleFillInfo summarySampleFillInfo;
/// <summary>
/// 文本样式
/// </summary>
private StyleInfo style;
/// <summary>
/// 自定义函数
/// </summary>
private List<CustomFunction> _allCustomFuncs;
#endregion 变量
#region 属性
/// <summary>
/// 当前要批量填充的报表
/// </summary>
public ReportCtl CurrWorkBook { get; private set; }
/// <summary>
/// 报表项目[横]填充右键菜单传入的参数(获取当前右键报表项目选中范围、项目排列方向等)
/// </summary>
public RptItemFillInfo RptItemFillInfo { get; set; }
/// <summary>
/// 向导选中的项目
/// </summary>
public DynamicObjectCollection wizardFillItems { get; set; }
/// <summary>
/// 项目数据类型填充右键菜单传入的参数(获取当前右键项目数据类型选中范围、列排列方向等)
/// </summary>
public ItemDataTypeFillInfo ItemDataTypeFillInfo { get; set; }
/// <summary>
/// 单元格公式填充右键菜单传入的参数(取数公式名称、取数公式参数等)
/// </summary>
public CellFormulaFillInfo CellFormulaFillInfo { get; set; }
/// <summary>
/// 向右增加维度数据列右键菜单传入的参数(取数公式名称、取数公式参数等)
/// </summary>
public AddItemDataColumnInfo AddItemDataColumnInfo { get; set; }
/// <summary>
/// 自定义函数填充集合
/// </summary>
public List<CustomFormulaInfo> CustomFormulaInfos { get; private set; }
//自动生成的合计公式,用来生成新公式
private Dictionary<string, string> dctSumFormula = new Dictionary<string, string>();
#endregion 属性
#region 构造
/// <summary>
/// 初始化批量填充类
/// </summary>
/// <param name="currWorkBook">当前报表</param>
/// <param name="startRow">开始填充的行索引</param>
/// <param name="startCol">开始填充的列索引</param>
public RptBatchFill(ReportCtl currWorkBook, int startRow, int startCol) {
// Keeps the top-left cell where the first area starts; the fill paths place later areas relative
// to it. CustomFormulaInfos starts empty, and TryFillCustomFormula searches whatever entries it
// holds when a cell takes a custom formula.
CurrWorkBook = currWorkBook;
startCellRow = startRow;
startCellCol = startCol;
CustomFormulaInfos = new List<CustomFormulaInfo>();
}
#endregion
#region 公共方法
/// <summary>
/// 批量填充
/// </summary>
/// <param name="styleType">模板样式类型</param>
public void BatchFill(GARTEDOREnums.enuRptStyleType styleType, bool existsSummary = false) {
// The fill paths read the flags, strSelectFormula and style that are set here, so initialization
// has to run before the direction switch. InitRptBatchFill reads RptItemFillInfo and
// ItemDataTypeFillInfo directly, so both must be set before BatchFill is called.
InitRptBatchFill(styleType);
// Only LeftToRight and TopToBottom are handled; any other direction leaves the sheet unchanged
// after initialization. The existsSummary flag is carried down only to the KDRptByHBSa fill-info
// objects.
switch (RptItemFillInfo.BatchFillDirection) {
case GARTEDOREnums.KDBatchFillDirection.LeftToRight:
FillFormulaWithHorizontal(styleType, existsSummary);
break;
case GARTEDOREnums.KDBatchFillDirection.TopToBottom:
FillFormulaWithVertical(styleType, existsSummary);
break;
}
}
#endregion
#region 私有方法
/// <summary>
/// 批量填充初始化
/// </summary>
private void InitRptBatchFill(GARTEDOREnums.enuRptStyleType styleType)
{
// Daily reports add ItemDate to every item formula argument list, turning year,period,type into
// year,period,date,type. This flag switches between the two forms throughout the class.
blnIsDateRpt = CurrWorkBook.FCycleID == GARTEDOREnums.enuCycle.Date;
blnShowItemLevel = RptItemFillInfo.IsAutoIndent;
// On KDRptByHBSa and KDRptByHBSc reports with the Dynamic style, item names are never written,
// whatever IsFillRptItem says. This also removes the extra heading row or column from every offset
// computed from blnFillRptItem.
if (CurrWorkBook.FRptType == GARTEDOREnums.enuReportType.KDRptByHBSa || CurrWorkBook.FRptType == GARTEDOREnums.enuReportType.KDRptByHBSc)
{//汇总式项目动态
if (styleType == GARTEDOREnums.enuRptStyleType.Dynamic)
{
blnFillRptItem = false;
}
else
{
blnFillRptItem = ItemDataTypeFillInfo.IsFillRptItem;
}
}
else
blnFillRptItem = ItemDataTypeFillInfo.IsFillRptItem;
blnFillItemDataType = ItemDataTypeFillInfo.IsFillItemDataType;
blnFillItemFormula = ItemDataTypeFillInfo.IsFillItemFormula;
// KDRptByAMB reports always get cell formulas, even when the option is off. FillAcctFormula also
// sends their non-automatic cells to the custom formula path.
blnFillCellFormula = ItemDataTypeFillInfo.IsFillCellFormula || CurrWorkBook.FRptType == GARTEDOREnums.enuReportType.KDRptByAMB;
blnFillCustomFormula = ItemDataTypeFillInfo.IsFillCustomFormula;
if (blnFillCellFormula) {
// strSelectFormula is the name of the fetch formula chosen for cells. FillFetchFormua may swap it
// for a report-type default while filling one cell, then resets it from CellFormulaFillInfo, or to
// an empty string when that is null.
strSelectFormula = CellFormulaFillInfo != null ? CellFormulaFillInfo.FormulaName : "";
}
// The heading style is built once per instance and shared by every heading cell this instance
// writes. FillWokingSampleDataTypeAndItem later sets centre alignment on this same object, so any
// heading this instance writes after that point is centred as well.
if (style == null) {
style = new StyleInfo();
style.Font = new Font("宋体", 11F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
}
}
/// <summary>
/// 从左向右批量填充
/// </summary>
public void FillFormulaWithHorizontal(GARTEDOREnums.enuRptStyleType styleType, bool existsSummary)
{
// isFirstArea stops the first flagged entry from moving the start row, since no area has been
// filled yet. Example: entries A (flagged), B, C (flagged), D give three calls to
// FillWithHorizontalArea, with [], [A, B] and [C, D]. The empty first call still clears a block at
// the start cell and writes its headings.
bool isFirstArea = true;
int startFillRow = startCellRow;
int startFillCol = startCellCol;
int endFillRow = 0;
List<RptItemParams> lstRptItemParams = new List<RptItemParams>();
foreach (RptItemParams _RptItemParams in RptItemFillInfo.ListRptItemParams)
{
//根据新域范围开始标识确定是一个域
if (_RptItemParams.IsStartNewRowOrCol) {
if (!isFirstArea) {
// Areas stack downward: endFillRow is the first row after the previous block, so each new area
// begins right below it in the same start column.
startFillRow = endFillRow;
}
// The list passed here holds the entries gathered before the flagged one. The flagged entry itself
// opens the next area once the list has been cleared.
FillWithHorizontalArea(startFillRow, startFillCol, lstRptItemParams,ItemDataTypeFillInfo.ListItemDataTypeParams, styleType, existsSummary, out endFillRow);
isFirstArea = false;
lstRptItemParams.Clear();
lstRptItemParams.Add(_RptItemParams);
} else {
//当前域
lstRptItemParams.Add(_RptItemParams);
}
}
// The entries after the last flagged one are never filled inside the loop, so the trailing area is
// filled here. When no entry carries the flag, this is the only call and it covers the whole list.
if (lstRptItemParams.Count > 0) {
if (!isFirstArea) {
startFillRow = endFillRow;
}
FillWithHorizontalArea(startFillRow, startFillCol, lstRptItemParams,ItemDataTypeFillInfo.ListItemDataTypeParams, styleType, existsSummary, out endFillRow);
}
}
/// <summary>
/// 填充一个横向区域
/// </summary>
/// <param name="startFillRow">开始填充行</param>
/// <param name="startFillCol">开始填充列</param>
/// <param name="lstRptItemParams">报表项目列表</param>
/// <param name="lstItemDataTypeParams">项目数据类型列表</param>
/// <param name="styleType">模板样式类型</param>
/// <param name="existsSummary">是否封存</param>
/// <param name="endFillRow">该区域填充后的最后一行(即下次开始填充的行位置)</param>
private void FillWithHorizontalArea(int startFillRow, int startFillCol, List<RptItemParams> lstRptItemParams,List<ItemDataTypeParams> lstItemDataTypeParams, GARTEDOREnums.enuRptStyleType styleType, bool existsSummary, out int endFillRow)
{
//获取报表项目数(行数)和项目数据类型数(列数)
int rowCountFill = lstRptItemParams.Count;
// In this layout items run across columns and data types run down rows, so rowCountFill counts
// columns here. For KDRptByHBSa with the Dynamic style, the passed data type list is replaced by
// one built from wizardFillItems: each wizard row supplies ItemYear and ItemPeriod, and its
// ItemDataTypeID object supplies Name, Id and Number.
if (CurrWorkBook.FRptType == GARTEDOREnums.enuReportType.KDRptByHBSa && styleType == GARTEDOREnums.enuRptStyleType.Dynamic)
{
lstItemDataTypeParams = new List<ItemDataTypeParams>();
ItemDataTypeParams _ItemDataTypeParams = null;
foreach (DynamicObject _DynamicObject in wizardFillItems)
{
_ItemDataTypeParams = new ItemDataTypeParams();
_ItemDataTypeParams.ItemYear = Convert.ToInt32(_DynamicObject["ItemYear"]);
_ItemDataTypeParams.ItemPeriod = Convert.ToInt32(_DynamicObject["ItemPeriod"]);
DynamicObject dyItemDataType = _DynamicObject["ItemDataTypeID"] as DynamicObject;
_ItemDataTypeParams.ItemDataTypeName = Convert.ToString(dyItemDataType["Name"]);
_ItemDataTypeParams.ItemDataTypeID = Convert.ToInt64(dyItemDataType["Id"]);
_ItemDataTypeParams.ItemDataTypeNumber = Convert.ToString(dyItemDataType["Number"]);
lstItemDataTypeParams.Add(_ItemDataTypeParams);
}
}
// The startCellRow and startCellCol locals computed next shadow the fields of the same name and
// mark the first row and column past the block. Example: start (2,1), 3 items, 2 data types, both
// heading options on: startCellRow = 2+2+1 = 5 and startCellCol = 1+3+1 = 5. Item names then sit
// in row 2, columns 2 to 4; data types in column 1, rows 3 and 4; formulas in rows 3–4, columns
// 2–4.
int rowCountItemDataType = lstItemDataTypeParams.Count;
//计算开始公式范围(单元格范围)行
int startCellRow = blnFillRptItem ? startFillRow + rowCountItemDataType + 1 : startFillRow + rowCountItemDataType;
//计算开始公式范围(单元格范围)列
int startCellCol = blnFillItemDataType ? startFillCol + rowCountFill + 1 : startFillCol + rowCountFill;
// endFillRow is set before anything is written. The sheet then grows by one row per data type and
// one column per item on every call, whether or not it already has room.
endFillRow = startCellRow;
//判断是否有公式,则动态增加行
CurrWorkBook.ActiveSheet.RowCount += rowCountItemDataType;
//判断是否有公式,则动态增加列
CurrWorkBook.ActiveSheet.ColumnCount += rowCountFill;
//清除需要填充的范围
int cntRows = blnFillRptItem ? rowCountItemDataType + 1 : rowCountItemDataType;
int cntCols = blnFillItemDataType ? rowCountFill + 1 : rowCountFill;
// The cleared block includes the heading row and column when they are filled; in the example above
// that is 3 rows by 4 columns from (2,1).
CurrWorkBook.ActiveSheet.ClearRange(startFillRow, startFillCol, cntRows, cntCols, true);
if (blnFillRptItem) {
// The corner heading text depends on whether the report is a working paper.
string columnNameRptItem = CurrWorkBook.FRptType == GARTEDOREnums.enuReportType.KDRptWorkingPaper ? ResManager.LoadKDString("报表项目", "002417030020174", SubSystemType.WIZARD) : ResManager.LoadKDString("项目名称", "002417030020175", SubSystemType.WIZARD);
CurrWorkBook.ActiveSheet.SetValue(startFillRow, startFillCol, columnNameRptItem);//tag:"Crt_Excel_ItemShowName"
CurrWorkBook.ActiveSheet.SetStyleInfo(startFillRow, startFillCol, style);
// Item names start one column to the right when a data type column is present and stop at
// startCellCol, so exactly one name is written per item in the area. Names are not indented in
// this layout, unlike the vertical one.
FillRptItemWithHorizontal(startFillRow, blnFillItemDataType ? startFillCol + 1 : startFillCol, startCellCol, lstRptItemParams);
}
if (blnFillItemDataType) {
// Data type names start below the item name row when that row exists.
int startRow = blnFillRptItem ? startFillRow + 1 : startFillRow;
if (CurrWorkBook.FRptType == GARTEDOREnums.enuReportType.KDRptByHBSa)
{//汇总式样
// For KDRptByHBSa, a fresh SummarySampleFillInfo records the block's start cell, its EndRow (the
// first row past the block), the direction and existsSummary. Its single-data-type list starts
// empty and is filled by the heading writers.
summarySampleFillInfo = new SummarySampleFillInfo();
summarySampleFillInfo.StartRow = startFillRow;
summarySampleFillInfo.StartColumn = startFillCol;
summarySampleFillInfo.EndRow = startCellRow;
summarySampleFillInfo.FillDirection = GARTEDOREnums.KDBatchFillDirection.LeftToRight;
summarySampleFillInfo.SummarySampleSingleDataTypes = new List<SummarySampleSingleDataType>();
summarySampleFillInfo.ExistsSummary = existsSummary;
}
if (CurrWorkBook.FRptType == GARTEDOREnums.enuReportType.KDRptByHBSa && styleType == GARTEDOREnums.enuRptStyleType.Dynamic) {
// The Dynamic KDRptByHBSa layout writes headings built from wizardFillItems in place of data type
// names.
FillSummarySampleDynHorizontal(startFillRow, startCellRow, startFillCol, startCellCol);
} else {
FillItemDataTypeWithHorizontal(lstItemDataTypeParams,startRow, startCellRow, startFillCol, styleType);
}
}
if (CurrWorkBook.FRptType == GARTEDOREnums.enuReportType.KDRptByHBSa)
{
// The sheet tag is replaced, not merged, with a dictionary holding summarySampleFillInfo. When
// data type headings are off, the value stored is whatever the field held before this call, which
// may be null.
Dictionary<string, object> _Dictionary = new Dictionary<string, object>();
_Dictionary.Add("SummarySampleFillInfo", summarySampleFillInfo);
CurrWorkBook.ActiveSheet.GARTEDORSheetTag = _Dictionary;
}
if (CurrWorkBook.FRptType == GARTEDOREnums.enuReportType.KDRptByHBSa && styleType == GARTEDOREnums.enuRptStyleType.Dynamic) {
// Dynamic KDRptByHBSa layouts stop after the headings, so no item formulas are written for them.
return;
}
// The formula block spans the data type rows and item columns inside the heading row and column;
// startCellRow and startCellCol are its exclusive ends.
int cellRow = blnFillRptItem ? startFillRow + 1 : startFillRow;
int itemRow = startCellRow;
int cellCol = blnFillItemDataType ? startFillCol + 1 : startFillCol;
int itemCol = startCellCol;
FillItemFormulaWithHorizontal(cellRow, itemRow, cellCol, itemCol, lstRptItemParams, lstItemDataTypeParams, styleType);
}
/// <summary>
/// 填充报表项目
/// </summary>
/// <param name="row">填充行</param>
/// <param name="startCol">开始填充列</param>
/// <param name="endCellColumn">结束填充列</param>
private void FillRptItemWithHorizontal(int row, int startCol, int endCellColumn, List<RptItemParams> lstRptItemParams)
{
RptItemParams _RptItemParams = null;
// Columns from startCol up to, but not including, endCellColumn map to list positions 0, 1, 2 and
// so on. The loop uses != so endCellColumn must not be less than startCol.
for (int _col = startCol; _col != endCellColumn; _col++)
{
int indexItemLevel = _col - startCol;
_RptItemParams = lstRptItemParams[indexItemLevel];
string strItemShowName = _RptItemParams.ItemShowName;
CurrWorkBook.ActiveSheet.SetValue(row, _col, strItemShowName);
}
}
/// <summary>
/// 填充项目数据类型
/// </summary>
/// <param name="startRow">开始填充行</param>
/// <param name="endRow">结束填充行</param>
/// <param name="column">填充列</param>
private void FillItemDataTypeWithHorizontal(List<ItemDataTypeParams> lstItemDataTypeParams, int startRow, int endRow, int column, GARTEDOREnums.enuRptStyleType styleType)
{
string strItemDataTypeName = string.Empty;
ItemDataTypeParams _ItemDataTypeParams = null;
for (int _cell = startRow; _cell != endRow; _cell++)
{
int index = _cell - startRow;
// Each row from startRow up to endRow takes the data type at the same offset: from the passed list
// on Dynamic KDRptByHBSa reports, from ItemDataTypeFillInfo otherwise. The name cell gets the
// heading style, and the width is set to 150 on every row, all in the same column.
_ItemDataTypeParams = CurrWorkBook.FRptType == GARTEDOREnums.enuReportType.KDRptByHBSa && styleType == GARTEDOREnums.enuRptStyleType.Dynamic ? lstItemDataTypeParams[index] : ItemDataTypeFillInfo.ListItemDataTypeParams[index];
strItemDataTypeName = _ItemDataTypeParams.ItemDataTypeName;
CurrWorkBook.ActiveSheet.SetValue(_cell, column, strItemDataTypeName);
CurrWorkBook.ActiveSheet.SetStyleInfo(_cell, column, style);
CurrWorkBook.ActiveSheet.GetRange(_cell, column).ColumnWidth = 150;
}
}
/// <summary>
/// 填充项目公式
/// </summary>
/// <param name="startRow">公式填充开始行</param>
/// <param name="endRow">公式填充结束行</param>
/// <param name="startCellColumn">公式填充开始列</param>
/// <param name="endCellColumn">公式填充结束列</param>
private void FillItemFormulaWithHorizontal(int startRow, int endRow, int startCellColumn, int endCellColumn, List<RptItemParams> lstRptItemParams,List<ItemDataTypeParams> lstItemDataTypeParams, GARTEDOREnums.enuRptStyleType styleType)
{
// Rows are data types and columns are items, so the row offset picks the data type and the column
// offset picks the item. Items with IsCalculate false get no formula in their cells.
for (int _row = startRow; _row != endRow; _row++)
{
//获取项目数据类型行位置(减法求报表项目索引)
int index = _row - startRow;
//循环为每一列填充公式
for (int _col = startCellColumn; _col != endCellColumn; _col++)
{
int indexItemLevel = _col - startCellColumn;
RptItemParams _RptItemParams = lstRptItemParams[indexItemLevel];
if (_RptItemParams.IsCalculate) {
// The data type comes from the passed list on Dynamic KDRptByHBSa reports and from
// ItemDataTypeFillInfo otherwise. On every other path through FillWithHorizontalArea the two are
// the same list.
ItemDataTypeParams _ItemDataTypeParams = CurrWorkBook.FRptType == GARTEDOREnums.enuReportType.KDRptByHBSa && styleType == GARTEDOREnums.enuRptStyleType.Dynamic ? lstItemDataTypeParams[index] : ItemDataTypeFillInfo.ListItemDataTypeParams[index];
FillItemAndAcctFormula(_row, _col, _RptItemParams, _ItemDataTypeParams);
}
}
}
//如果合计填充行或列有公式，要自动生成公式
if (this.dctSumFormula != null && this.dctSumFormula.Count > 0)
this.CurrWorkBook.ActiveSheet.FillSumFormula(this.dctSumFormula, "Item");
}
/// <summary>
/// 从上向下批量填充
/// </summary>
public void FillFormulaWithVertical(GARTEDOREnums.enuRptStyleType styleType, bool existsSummary)
{
// Mirrors FillFormulaWithHorizontal with columns in place of rows. Areas sit side by side from the
// same start row, each starting at the first column past the previous one.
bool isFirstArea = true;
int startFillRow = startCellRow;
int startFillCol = startCellCol;
int endFillCol = 0;
List<RptItemParams> lstRptItemParams = new List<RptItemParams>();
foreach (RptItemParams _RptItemParams in RptItemFillInfo.ListRptItemParams)
{
//根据新域范围开始标识确定是一个域
if (_RptItemParams.IsStartNewRowOrCol) {
if (!isFirstArea) {
startFillCol = endFillCol;
}
FillWithVerticalArea(startFillRow, startFillCol, lstRptItemParams,ItemDataTypeFillInfo.ListItemDataTypeParams, styleType, existsSummary, out endFillCol);
isFirstArea = false;
lstRptItemParams.Clear();
lstRptItemParams.Add(_RptItemParams);
} else {
//当前域
lstRptItemParams.Add(_RptItemParams);
}
}
if (lstRptItemParams.Count > 0) {
if (!isFirstArea) {
startFillCol = endFillCol;
}
// Only the trailing area is checked. If its start cell's formatter is a number cell type, a
// message is shown and that area is not filled.
if(CurrWorkBook.ActiveSheet.GetStyleInfo(startFillRow,startFillCol).Formatter is FarPoint.Win.Spread.CellType.NumberCellType)
{
KDMessageBox.Show(ResManager.LoadKDString("非文本型单元格不允许填充。", "002417000008937", SubSystemType.WIZARD), MessageBoxButtons.OK);
return;
}
FillWithVerticalArea(startFillRow, startFillCol, lstRptItemParams,ItemDataTypeFillInfo.ListItemDataTypeParams, styleType, existsSummary, out endFillCol);
}
}
/// <summary>
/// 填充一个纵向区域
/// </summary>
/// <param name="startFillRow">开始填充行</param>
/// <param name="startFillCol">开始填充列</param>
/// <param name="lstRptItemParams">报表项目列表</param>
/// <param name="lstItemDataTypeParams">项目数据类型列表</param>
/// <param name="styleType">模板样式类型</param>
/// <param name="existsSummary">是否封存</param>
/// <param name="endFillCol">该区域填充后的最后一列(即下次开始填充的列位置)</param>
private void FillWithVerticalArea(int startFillRow, int startFillCol, List<RptItemParams> lstRptItemParams, List<ItemDataTypeParams> lstItemDataTypeParams, GARTEDOREnums.enuRptStyleType styleType, bool existsSummary, out int endFillCol)
{
//获取报表项目数(行数)和项目数据类型数(列数)
int rowCountFill = lstRptItemParams.Count;
// In this layout items run down rows and data types run across columns. On Dynamic KDRptByHBSa
// reports the column count comes from the wizard rows instead of the data type list.
int rowCountItemDataType = 0;
if (CurrWorkBook.FRptType == GARTEDOREnums.enuReportType.KDRptByHBSa && styleType == GARTEDOREnums.enuRptStyleType.Dynamic) {
rowCountItemDataType = wizardFillItems.Count;
} else {
rowCountItemDataType = lstItemDataTypeParams.Count;
}
//计算开始公式范围(单元格范围)行
int startCellRow = blnFillItemDataType ? startFillRow + rowCountFill + 1 : startFillRow + rowCountFill;
//计算开始公式范围(单元格范围)列
int startCellCol = blnFillRptItem ? startFillCol + rowCountItemDataType + 1 : startFillCol + rowCountItemDataType;
// Example: start (0,0), 4 items, 3 data types, both heading options on: startCellRow = 0+4+1 = 5
// and startCellCol = 0+3+1 = 4, so the next area starts at column 4. The sheet then grows by one
// row per item and one column per data type.
endFillCol = startCellCol;
//判断是否有公式,则动态增加行
CurrWorkBook.ActiveSheet.RowCount += rowCountFill;
//判断是否有公式,则动态增加列
CurrWorkBook.ActiveSheet.ColumnCount += rowCountItemDataType;
int cntRows = blnFillItemDataType ? rowCountFill + 1 : rowCountFill;
int cntCols = blnFillRptItem ? rowCountItemDataType + 1 : rowCountItemDataType;
// Working-paper and KDRptByHBSa sheets are cleared in full rather than only the block, and each
// gets a fresh fill-info object. Other report types clear just the block, including its heading
// row and column.
if(CurrWorkBook.FRptType == GARTEDOREnums.enuReportType.KDRptWorkingPaper)
{
CurrWorkBook.ActiveSheet.ClearSheet(true);
wokingPaperSampleFillInfo = new WokingPaperSampleFillInfo();
}
else if(CurrWorkBook.FRptType == GARTEDOREnums.enuReportType.KDRptByHBSa)
{
//清除所有内容
CurrWorkBook.ActiveSheet.ClearSheet(true);
summarySampleFillInfo = new SummarySampleFillInfo();
summarySampleFillInfo.SummarySampleSingleDataTypes = new List<SummarySampleSingleDataType>();
}
else {
CurrWorkBook.ActiveSheet.ClearRange(startFillRow, startFillCol, cntRows, cntCols, true);
}
if (blnFillRptItem) {
// The corner heading and the 250-wide item column are skipped on Dynamic KDRptByHBSa reports.
if (!(CurrWorkBook.FRptType == GARTEDOREnums.enuReportType.KDRptByHBSa && styleType == GARTEDOREnums.enuRptStyleType.Dynamic)) {
string columnNameRptItem = CurrWorkBook.FRptType == GARTEDOREnums.enuReportType.KDRptWorkingPaper ? ResManager.LoadKDString("报表项目", "002417030020174", SubSystemType.WIZARD) : ResManager.LoadKDString("项目名称", "002417030020175", SubSystemType.WIZARD);
CurrWorkBook.ActiveSheet.SetValue(startFillRow, startFillCol, columnNameRptItem);//tag:"Crt_Excel_ItemShowName"
CurrWorkBook.ActiveSheet.SetStyleInfo(startFillRow, startFillCol, style);
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startFillCol).ColumnWidth = 250;
}
// The fill-info objects record the block's start cell and EndRow, the first row past the item
// rows, and each starts with an empty single-data-type list.
if(wokingPaperSampleFillInfo != null)
{
wokingPaperSampleFillInfo.StartRow = startFillRow;
wokingPaperSampleFillInfo.StartColumn = startFillCol;
wokingPaperSampleFillInfo.EndRow = startCellRow;
wokingPaperSampleFillInfo.WorkingPaperSingleDataTypes = new List<WorkingPaperSingleDataType>();
}
if(summarySampleFillInfo != null)
{
summarySampleFillInfo.StartRow = startFillRow;
summarySampleFillInfo.StartColumn = startFillCol;
summarySampleFillInfo.EndRow = startCellRow;
summarySampleFillInfo.FillDirection = GARTEDOREnums.KDBatchFillDirection.TopToBottom;
summarySampleFillInfo.SummarySampleSingleDataTypes = new List<SummarySampleSingleDataType>();
summarySampleFillInfo.ExistsSummary = existsSummary;
}
if (!(CurrWorkBook.FRptType == GARTEDOREnums.enuReportType.KDRptByHBSa && styleType == GARTEDOREnums.enuRptStyleType.Dynamic)) {
// Item names go down the column at startFillCol, one row per item, below the data type heading row
// when that row exists.
int startItemDataTypeRow = blnFillItemDataType ? startFillRow + 1 : startFillRow;
FillRptItemWithVertical(startItemDataTypeRow, startCellRow, startFillCol, lstRptItemParams);
}
}
if (blnFillItemDataType) {
int cellRow = startCellRow;
// Data type headings go across the header row, starting one column to the right of the item names
// when that column exists.
int dataTypeCol = blnFillRptItem ? startFillCol + 1 : startFillCol;
int endCol = startCellCol;
if (CurrWorkBook.FRptType == GARTEDOREnums.enuReportType.KDRptByHBSa)
{ //汇总式样
// A new SummarySampleFillInfo replaces the one created above, with the same position values and an
// empty single-data-type list, before the heading writers add to it.
summarySampleFillInfo = new SummarySampleFillInfo();
summarySampleFillInfo.StartRow = startFillRow;
summarySampleFillInfo.StartColumn = startFillCol;
summarySampleFillInfo.EndRow = startCellRow;
summarySampleFillInfo.FillDirection = GARTEDOREnums.KDBatchFillDirection.TopToBottom;
summarySampleFillInfo.SummarySampleSingleDataTypes = new List<SummarySampleSingleDataType>();
summarySampleFillInfo.ExistsSummary = existsSummary;
}
if (CurrWorkBook.FRptType == GARTEDOREnums.enuReportType.KDRptWorkingPaper)
{ //底稿式样
// Working-paper sheets must have at least count × AMBDynamicFlexIndex + 1 columns; any missing
// columns are inserted at index 1. Example: 3 data types need 22 columns, so a 15-column sheet
// gets 7 inserted.
int itemDataTypeCol = this.ItemDataTypeFillInfo.ListItemDataTypeParams.Count * AMBDynamicFlexIndex + 1;
if (CurrWorkBook.ActiveSheet.ColumnCount < itemDataTypeCol)
CurrWorkBook.ActiveSheet.InsertColumns(1, itemDataTypeCol - CurrWorkBook.ActiveSheet.ColumnCount);
// The working-paper writer places the headings and the GZDGItem formulas together, then appends
// the added data columns after the last generated column.
FillWokingSampleDataTypeAndItem(startFillRow, cellRow, dataTypeCol, endCol);
}
else if(CurrWorkBook.FRptType == GARTEDOREnums.enuReportType.KDRptByHBSa)
{//汇总式样
// The dynamic style builds headings from wizardFillItems only. The fixed style builds headings and
// SFItem formulas from the data type list.
if (styleType == GARTEDOREnums.enuRptStyleType.Dynamic)
{ //动态式样
FillSummarySampleDynVertical(startFillRow, cellRow, startFillCol, endCol);
}
else
{ //普通式样
FillSummarySampleDataTypeAndItemFix(startFillRow, cellRow, dataTypeCol, endCol, lstRptItemParams);
}
}
else
FillItemDataTypeWithVertical(startFillRow, dataTypeCol, endCol);
}
//底稿式样
if (CurrWorkBook.FRptType == GARTEDOREnums.enuReportType.KDRptWorkingPaper) {
// The sheet tag is replaced with a dictionary holding the working-paper fill info, including the
// recorded Single columns.
var dict = new Dictionary<string, object>();
dict.Add("WokingPaperSampleFillInfo", wokingPaperSampleFillInfo);
CurrWorkBook.ActiveSheet.GARTEDORSheetTag = dict;
int cellRow = blnFillItemDataType ? startFillRow + 1 : startFillRow;
int itemRow = startCellRow;
int cellCol = blnFillRptItem ? startFillCol + 1 : startFillCol;
int itemCol = startCellCol;
// Counts the generated columns per data type: one each for Single, Summary and Consolidate, two
// each for Adjust and Elimination (debit and credit). Example: with Single and Adjust and 2 data
// types the end column is the first formula column plus (1+2)*2 = 6.
if (ItemDataTypeFillInfo.IsFillSingle)
itemCol ++ ;
if (ItemDataTypeFillInfo.IsFillSummary)
itemCol ++;
itemCol += (this.ItemDataTypeFillInfo.IsFillAdjust) ? 2 : 0;
itemCol += (this.ItemDataTypeFillInfo.IsFillElimination) ? 2 : 0;
itemCol += (this.ItemDataTypeFillInfo.IsFillConsolidate) ? 1 : 0;
// Only the per-type count is multiplied, so the end column matches the column count written in
// FillWokingSampleDataTypeFirst.
itemCol = cellCol + (itemCol - startCellCol) * ItemDataTypeFillInfo.ListItemDataTypeParams.Count;
// FillFormulaVerticalByWorkingPaper writes nothing new. It reads back the GZDGItem formulas placed
// by the heading writers and collects the data-source-3 cells for FillSumFormula.
FillFormulaVerticalByWorkingPaper(cellRow, itemRow, cellCol, itemCol, lstRptItemParams);
}
else if(CurrWorkBook.FRptType == GARTEDOREnums.enuReportType.KDRptByHBSa)
{
// As with working papers, the sheet tag is replaced by a dictionary holding the summary fill info.
var dict = new Dictionary<string, object>();
dict.Add("SummarySampleFillInfo", summarySampleFillInfo);
CurrWorkBook.ActiveSheet.GARTEDORSheetTag = dict;
int cellRow = blnFillItemDataType ? startFillRow + 1 : startFillRow;
int itemRow = startCellRow;
int cellCol = blnFillRptItem ? startFillCol + 1 : startFillCol;
int itemCol = startCellCol;
if (ItemDataTypeFillInfo.IsFillSingle)
itemCol++;
if (ItemDataTypeFillInfo.IsFillSummary)
itemCol++;
// Unlike the working-paper branch, the multiplication covers the whole value, start column
// included. Example: startCellCol 4, Single and Summary on, fixed style, Adjust off, 3 data types
// gives (4+2)*3 = 18. In the dynamic style the factor is the number of wizard rows.
if (styleType == GARTEDOREnums.enuRptStyleType.Dynamic) {
itemCol *= this.wizardFillItems.Count;
} else {
itemCol += (this.ItemDataTypeFillInfo.IsFillAdjust) ? 2 : 0;
itemCol *= lstItemDataTypeParams.Count;
}
// The collected sum formulas are passed with SDItem for the dynamic style and SFItem for the fixed
// one.
FillFormulaVerticalBySummary(cellRow, itemRow, cellCol, itemCol, lstRptItemParams, styleType);
}
else {
int cellRow = blnFillItemDataType ? startFillRow + 1 : startFillRow;
int itemRow = startCellRow;
int cellCol = blnFillRptItem ? startFillCol + 1 : startFillCol;
int itemCol = startCellCol;
// Plain report types get Item or AItem formulas plus fetch formulas, one per item row and data
// type column.
FillItemFormulaWithVertical(cellRow, itemRow, cellCol,itemCol,lstRptItemParams);
}
}
/// <summary>
/// 填充报表项目
/// </summary>
/// <param name="startRow">开始填充行</param>
/// <param name="endRow">结束填充行</param>
/// <param name="column">填充列</param>
private void FillRptItemWithVertical(int startRow, int endRow, int column, List<RptItemParams> lstRptItemParams)
{
RptItemParams _RptItemParams = null;
for (int _row = startRow; _row != endRow; _row++)
{
int indexItemLevel = _row - startRow;
_RptItemParams = lstRptItemParams[indexItemLevel];
string _rptItemNumber = _RptItemParams.RptItemNumber;
// The item level is the number of dots in RptItemNumber, and with auto-indent each level adds four
// spaces. Example: a number with two dots, such as 1.2.3, is shown after eight spaces.
int _itemLevelCount = _rptItemNumber.Count(c => c == '.');
StringBuilder sb = new StringBuilder();
if (blnShowItemLevel) {
for (int i = 0; i < _itemLevelCount; i++) {
sb.Append("    ");
}
}
string strItemShowName = string.Format("{0}{1}", sb.ToString(), _RptItemParams.ItemShowName);
CurrWorkBook.ActiveSheet.SetValue(_row, column, strItemShowName);
}
}
/// <summary>
/// 填充项目数据类型(纵)
/// </summary>
/// <param name="row">填充行</param>
/// <param name="startCol">开始填充列</param>
/// <param name="endCol">结束填充列</param>
private void FillItemDataTypeWithVertical(int row, int startCol, int endCol)
{
ItemDataTypeParams _ItemDataTypeParams = null;
// Columns from startCol up to endCol take the data type at the same offset in
// ItemDataTypeFillInfo, not in the area's list. These names get no heading style.
for (int col = startCol; col != endCol; col++)
{
int index = col - startCol;
_ItemDataTypeParams = ItemDataTypeFillInfo.ListItemDataTypeParams[index];
string strItemDataTypeName = _ItemDataTypeParams.ItemDataTypeName;
CurrWorkBook.ActiveSheet.SetValue(row, col, strItemDataTypeName);
}
}
/// <summary>
/// 底稿式样 顺序:数据类型->集团数->调整数(借方->贷方)->抵消数(借方->贷方)->汇总数->个别数
/// </summary>
/// <param name="startFillRow"></param>
/// <param name="endFillRow"></param>
/// <param name="startItemCol"></param>
/// <param name="endCellCol"></param>
private void FillWokingSampleDataTypeAndItem(int startFillRow, int endFillRow, int startItemCol, int endCellCol)
{
// These alignment changes are made on the shared style object, so they stay in effect for every
// heading this instance writes afterwards.
style.VerticalAlignment = CellVerticalAlignment.Center;
style.HorizontalAlignment = CellHorizontalAlignment.Center;
// FillGroupBy "1" groups columns by fill type. Each call to FillWokingSampleOrgFirst writes one
// run of columns, one per data type, and returns the bounds of the next run. Example with 2 data
// types starting at column 1 and IsFirstColumn on: Consolidate in columns 1–2, debit and credit
// adjustments in 3–4 and 5–6, and so on.
if(ItemDataTypeFillInfo.FillGroupBy.Equals("1")){//按单位排列
wokingPaperSampleFillInfo.IsOrderByCompany = true;
// IsFirstColumn puts Consolidate first and Single last. Otherwise the order of the groups is
// reversed, with debit still before credit.
if (ItemDataTypeFillInfo.IsFirstColumn) {//集团数排前
if (ItemDataTypeFillInfo.IsFillConsolidate) {
FillWokingSampleOrgFirst(startFillRow, endFillRow, startItemCol, endCellCol, "FillConsolidate", out startItemCol, out endCellCol, style);
}
if (ItemDataTypeFillInfo.IsFillAdjust) {
FillWokingSampleOrgFirst(startFillRow, endFillRow, startItemCol, endCellCol, "FillDebitAdjust", out startItemCol, out endCellCol, style);
FillWokingSampleOrgFirst(startFillRow, endFillRow, startItemCol, endCellCol, "FillCreditAdjust", out startItemCol, out endCellCol, style);
}
if (ItemDataTypeFillInfo.IsFillElimination) {
FillWokingSampleOrgFirst(startFillRow, endFillRow, startItemCol, endCellCol, "FillDebitElimination", out startItemCol, out endCellCol, style);
FillWokingSampleOrgFirst(startFillRow, endFillRow, startItemCol, endCellCol, "FillCreditElimination", out startItemCol, out endCellCol, style);
}
if (ItemDataTypeFillInfo.IsFillSummary) {
FillWokingSampleOrgFirst(startFillRow, endFillRow, startItemCol, endCellCol, "FillSummary", out startItemCol, out endCellCol, style);
}
if (ItemDataTypeFillInfo.IsFillSingle) {
FillWokingSampleOrgFirst(startFillRow, endFillRow, startItemCol, endCellCol, "FillSingle", out startItemCol, out endCellCol, style);
}
} else {//个别数排前
if (ItemDataTypeFillInfo.IsFillSingle) {
FillWokingSampleOrgFirst(startFillRow, endFillRow, startItemCol, endCellCol, "FillSingle", out startItemCol, out endCellCol,style);
}
if (ItemDataTypeFillInfo.IsFillSummary) {
FillWokingSampleOrgFirst(startFillRow, endFillRow, startItemCol, endCellCol, "FillSummary", out startItemCol, out endCellCol,style);
}
if (ItemDataTypeFillInfo.IsFillAdjust) {
FillWokingSampleOrgFirst(startFillRow, endFillRow, startItemCol, endCellCol, "FillDebitAdjust", out startItemCol, out endCellCol,style);
FillWokingSampleOrgFirst(startFillRow, endFillRow, startItemCol, endCellCol, "FillCreditAdjust", out startItemCol, out endCellCol,style);
}
if (ItemDataTypeFillInfo.IsFillElimination) {
FillWokingSampleOrgFirst(startFillRow, endFillRow, startItemCol, endCellCol, "FillDebitElimination", out startItemCol, out endCellCol,style);
FillWokingSampleOrgFirst(startFillRow, endFillRow, startItemCol, endCellCol, "FillCreditElimination", out startItemCol, out endCellCol,style);
}
if (ItemDataTypeFillInfo.IsFillConsolidate)
{
FillWokingSampleOrgFirst(startFillRow, endFillRow, startItemCol, endCellCol, "FillConsolidate", out startItemCol, out endCellCol, style);
}
}
}else{
// Any FillGroupBy other than "1" takes the data-type-first layout, which returns the first column
// past the last generated one.
wokingPaperSampleFillInfo.IsOrderByCompany = false;
//按数据类型排列
FillWokingSampleDataTypeFirst(startFillRow,endFillRow,startItemCol,out endCellCol,style);
}
//添加维度数据列
this.FillWorkingPaperAddDataCol(startFillRow, endFillRow, endCellCol);
wokingPaperSampleFillInfo.HasFillAdjust = this.ItemDataTypeFillInfo.IsFillAdjust && this.ItemDataTypeFillInfo.IsFillAdjust;
}
/// <summary>
/// 填充动态汇总式样数据类型和项目
/// </summary>
/// <param name="startFillRow">数据填充行开始行</param>
/// <param name="endFillRow">数据填充行结束行</param>
/// <param name="startItemCol">项目开始填充列</param>
/// <param name="endCellCol">项目结束填充列</param>
private void FillSummarySampleDynVertical(int startFillRow, int endFillRow, int startItemCol, int endCellCol) {
//顺序:按数据类型->个别数->汇总数 (两种:先数据类型后单位,先单位后数据类型)
if (ItemDataTypeFillInfo.FillGroupBy == "0")
{
// endCellCol is overwritten by the writer before it is used, so the incoming value does not matter
// here. In this vertical layout the dynamic headings advance across columns.
SummarySampleDataTypeFirstDyn(startFillRow, endFillRow, startItemCol, out endCellCol, style, GARTEDOREnums.KDBatchFillDirection.LeftToRight);
//处理新生成的单元格,设置为锁定
CurrWorkBook.ActiveSheet.LockRange(startFillRow, startItemCol, endCellCol, CurrWorkBook.ActiveSheet.ValidColumnCount - 1);
}
else
{
// Other FillGroupBy values also advance across columns.
SummarySampleOrgFirstDynamic(startFillRow, endFillRow, startItemCol, out endCellCol, style);
}
}
/// <summary>
/// 填充动态汇总式样数据类型和项目
/// </summary>
/// <param name="startFillRow">数据填充行开始行</param>
/// <param name="endFillRow">数据填充行结束行</param>
/// <param name="startItemCol">项目开始填充列</param>
/// <param name="endCellCol">项目结束填充列</param>
private void FillSummarySampleDynHorizontal(int startFillRow, int endFillRow, int startItemCol, int endCellCol) {
//顺序:按数据类型->个别数->汇总数 (两种:先数据类型后单位,先单位后数据类型)
if (ItemDataTypeFillInfo.FillGroupBy == "0")
{
// In the horizontal layout the dynamic headings advance down rows from startFillRow in column
// startItemCol. The lock then reaches the last valid row and column.
SummarySampleDataTypeFirstDyn(startFillRow, endFillRow, startItemCol, out endCellCol, style, GARTEDOREnums.KDBatchFillDirection.TopToBottom);
//处理新生成的单元格,设置为锁定
CurrWorkBook.ActiveSheet.LockRange(startFillRow, startItemCol, CurrWorkBook.ActiveSheet.ValidRowCount - 1, CurrWorkBook.ActiveSheet.ValidColumnCount - 1);
}
else
{
// This writer advances across columns even in the horizontal layout.
SummarySampleOrgFirstDynamic(startFillRow, endFillRow, startItemCol, out endCellCol, style);
}
}
/// <summary>
/// 填充汇总式样数据类型和项目
/// </summary>
/// <param name="startFillRow">数据填充行开始行</param>
/// <param name="endFillRow">数据填充行结束行</param>
/// <param name="startItemCol">项目开始填充列</param>
/// <param name="endCellCol">项目结束填充列</param>
private void FillSummarySampleDataTypeAndItemFix(int startFillRow, int endFillRow, int startItemCol, int endCellCol, List<RptItemParams> lstRptItemParams) {
//顺序:按数据类型->个别数->汇总数 (两种:先数据类型后单位,先单位后数据类型)
if (ItemDataTypeFillInfo.FillGroupBy == "0")
{
// FillGroupBy "0" lays columns out per data type. Otherwise each fill type gets a run of columns,
// one per data type: Summary, Adjust, Single when IsFirstColumn is on, and Single, Summary, Adjust
// otherwise. Consolidate and Elimination are not generated in this layout.
FillSummarySampleDataTypeFirstFix(startFillRow, endFillRow, startItemCol, out endCellCol, style, lstRptItemParams);
}
else if (ItemDataTypeFillInfo.IsFirstColumn)
{//汇总数排前
if (ItemDataTypeFillInfo.IsFillSummary) {
// The fill type is passed without the Fill prefix. The heading writer adds the prefix back to look
// up the label, and the formula takes the type as its last argument.
FillSummarySampleOrgFirstFix(startFillRow, endFillRow, startItemCol, endCellCol, "Summary", out startItemCol, out endCellCol, style, lstRptItemParams);
}
if (ItemDataTypeFillInfo.IsFillAdjust) {
FillSummarySampleOrgFirstFix(startFillRow, endFillRow, startItemCol, endCellCol, "DebitAdjust", out startItemCol, out endCellCol, style, lstRptItemParams);
FillSummarySampleOrgFirstFix(startFillRow, endFillRow, startItemCol, endCellCol, "CreditAdjust", out startItemCol, out endCellCol, style, lstRptItemParams);
}
if (ItemDataTypeFillInfo.IsFillSingle) {
FillSummarySampleOrgFirstFix(startFillRow, endFillRow, startItemCol, endCellCol, "Single", out startItemCol, out endCellCol, style, lstRptItemParams);
}
}
else
{//个别数排前
if (ItemDataTypeFillInfo.IsFillSingle) {
FillSummarySampleOrgFirstFix(startFillRow, endFillRow, startItemCol, endCellCol, "Single", out startItemCol, out endCellCol, style, lstRptItemParams);
}
if (ItemDataTypeFillInfo.IsFillSummary) {
FillSummarySampleOrgFirstFix(startFillRow, endFillRow, startItemCol, endCellCol, "Summary", out startItemCol, out endCellCol, style, lstRptItemParams);
}
if (ItemDataTypeFillInfo.IsFillAdjust) {
FillSummarySampleOrgFirstFix(startFillRow, endFillRow, startItemCol, endCellCol, "DebitAdjust", out startItemCol, out endCellCol, style, lstRptItemParams);
FillSummarySampleOrgFirstFix(startFillRow, endFillRow, startItemCol, endCellCol, "CreditAdjust", out startItemCol, out endCellCol, style, lstRptItemParams);
}
}
summarySampleFillInfo.HasFillAdjust = this.ItemDataTypeFillInfo.IsFillAdjust && this.ItemDataTypeFillInfo.IsFillAdjust;
// IsOrderByCompany is true only when FillGroupBy is exactly "1". Any other value besides "0" takes
// the run-per-fill-type path but records false.
summarySampleFillInfo.IsOrderByCompany = this.ItemDataTypeFillInfo.FillGroupBy.Equals("1");
}
/// <summary>
/// 底稿式样 按单位排列
/// </summary>
/// <param name="startFillRow">开始行</param>
/// <param name="endFillRow"></param>
/// <param name="startCol"></param>
/// <param name="endCol"></param>
/// <param name="strFillType"></param>
/// <param name="startNewItemCol"></param>
/// <param name="endNewCellCol"></param>
/// <returns></returns>
private void FillWokingSampleOrgFirst(int startFillRow, int endFillRow, int startCol, int endCol, string strFillType, out int startNewItemCol, out int endNewCellCol,StyleInfo style) {
string strItemFormulaParam = string.Empty;
ItemDataTypeParams _ItemDataTypeParams = null;
// strItemFormulaName lives outside the column loop. Once it becomes Item for a daily Consolidate
// run, it stays Item for the rest of that call, which only ever has one fill type.
int currItemIndex = 0;string strItemFormulaName = "GZDGItem";
// Each column from startCol up to endCol is one data type, taken at the same offset in
// ItemDataTypeFillInfo.
for (int _col = startCol; _col != endCol; _col++) {
int indexItemLevel = _col - startCol;
_ItemDataTypeParams = ItemDataTypeFillInfo.ListItemDataTypeParams[indexItemLevel];
// The heading is the fill type label, with the data type name in brackets on a second line. Width
// grows by 8 per character beyond five: a 12-character heading gives 100 + 7*8 = 156. The row
// height is set to twice the preferred height.
string cellName = string.Format("{0}\r\n({1})", GetFillTypeName(strFillType), _ItemDataTypeParams.ItemDataTypeName);
CurrWorkBook.ActiveSheet.SetValue(startFillRow, _col, cellName);
CurrWorkBook.ActiveSheet.SetStyleInfo(startFillRow, _col, style);
CurrWorkBook.ActiveSheet.GetRange(startFillRow, _col).ColumnWidth = 100 + (cellName.Length - 5) * 8;
CurrWorkBook.ActiveSheet.GetRange(startFillRow, _col).RowHeight = CurrWorkBook.ActiveSheet.GetRange(startFillRow,_col).GetPreferredRowHeight() * 2;
// Only Single runs are recorded in the fill info, with the heading's row, column and data type.
if (strFillType.Equals("FillSingle"))
{
wokingPaperSampleFillInfo.HasFillSingle = true;
wokingPaperSampleFillInfo.WorkingPaperSingleDataTypes.Add(new WorkingPaperSingleDataType{Row=startFillRow,Column=_col,ItemDataTypeNumber=_ItemDataTypeParams.ItemDataTypeNumber,ItemDataTypeName=_ItemDataTypeParams.ItemDataTypeName});
}
strItemFormulaParam = string.Format("{0},{1},{2}", _ItemDataTypeParams.ItemYear, _ItemDataTypeParams.ItemPeriod, _ItemDataTypeParams.ItemDataTypeNumber); ;
if (blnIsDateRpt)
strItemFormulaParam = string.Format("{0},{1},{2},{3}", _ItemDataTypeParams.ItemYear, _ItemDataTypeParams.ItemPeriod, _ItemDataTypeParams.ItemDate, _ItemDataTypeParams.ItemDataTypeNumber);
// Only consolidated columns on daily reports switch to Item with the date argument. Other fill
// types keep GZDGItem, with the date argument too on daily reports.
if (strFillType.Equals("FillConsolidate") && blnIsDateRpt){
strItemFormulaName = "Item";
strItemFormulaParam = string.Format("{0},{1},{2},{3}", _ItemDataTypeParams.ItemYear, _ItemDataTypeParams.ItemPeriod, _ItemDataTypeParams.ItemDate, _ItemDataTypeParams.ItemDataTypeNumber);
}
//填充该列报表项目函数(集团系统公式为GZDGItem,单体为Item等)
for (int _cellRow = startFillRow + 1; _cellRow < endFillRow; _cellRow++)
{
currItemIndex = _cellRow - (startFillRow + 1);
if (RptItemFillInfo.ListRptItemParams[currItemIndex].IsCalculate) {
string FormulaRptItem = strItemFormulaName + "(" + RptItemFillInfo.ListRptItemParams[currItemIndex].RptItemNumber + "," + strItemFormulaParam + "," + strFillType.Replace("Fill","") + ")";
CurrWorkBook.ActiveSheet.SetItemFormula(_cellRow, _col, FormulaRptItem);
}
}
}
//返回新的起始填充列和结束填充列
startNewItemCol = endCol;
endNewCellCol = endCol + ItemDataTypeFillInfo.ListItemDataTypeParams.Count;
}
/// <summary>
/// 汇总式样 修改状态,按单位排列
/// </summary>
/// <param name="startFillRow">开始行</param>
/// <param name="endFillRow"></param>
/// <param name="startCol"></param>
/// <param name="endCol"></param>
/// <param name="strFillType"></param>
/// <param name="startNewItemCol"></param>
/// <param name="endNewCellCol"></param>
private void FillSummarySampleOrgFirstFix(int startFillRow, int endFillRow, int startCol, int endCol, string strFillType, out int startNewItemCol, out int endNewCellCol, StyleInfo style, List<RptItemParams> lstRptItemParams) {
// Builds the same column run as FillWokingSampleOrgFirst, but for summary sheets. The heading has
// no line break, the width is 100 + 8 per character, formulas use SFItem, and item rows map into
// the area's list.
ItemDataTypeParams _ItemDataTypeParams = null;
for (int _col = startCol; _col != endCol; _col++) {
int indexItemLevel = _col - startCol;
_ItemDataTypeParams = ItemDataTypeFillInfo.ListItemDataTypeParams[indexItemLevel];
string cellName = string.Format("{0}({1})", GetFillTypeName("Fill" + strFillType), _ItemDataTypeParams.ItemDataTypeName);
CurrWorkBook.ActiveSheet.SetValue(startFillRow, _col, cellName);
CurrWorkBook.ActiveSheet.SetStyleInfo(startFillRow, _col, style);
CurrWorkBook.ActiveSheet.GetRange(startFillRow, _col).ColumnWidth = 100 + cellName.Length * 8;
if (strFillType.Equals("Single"))
{
summarySampleFillInfo.HasFillSingle = true;
summarySampleFillInfo.SummarySampleSingleDataTypes.Add(new SummarySampleSingleDataType { Row = startFillRow, Column = _col, ItemDataTypeNumber = _ItemDataTypeParams.ItemDataTypeNumber, ItemDataTypeName = _ItemDataTypeParams.ItemDataTypeName });
}
{
string strItemFormulaParam = string.Empty;
{
int currItemIndex = 0;
string strItemFormulaName = "SFItem";
// Daily reports add ItemDate as the third formula argument.
if (!blnIsDateRpt)
{
strItemFormulaParam = string.Format("{0},{1},{2}", _ItemDataTypeParams.ItemYear, _ItemDataTypeParams.ItemPeriod, _ItemDataTypeParams.ItemDataTypeNumber);
}
else
{
strItemFormulaParam = string.Format("{0},{1},{2},{3}", _ItemDataTypeParams.ItemYear, _ItemDataTypeParams.ItemPeriod, _ItemDataTypeParams.ItemDate, _ItemDataTypeParams.ItemDataTypeNumber);
}
//填充该列报表项目函数(集团系统公式为GZDGItem,单体为Item等)
for (int _cellRow = startFillRow + 1; _cellRow < endFillRow; _cellRow++)
{
currItemIndex = _cellRow - (startFillRow + 1);
if (lstRptItemParams[currItemIndex].IsCalculate)
{
// Example: SFItem(<item>,<year>,<period>,<type>,DebitAdjust). The fill type is used as passed,
// already without the Fill prefix.
string FormulaRptItem = strItemFormulaName + "(" + lstRptItemParams[currItemIndex].RptItemNumber + "," + strItemFormulaParam + "," + strFillType + ")";
CurrWorkBook.ActiveSheet.SetItemFormula(_cellRow, _col, FormulaRptItem);
}
}
}
}
}
//返回新的起始填充列和结束填充列
startNewItemCol = endCol;
endNewCellCol = endCol + ItemDataTypeFillInfo.ListItemDataTypeParams.Count;
}
/// <summary>
/// 底稿式样 按数据类型排列
/// </summary>
/// <param name="startFillRow"></param>
/// <param name="endFillRow"></param>
/// <param name="startCol"></param>
/// <param name="endCellCol"></param>
private void FillWokingSampleDataTypeFirst(int startFillRow, int endFillRow, int startCol,out int endCellCol, StyleInfo style) {
// Columns here advance one at a time from startCol rather than in runs. With IsFirstColumn, a
// first pass writes one Consolidate column per data type; then each data type gets Adjust (debit,
// credit), Elimination (debit, credit), Summary and Single. Without it, each data type gets
// Single, Summary, Adjust, Elimination and Consolidate in that order. Example: 2 data types,
// IsFirstColumn, Consolidate and Single on gives C1, C2, S1, S2.
string strItemFormulaParam = string.Empty;
string cellName = string.Empty;
int currItemIndex = 0;
//填充合计类型列
if (ItemDataTypeFillInfo.IsFirstColumn){
for (int _col = 0; _col < ItemDataTypeFillInfo.ListItemDataTypeParams.Count; _col++) {
ItemDataTypeParams _ItemDataTypeParams = ItemDataTypeFillInfo.ListItemDataTypeParams[_col];
// Every column here uses GZDGItem, including Consolidate columns on daily reports, unlike the
// layout grouped by fill type.
strItemFormulaParam = string.Format("{0},{1},{2}", _ItemDataTypeParams.ItemYear, _ItemDataTypeParams.ItemPeriod, _ItemDataTypeParams.ItemDataTypeNumber);
if (blnIsDateRpt) {
strItemFormulaParam = string.Format("{0},{1},{2},{3}", _ItemDataTypeParams.ItemYear, _ItemDataTypeParams.ItemPeriod, _ItemDataTypeParams.ItemDate, _ItemDataTypeParams.ItemDataTypeNumber);
}
if (ItemDataTypeFillInfo.IsFillConsolidate){
// The localized format takes the line break as {0} and the data type name as {1}, giving the same
// two-line heading as FillWokingSampleOrgFirst.
cellName = string.Format(ResManager.LoadKDString("合并数{0}({1})", "002417000008219", SubSystemType.WIZARD), "\r\n", _ItemDataTypeParams.ItemDataTypeName);
CurrWorkBook.ActiveSheet.SetValue(startFillRow, startCol, cellName);
CurrWorkBook.ActiveSheet.SetStyleInfo(startFillRow, startCol, style);
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).ColumnWidth = 100 + (cellName.Length-5) * 8;
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).RowHeight = CurrWorkBook.ActiveSheet.GetRange(startFillRow,startCol).GetPreferredRowHeight() * 2;
//填充该列报表项目函数(集团系统公式为GZDGItem,单体为Item等)
FillWorkingPaperSampleItem(startFillRow, endFillRow, startCol, currItemIndex, strItemFormulaParam, "GZDGItem", "Consolidate");
startCol++;
}
}
for (int _col = 0; _col < ItemDataTypeFillInfo.ListItemDataTypeParams.Count; _col++) {
ItemDataTypeParams _ItemDataTypeParams = ItemDataTypeFillInfo.ListItemDataTypeParams[_col];
strItemFormulaParam = string.Format("{0},{1},{2}", _ItemDataTypeParams.ItemYear, _ItemDataTypeParams.ItemPeriod, _ItemDataTypeParams.ItemDataTypeNumber);
if (blnIsDateRpt) {
strItemFormulaParam = string.Format("{0},{1},{2},{3}", _ItemDataTypeParams.ItemYear, _ItemDataTypeParams.ItemPeriod, _ItemDataTypeParams.ItemDate, _ItemDataTypeParams.ItemDataTypeNumber);
}
if (ItemDataTypeFillInfo.IsFillAdjust) {
cellName = string.Format(ResManager.LoadKDString("借方调整数{0}({1})", "002417000008221", SubSystemType.WIZARD), "\r\n", _ItemDataTypeParams.ItemDataTypeName);
CurrWorkBook.ActiveSheet.SetValue(startFillRow, startCol, cellName);
CurrWorkBook.ActiveSheet.SetStyleInfo(startFillRow, startCol, style);
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).ColumnWidth = 100 + (cellName.Length-5) * 8;
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).RowHeight = CurrWorkBook.ActiveSheet.GetRange(startFillRow,startCol).GetPreferredRowHeight() * 2;
//填充该列报表项目函数(集团系统公式为GZDGItem,单体为Item等)
FillWorkingPaperSampleItem(startFillRow, endFillRow, startCol, currItemIndex, strItemFormulaParam, "GZDGItem", "DebitAdjust");
startCol++;
cellName = string.Format(ResManager.LoadKDString("贷方调整数{0}({1})", "002417000008222", SubSystemType.WIZARD), "\r\n", _ItemDataTypeParams.ItemDataTypeName);
CurrWorkBook.ActiveSheet.SetValue(startFillRow, startCol, cellName);
CurrWorkBook.ActiveSheet.SetStyleInfo(startFillRow, startCol, style);
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).ColumnWidth = 100 + (cellName.Length - 5) * 8;
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).RowHeight = CurrWorkBook.ActiveSheet.GetRange(startFillRow,startCol).GetPreferredRowHeight() * 2;
//填充该列报表项目函数(集团系统公式为GZDGItem,单体为Item等)
FillWorkingPaperSampleItem(startFillRow, endFillRow, startCol, currItemIndex, strItemFormulaParam, "GZDGItem", "CreditAdjust");
startCol++;
}
if (ItemDataTypeFillInfo.IsFillElimination){
cellName = string.Format(ResManager.LoadKDString("借方抵消数{0}({1})", "002417000008223", SubSystemType.WIZARD), "\r\n", _ItemDataTypeParams.ItemDataTypeName);
CurrWorkBook.ActiveSheet.SetValue(startFillRow, startCol, cellName);
CurrWorkBook.ActiveSheet.SetStyleInfo(startFillRow, startCol, style);
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).ColumnWidth = 100 + (cellName.Length - 5) * 8;
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).RowHeight = CurrWorkBook.ActiveSheet.GetRange(startFillRow,startCol).GetPreferredRowHeight() * 2;
//填充该列报表项目函数(集团系统公式为GZDGItem,单体为Item等)
FillWorkingPaperSampleItem(startFillRow, endFillRow, startCol, currItemIndex, strItemFormulaParam, "GZDGItem", "DebitElimination");
startCol++;
}
if (ItemDataTypeFillInfo.IsFillElimination){
cellName = string.Format(ResManager.LoadKDString("贷方抵消数{0}({1})", "002417000008224", SubSystemType.WIZARD), "\r\n", _ItemDataTypeParams.ItemDataTypeName);
CurrWorkBook.ActiveSheet.SetValue(startFillRow, startCol, cellName);
CurrWorkBook.ActiveSheet.SetStyleInfo(startFillRow, startCol, style);
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).ColumnWidth = 100 + (cellName.Length - 5) * 8;
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).RowHeight = CurrWorkBook.ActiveSheet.GetRange(startFillRow,startCol).GetPreferredRowHeight() * 2;
//填充该列报表项目函数(集团系统公式为GZDGItem,单体为Item等)
FillWorkingPaperSampleItem(startFillRow, endFillRow, startCol, currItemIndex, strItemFormulaParam, "GZDGItem", "CreditElimination");
startCol++;
}
if (ItemDataTypeFillInfo.IsFillSummary){
cellName = string.Format(ResManager.LoadKDString("汇总数{0}({1})", "002417000008225", SubSystemType.WIZARD), "\r\n", _ItemDataTypeParams.ItemDataTypeName);
CurrWorkBook.ActiveSheet.SetValue(startFillRow, startCol, cellName);
CurrWorkBook.ActiveSheet.SetStyleInfo(startFillRow, startCol, style);
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).ColumnWidth = 100 + (cellName.Length - 5) * 8;
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).RowHeight = CurrWorkBook.ActiveSheet.GetRange(startFillRow,startCol).GetPreferredRowHeight() * 2;
//填充该列报表项目函数(集团系统公式为GZDGItem,单体为Item等)
FillWorkingPaperSampleItem(startFillRow, endFillRow, startCol, currItemIndex, strItemFormulaParam, "GZDGItem", "Summary");
startCol++;
}
if (ItemDataTypeFillInfo.IsFillSingle){
cellName = string.Format(ResManager.LoadKDString("个别数{0}({1})", "002417000008226", SubSystemType.WIZARD), "\r\n", _ItemDataTypeParams.ItemDataTypeName);
CurrWorkBook.ActiveSheet.SetValue(startFillRow, startCol, cellName);
CurrWorkBook.ActiveSheet.SetStyleInfo(startFillRow, startCol, style);
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).ColumnWidth = 100 + (cellName.Length - 5) * 8;
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).RowHeight = CurrWorkBook.ActiveSheet.GetRange(startFillRow,startCol).GetPreferredRowHeight() * 2;
wokingPaperSampleFillInfo.HasFillSingle = true;
wokingPaperSampleFillInfo.WorkingPaperSingleDataTypes.Add(new WorkingPaperSingleDataType{Row=startFillRow,Column=startCol,ItemDataTypeNumber=_ItemDataTypeParams.ItemDataTypeNumber,ItemDataTypeName=_ItemDataTypeParams.ItemDataTypeName});
//填充该列报表项目函数(集团系统公式为GZDGItem,单体为Item等)
FillWorkingPaperSampleItem(startFillRow, endFillRow, startCol, currItemIndex, strItemFormulaParam, "GZDGItem", "Single");
startCol++;
}
}
} else {//按单位排列
// Without IsFirstColumn, each data type gets all its enabled columns before the next data type
// starts, so one data type's columns sit together.
for (int _col = 0; _col < ItemDataTypeFillInfo.ListItemDataTypeParams.Count; _col++) {
ItemDataTypeParams _ItemDataTypeParams = ItemDataTypeFillInfo.ListItemDataTypeParams[_col];
strItemFormulaParam = string.Format("{0},{1},{2}", _ItemDataTypeParams.ItemYear, _ItemDataTypeParams.ItemPeriod, _ItemDataTypeParams.ItemDataTypeNumber);
if (blnIsDateRpt) {
strItemFormulaParam = string.Format("{0},{1},{2},{3}", _ItemDataTypeParams.ItemYear, _ItemDataTypeParams.ItemPeriod, _ItemDataTypeParams.ItemDate, _ItemDataTypeParams.ItemDataTypeNumber);
}
if (ItemDataTypeFillInfo.IsFillSingle) {
cellName = string.Format(ResManager.LoadKDString("个别数{0}({1})", "002417000008226", SubSystemType.WIZARD), "\r\n", _ItemDataTypeParams.ItemDataTypeName);
CurrWorkBook.ActiveSheet.SetValue(startFillRow, startCol, cellName);
CurrWorkBook.ActiveSheet.SetStyleInfo(startFillRow, startCol, style);
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).ColumnWidth = 100 + (cellName.Length-5) * 8;
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).RowHeight = CurrWorkBook.ActiveSheet.GetRange(startFillRow,startCol).GetPreferredRowHeight() * 2;
wokingPaperSampleFillInfo.HasFillSingle = true;
wokingPaperSampleFillInfo.WorkingPaperSingleDataTypes.Add(new WorkingPaperSingleDataType{Row=startFillRow,Column=startCol,ItemDataTypeNumber=_ItemDataTypeParams.ItemDataTypeNumber,ItemDataTypeName=_ItemDataTypeParams.ItemDataTypeName});
//填充该列报表项目函数(集团系统公式为GZDGItem,单体为Item等)
FillWorkingPaperSampleItem(startFillRow, endFillRow, startCol, currItemIndex, strItemFormulaParam, "GZDGItem", "Single");
startCol++;
}
if (ItemDataTypeFillInfo.IsFillSummary) {
cellName = string.Format(ResManager.LoadKDString("汇总数{0}({1})", "002417000008225", SubSystemType.WIZARD), "\r\n", _ItemDataTypeParams.ItemDataTypeName);
CurrWorkBook.ActiveSheet.SetValue(startFillRow, startCol, cellName);
CurrWorkBook.ActiveSheet.SetStyleInfo(startFillRow, startCol, style);
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).ColumnWidth = 100 + (cellName.Length - 5) * 8;
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).RowHeight = CurrWorkBook.ActiveSheet.GetRange(startFillRow,startCol).GetPreferredRowHeight() * 2;//填充该列报表项目函数(集团系统公式为GZDGItem,单体为Item等)
FillWorkingPaperSampleItem(startFillRow, endFillRow, startCol, currItemIndex, strItemFormulaParam, "GZDGItem", "Summary");
startCol++;
}
if (ItemDataTypeFillInfo.IsFillAdjust) {
cellName = string.Format(ResManager.LoadKDString("借方调整数{0}({1})", "002417000008221", SubSystemType.WIZARD), "\r\n", _ItemDataTypeParams.ItemDataTypeName);
CurrWorkBook.ActiveSheet.SetValue(startFillRow, startCol, cellName);
CurrWorkBook.ActiveSheet.SetStyleInfo(startFillRow, startCol, style);
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).ColumnWidth = 100 + (cellName.Length - 5) * 8;
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).RowHeight = CurrWorkBook.ActiveSheet.GetRange(startFillRow,startCol).GetPreferredRowHeight() * 2;//填充该列报表项目函数(集团系统公式为GZDGItem,单体为Item等)
FillWorkingPaperSampleItem(startFillRow, endFillRow, startCol, currItemIndex, strItemFormulaParam, "GZDGItem", "DebitAdjust");
startCol++;
}
if (ItemDataTypeFillInfo.IsFillAdjust) {
cellName = string.Format(ResManager.LoadKDString("贷方调整数{0}({1})", "002417000008222", SubSystemType.WIZARD), "\r\n", _ItemDataTypeParams.ItemDataTypeName);
CurrWorkBook.ActiveSheet.SetValue(startFillRow, startCol, cellName);
CurrWorkBook.ActiveSheet.SetStyleInfo(startFillRow, startCol, style);
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).ColumnWidth = 100 + (cellName.Length-5) * 8;
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).RowHeight = CurrWorkBook.ActiveSheet.GetRange(startFillRow,startCol).GetPreferredRowHeight() * 2;//填充该列报表项目函数(集团系统公式为GZDGItem,单体为Item等)
FillWorkingPaperSampleItem(startFillRow, endFillRow, startCol, currItemIndex, strItemFormulaParam, "GZDGItem", "CreditAdjust");
startCol++;
}
if (ItemDataTypeFillInfo.IsFillElimination) {
cellName = string.Format(ResManager.LoadKDString("借方抵消数{0}({1})", "002417000008223", SubSystemType.WIZARD), "\r\n", _ItemDataTypeParams.ItemDataTypeName);
CurrWorkBook.ActiveSheet.SetValue(startFillRow, startCol, cellName);
CurrWorkBook.ActiveSheet.SetStyleInfo(startFillRow, startCol, style);
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).ColumnWidth = 100 + (cellName.Length-5) * 8;
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).RowHeight = CurrWorkBook.ActiveSheet.GetRange(startFillRow,startCol).GetPreferredRowHeight() * 2;//填充该列报表项目函数(集团系统公式为GZDGItem,单体为Item等)
FillWorkingPaperSampleItem(startFillRow, endFillRow, startCol, currItemIndex, strItemFormulaParam, "GZDGItem", "DebitElimination");
startCol++;
}
if (ItemDataTypeFillInfo.IsFillElimination) {
cellName = string.Format(ResManager.LoadKDString("贷方抵消数{0}({1})", "002417000008224", SubSystemType.WIZARD), "\r\n", _ItemDataTypeParams.ItemDataTypeName);
CurrWorkBook.ActiveSheet.SetValue(startFillRow, startCol, cellName);
CurrWorkBook.ActiveSheet.SetStyleInfo(startFillRow, startCol, style);
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).ColumnWidth = 100 + (cellName.Length-5) * 8;
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).RowHeight = CurrWorkBook.ActiveSheet.GetRange(startFillRow,startCol).GetPreferredRowHeight() * 2;//填充该列报表项目函数(集团系统公式为GZDGItem,单体为Item等)
FillWorkingPaperSampleItem(startFillRow, endFillRow, startCol, currItemIndex, strItemFormulaParam, "GZDGItem", "CreditElimination");
startCol++;
}
if (ItemDataTypeFillInfo.IsFillConsolidate) {
cellName = string.Format(ResManager.LoadKDString("合并数{0}({1})", "002417000008219", SubSystemType.WIZARD), "\r\n", _ItemDataTypeParams.ItemDataTypeName);
CurrWorkBook.ActiveSheet.SetValue(startFillRow, startCol, cellName);
CurrWorkBook.ActiveSheet.SetStyleInfo(startFillRow, startCol, style);
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).ColumnWidth = 100 + (cellName.Length-5) * 8;
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).RowHeight = CurrWorkBook.ActiveSheet.GetRange(startFillRow,startCol).GetPreferredRowHeight() * 2;//填充该列报表项目函数(集团系统公式为GZDGItem,单体为Item等)
FillWorkingPaperSampleItem(startFillRow, endFillRow, startCol, currItemIndex, strItemFormulaParam, "GZDGItem", "Consolidate");
startCol++;
}
}
}
//赋值新的起始填充列
endCellCol = startCol;
}
/// <summary>
/// 汇总式样 按数据类型排列
/// </summary>
/// <param name="startFillRow"></param>
/// <param name="endFillRow"></param>
/// <param name="startCol"></param>
/// <param name="endCellRowOrCol"></param>
private void SummarySampleDataTypeFirstDyn(int startFillRow, int endFillRow, int startCol, out int endCellRowOrCol, StyleInfo style, GARTEDOREnums.KDBatchFillDirection fillDirection) {
//填充合计类型列
if (ItemDataTypeFillInfo.IsFirstColumn)
{
// Only headings are written here, no formulas. With IsFirstColumn, every wizard row gets a Summary
// heading before any gets a Single one; otherwise each wizard row gets Single then Summary.
// Example: 3 wizard rows, both on, IsFirstColumn off, LeftToRight from column 2: headings in
// columns 2 to 7, end value 8.
if (ItemDataTypeFillInfo.IsFillSummary)
{
foreach (DynamicObject _dyItemFill in this.wizardFillItems)
{ //顺序按数据类型->个别数->汇总数
SummarySampleFillDataCols(startFillRow, startCol, style, "FillSummary", _dyItemFill);
// The direction decides whether each wizard item advances by a column or by a row. The vertical
// caller passes LeftToRight and the horizontal caller passes TopToBottom.
if (fillDirection == GARTEDOREnums.KDBatchFillDirection.LeftToRight) {
startCol++;
} else {
startFillRow++;
}
}
}
if (ItemDataTypeFillInfo.IsFillSingle)
{
foreach (DynamicObject _dyItemFill in this.wizardFillItems)
{ //顺序按数据类型->个别数->汇总数
SummarySampleFillDataCols(startFillRow, startCol, style, "FillSingle", _dyItemFill);
if (fillDirection == GARTEDOREnums.KDBatchFillDirection.LeftToRight) {
startCol++;
} else {
startFillRow++;
}
}
}
} else {
// Without IsFirstColumn, each wizard row's headings sit next to each other.
foreach (DynamicObject _dyItemFill in this.wizardFillItems)
{
if (ItemDataTypeFillInfo.IsFillSingle)
{ //顺序按数据类型->个别数->汇总数
SummarySampleFillDataCols(startFillRow, startCol, style, "FillSingle", _dyItemFill);
if (fillDirection == GARTEDOREnums.KDBatchFillDirection.LeftToRight) {
startCol++;
} else {
startFillRow++;
}
}
if (ItemDataTypeFillInfo.IsFillSummary)
{ //顺序按数据类型->个别数->汇总数
SummarySampleFillDataCols(startFillRow, startCol, style, "FillSummary", _dyItemFill);
if (fillDirection == GARTEDOREnums.KDBatchFillDirection.LeftToRight) {
startCol++;
} else {
startFillRow++;
}
}
}
}
// The end value is a column for LeftToRight and a row for TopToBottom.
if (fillDirection == GARTEDOREnums.KDBatchFillDirection.LeftToRight) {
endCellRowOrCol = startCol;
} else {
endCellRowOrCol = startFillRow;
}
}
/// <summary>
/// 汇总式样 修改状态,按数据类型排列
/// </summary>
/// <param name="startFillRow"></param>
/// <param name="endFillRow"></param>
/// <param name="startCol"></param>
/// <param name="endCellCol"></param>
private void SummarySampleOrgFirstDynamic(int startFillRow, int endFillRow, int startCol, out int endCellCol, StyleInfo style) {
//填充合计类型列
if (ItemDataTypeFillInfo.IsFirstColumn)
{
// Uses the same heading order as SummarySampleDataTypeFirstDyn, but always advances across columns
// along startFillRow.
if (ItemDataTypeFillInfo.IsFillSummary)
{
foreach (DynamicObject _dyItemFill in this.wizardFillItems)
{ //顺序按数据类型->个别数->汇总数
SummarySampleFillDataCols(startFillRow, startCol, style, "FillSummary", _dyItemFill);
startCol++;
}
}
if (ItemDataTypeFillInfo.IsFillSingle)
{
foreach (DynamicObject _dyItemFill in this.wizardFillItems)
{ //顺序按数据类型->个别数->汇总数(修改状态,按数据类型排列)
SummarySampleFillDataCols(startFillRow, startCol, style, "FillSingle", _dyItemFill);
startCol++;
}
}
} else {
foreach (DynamicObject _dyItemFill in this.wizardFillItems)
{
if (ItemDataTypeFillInfo.IsFillSingle) {
//顺序按数据类型->个别数->汇总数(修改状态,按数据类型排列)
SummarySampleFillDataCols(startFillRow, startCol, style, "FillSingle", _dyItemFill);
startCol++;
}
if (ItemDataTypeFillInfo.IsFillSummary) {
//顺序按数据类型->个别数->汇总数(修改状态,按数据类型排列)
SummarySampleFillDataCols(startFillRow, startCol, style, "FillSummary", _dyItemFill);
startCol++;
}
}
}
endCellCol = startCol;
}
private void SummarySampleFillDataCols(int startFillRow, int startCol, StyleInfo style, string strFillDataColType, DynamicObject itemFill)
{
// Each wizard row must carry ItemID and ItemDataTypeID objects. Their Name values, and for Single
// columns their Number values, are read with ToString, so a missing value throws.
DynamicObject _dyItem = itemFill["ItemID"] as DynamicObject;
DynamicObject _dyItemDataType = itemFill["ItemDataTypeID"] as DynamicObject;
// The heading reads label_itemName(dataTypeName). Its width is 100 plus 10 per character, wider
// per character than the fixed-style headings.
string colName = string.Format("{0}_{1}({2})", GetFillTypeName(strFillDataColType), _dyItem["Name"].ToString(), _dyItemDataType["Name"].ToString());
CurrWorkBook.ActiveSheet.SetValue(startFillRow, startCol, colName);//tag:"Crt_Excel_ItemShowName"
CurrWorkBook.ActiveSheet.SetStyleInfo(startFillRow, startCol, style);
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).ColumnWidth = 100 + colName.Length*10;
// Single headings are recorded with the item's number and name as well as the data type's.
if (strFillDataColType == "FillSingle")
{
summarySampleFillInfo.HasFillSingle = true;
summarySampleFillInfo.SummarySampleSingleDataTypes.Add(new SummarySampleSingleDataType { Row = startFillRow, Column = startCol, ItemDataTypeNumber = _dyItemDataType["Number"].ToString(), ItemDataTypeName = _dyItemDataType["Name"].ToString(), ItemTypeNumber = _dyItem["Number"].ToString(), ItemTypeName = _dyItem["Name"].ToString() });
}
}
/// <summary>
/// 汇总式样 按数据类型排列
/// </summary>
/// <param name="startFillRow">开始行</param>
/// <param name="endFillRow"></param>
/// <param name="startCol"></param>
/// <param name="endCellCol"></param>
private void FillSummarySampleDataTypeFirstFix(int startFillRow, int endFillRow, int startCol, out int endCellCol, StyleInfo style, List<RptItemParams> lstRptItemParams) {
// Each column gets its heading and its SFItem formulas together, advancing one column at a time.
// With IsFirstColumn, one Summary column per data type comes first, then each data type gets debit
// and credit Adjust followed by Single. Otherwise each data type gets Single, Summary, then debit
// and credit Adjust.
string strItemFormulaParam = string.Empty;
int currItemIndex = 0;string strItemFormulaName = "SFItem";
//填充合计类型列
if (ItemDataTypeFillInfo.IsFirstColumn) {
for (int _col = 0; _col < ItemDataTypeFillInfo.ListItemDataTypeParams.Count; _col++) {
ItemDataTypeParams _ItemDataTypeParams = ItemDataTypeFillInfo.ListItemDataTypeParams[_col];
if (!blnIsDateRpt){
strItemFormulaParam = string.Format("{0},{1},{2}", _ItemDataTypeParams.ItemYear, _ItemDataTypeParams.ItemPeriod, _ItemDataTypeParams.ItemDataTypeNumber);
} else {
strItemFormulaParam = string.Format("{0},{1},{2},{3}", _ItemDataTypeParams.ItemYear, _ItemDataTypeParams.ItemPeriod, _ItemDataTypeParams.ItemDate, _ItemDataTypeParams.ItemDataTypeNumber);
}
if (ItemDataTypeFillInfo.IsFillSummary){ //顺序按数据类型->个别数->汇总数
FillSummarySampleDataTypeCols(startFillRow, startCol, style, "FillSummary", _ItemDataTypeParams);
FillSummarySampleItemFix(startFillRow, endFillRow, startCol, currItemIndex, strItemFormulaParam, strItemFormulaName, "Summary", lstRptItemParams);
startCol++;
}
}
// This loop runs over every data type, placing each type's Adjust and Single columns together
// after the Summary pass.
for (int _col = 0; _col < ItemDataTypeFillInfo.ListItemDataTypeParams.Count; _col++) {
ItemDataTypeParams _ItemDataTypeParams = ItemDataTypeFillInfo.ListItemDataTypeParams[_col];
if (!blnIsDateRpt){
strItemFormulaParam = string.Format("{0},{1},{2}", _ItemDataTypeParams.ItemYear, _ItemDataTypeParams.ItemPeriod, _ItemDataTypeParams.ItemDataTypeNumber);
} else {
strItemFormulaParam = string.Format("{0},{1},{2},{3}", _ItemDataTypeParams.ItemYear, _ItemDataTypeParams.ItemPeriod, _ItemDataTypeParams.ItemDate, _ItemDataTypeParams.ItemDataTypeNumber);
}
if (ItemDataTypeFillInfo.IsFillAdjust) {
//顺序按数据类型->个别数->汇总数
FillSummarySampleDataTypeCols(startFillRow, startCol, style, "FillDebitAdjust", _ItemDataTypeParams);
FillSummarySampleItemFix(startFillRow, endFillRow, startCol, currItemIndex, strItemFormulaParam, strItemFormulaName, "DebitAdjust", lstRptItemParams);
startCol++;
//顺序按数据类型->个别数->汇总数
FillSummarySampleDataTypeCols(startFillRow, startCol, style, "FillCreditAdjust", _ItemDataTypeParams);
FillSummarySampleItemFix(startFillRow, endFillRow, startCol, currItemIndex, strItemFormulaParam, strItemFormulaName, "CreditAdjust", lstRptItemParams);
startCol++;
}
if (ItemDataTypeFillInfo.IsFillSingle) {
//顺序按数据类型->个别数->汇总数
FillSummarySampleDataTypeCols(startFillRow, startCol, style, "FillSingle", _ItemDataTypeParams);
FillSummarySampleItemFix(startFillRow, endFillRow, startCol, currItemIndex, strItemFormulaParam, strItemFormulaName, "Single", lstRptItemParams);
startCol++;
}
}
} else {
// Here each data type's Single, Summary and Adjust columns sit together.
for (int _col = 0; _col < ItemDataTypeFillInfo.ListItemDataTypeParams.Count; _col++) {
ItemDataTypeParams _ItemDataTypeParams = ItemDataTypeFillInfo.ListItemDataTypeParams[_col];
if (!blnIsDateRpt){
strItemFormulaParam = string.Format("{0},{1},{2}", _ItemDataTypeParams.ItemYear, _ItemDataTypeParams.ItemPeriod, _ItemDataTypeParams.ItemDataTypeNumber);
} else {
strItemFormulaParam = string.Format("{0},{1},{2},{3}", _ItemDataTypeParams.ItemYear, _ItemDataTypeParams.ItemPeriod, _ItemDataTypeParams.ItemDate, _ItemDataTypeParams.ItemDataTypeNumber);
}
if (ItemDataTypeFillInfo.IsFillSingle)
{ //顺序按数据类型->个别数->汇总数
FillSummarySampleDataTypeCols(startFillRow, startCol, style, "FillSingle", _ItemDataTypeParams);
FillSummarySampleItemFix(startFillRow, endFillRow, startCol, currItemIndex, strItemFormulaParam, strItemFormulaName, "Single", lstRptItemParams);
startCol++;
}
if (ItemDataTypeFillInfo.IsFillSummary)
{ //顺序按数据类型->个别数->汇总数
FillSummarySampleDataTypeCols(startFillRow, startCol, style, "FillSummary", _ItemDataTypeParams);
FillSummarySampleItemFix(startFillRow, endFillRow, startCol, currItemIndex, strItemFormulaParam, strItemFormulaName, "Summary", lstRptItemParams);
startCol++;
}
if (ItemDataTypeFillInfo.IsFillAdjust) {
//顺序按数据类型->个别数->汇总数
FillSummarySampleDataTypeCols(startFillRow, startCol, style, "FillDebitAdjust", _ItemDataTypeParams);
FillSummarySampleItemFix(startFillRow, endFillRow, startCol, currItemIndex, strItemFormulaParam, strItemFormulaName, "DebitAdjust", lstRptItemParams);
startCol++;
//顺序按数据类型->个别数->汇总数
FillSummarySampleDataTypeCols(startFillRow, startCol, style, "FillCreditAdjust", _ItemDataTypeParams);
FillSummarySampleItemFix(startFillRow, endFillRow, startCol, currItemIndex, strItemFormulaParam, strItemFormulaName, "CreditAdjust", lstRptItemParams);
startCol++;
}
}
}
endCellCol = startCol;
}
private void FillSummarySampleDataTypeCols(int startFillRow, int startCol, StyleInfo style, string strFillDataColType, ItemDataTypeParams itemDataTypeParams) {
// Writes one fixed-style heading, label(dataTypeName), at 100 plus 8 per character, and records
// Single headings in the summary fill info.
string colName = string.Format("{0}({1})", GetFillTypeName(strFillDataColType), itemDataTypeParams.ItemDataTypeName);
CurrWorkBook.ActiveSheet.SetValue(startFillRow, startCol, colName);//tag:"Crt_Excel_ItemShowName"
CurrWorkBook.ActiveSheet.SetStyleInfo(startFillRow, startCol, style);
CurrWorkBook.ActiveSheet.GetRange(startFillRow, startCol).ColumnWidth = 100 + colName.Length*8;
if (strFillDataColType == "FillSingle")
{
summarySampleFillInfo.HasFillSingle = true;
summarySampleFillInfo.SummarySampleSingleDataTypes.Add(new SummarySampleSingleDataType { Row = startFillRow, Column = startCol, ItemDataTypeNumber = itemDataTypeParams.ItemDataTypeNumber, ItemDataTypeName = itemDataTypeParams.ItemDataTypeName});
}
}
private static string GetFillTypeName(string strFillType){
// Keys carry the Fill prefix. An unknown key gives an empty label, so the heading shows only the
// bracketed name.
switch (strFillType){
case "FillSingle": return ResManager.LoadKDString("个别数", "002417030020183", SubSystemType.WIZARD);
case "FillSummary": return ResManager.LoadKDString("汇总数", "002417030020184", SubSystemType.WIZARD);
case "FillDebitAdjust": return ResManager.LoadKDString("借方调整数", "002417030020185", SubSystemType.WIZARD);
case "FillCreditAdjust": return ResManager.LoadKDString("贷方调整数", "002417030020186", SubSystemType.WIZARD);
case "FillDebitElimination": return ResManager.LoadKDString("借方抵消数", "002417030020187", SubSystemType.WIZARD);
case "FillCreditElimination": return ResManager.LoadKDString("贷方抵消数", "002417030020188", SubSystemType.WIZARD);
case "FillConsolidate": return ResManager.LoadKDString("合并数", "002417030020189", SubSystemType.WIZARD);
default: return "";
}
}
/// <summary>
/// 填充添加列(比如填非维度公式,借贷方差额)
/// </summary>
/// <param name="startFillRow">填充开始行</param>
/// <param name="endFillRow">填充结束行</param>
/// <param name="startAddDataCol">填充开始列</param>
private void FillWorkingPaperAddDataCol(int startFillRow, int endFillRow, int startAddDataCol)
{
// Each added data type takes one column from startAddDataCol on, with its name in the heading row.
// Calculable item rows get an Item formula with zero year and period (plus a zero date on daily
// reports), e.g. Item(<item>,0,0,<type>), followed by a cell formula built from the type's
// RefFormula.
int currItemIndex = 0;
//循环所有的添加维度数据列填充公式
foreach (AddItemDataTypeInfo _AddItemDataTypeInfo in this.AddItemDataColumnInfo.ListAddItemDataTypeInfo)
{
this.CurrWorkBook.ActiveSheet.SetValue(startFillRow, startAddDataCol, _AddItemDataTypeInfo.ItemDataTypeName);
for (int _cellRow = startFillRow + 1; _cellRow < endFillRow; _cellRow++)
{
currItemIndex = _cellRow - (startFillRow + 1);
// Rows map into the full RptItemFillInfo list, as in the other working-paper writers.
if (RptItemFillInfo.ListRptItemParams[currItemIndex].IsCalculate)
{
if (!blnIsDateRpt)
{
String addDataTypeF = string.Format("Item({0},0,0,{1})", this.RptItemFillInfo.ListRptItemParams[currItemIndex].RptItemNumber, _AddItemDataTypeInfo.ItemDataTypeNumber);
this.CurrWorkBook.ActiveSheet.SetItemFormula(_cellRow, startAddDataCol, addDataTypeF);
// The cell formula comes from BuildItemDataCellFormula; an empty RefFormula yields an empty
// formula.
FillAutoGetDataFormula(_cellRow, startAddDataCol, this.RptItemFillInfo.ListRptItemParams[currItemIndex].RptItemNumber, _AddItemDataTypeInfo.RefFormula);
}
else
{
String addDataTypeF = string.Format("Item({0},0,0,0,{1})", this.RptItemFillInfo.ListRptItemParams[currItemIndex].RptItemNumber, _AddItemDataTypeInfo.ItemDataTypeNumber);
this.CurrWorkBook.ActiveSheet.SetItemFormula(_cellRow, startAddDataCol, addDataTypeF);
FillAutoGetDataFormula(_cellRow, startAddDataCol, this.RptItemFillInfo.ListRptItemParams[currItemIndex].RptItemNumber, _AddItemDataTypeInfo.RefFormula);
}
}
}
startAddDataCol++;
}
}
private void FillSummaryAddDataCol(int startFillRow, int endFillRow, int startAddDataCol) {
// Produces the same Item formulas and cell formulas as FillWorkingPaperAddDataCol.
int currItemIndex = 0;
//循环所有的添加维度数据列填充公式
foreach (AddItemDataTypeInfo _AddItemDataTypeInfo in this.AddItemDataColumnInfo.ListAddItemDataTypeInfo) {
this.CurrWorkBook.ActiveSheet.SetValue(startFillRow, startAddDataCol, _AddItemDataTypeInfo.ItemDataTypeName);
for (int _cellRow = startFillRow + 1; _cellRow < endFillRow; _cellRow++) {
currItemIndex = _cellRow - (startFillRow + 1);
if (RptItemFillInfo.ListRptItemParams[currItemIndex].IsCalculate) {
string addDataTypeF = string.Empty;
if (!blnIsDateRpt){
addDataTypeF = string.Format("Item({0},0,0,{1})", this.RptItemFillInfo.ListRptItemParams[currItemIndex].RptItemNumber, _AddItemDataTypeInfo.ItemDataTypeNumber);
} else {
addDataTypeF = string.Format("Item({0},0,0,0,{1})", this.RptItemFillInfo.ListRptItemParams[currItemIndex].RptItemNumber, _AddItemDataTypeInfo.ItemDataTypeNumber);
}
CurrWorkBook.ActiveSheet.SetItemFormula(_cellRow, startAddDataCol, addDataTypeF);
FillAutoGetDataFormula(_cellRow, startAddDataCol, RptItemFillInfo.ListRptItemParams[currItemIndex].RptItemNumber, _AddItemDataTypeInfo.RefFormula);
}
}
startAddDataCol++;
}
}
//底稿式样
private void FillWorkingPaperSampleItem(int startFillRow, int endFillRow, int startCol, int currItemIndex, string strItemFormulaParam, string strItemFormulaName, string strFillType)
{
//填充该列报表项目函数(集团为GZDGItem)
for (int _cellRow = startFillRow + 1; _cellRow < endFillRow; _cellRow++){
// The currItemIndex argument is recomputed for each row, so row startFillRow + 1 takes item 0 of
// the full list. Example: GZDGItem(<item>,<year>,<period>,<type>,Consolidate).
currItemIndex = _cellRow - (startFillRow + 1);
if (RptItemFillInfo.ListRptItemParams[currItemIndex].IsCalculate) {
string FormulaRptItem = strItemFormulaName + "(" + RptItemFillInfo.ListRptItemParams[currItemIndex].RptItemNumber + "," + strItemFormulaParam + "," + strFillType + ")";
CurrWorkBook.ActiveSheet.SetItemFormula(_cellRow, startCol, FormulaRptItem);
}
}
}
//汇总式样
private void FillSummarySampleItemFix(int startFillRow, int endFillRow, int startCol, int currItemIndex, string strItemFormulaParam, string strItemFormulaName, string strFillType, List<RptItemParams> lstRptItemParams)
{
//填充该列报表项目函数(汇总式样为SFItem)
for (int _cellRow = startFillRow + 1; _cellRow < endFillRow; _cellRow++){
// Like FillWorkingPaperSampleItem, but it reads the area's item list, so row startFillRow + 1
// takes the area's first item.
currItemIndex = _cellRow - (startFillRow + 1);
if (lstRptItemParams[currItemIndex].IsCalculate) {
string FormulaRptItem = strItemFormulaName + "(" + lstRptItemParams[currItemIndex].RptItemNumber + "," + strItemFormulaParam + "," + strFillType + ")";
CurrWorkBook.ActiveSheet.SetItemFormula(_cellRow, startCol, FormulaRptItem);
}
}
}
/// <summary>
/// 填充项目公式(纵)
/// </summary>
/// <param name="startRow">公式填充开始行</param>
/// <param name="endRow">公式填充结束行</param>
/// <param name="startCellColumn">公式填充开始列</param>
/// <param name="endCellColumn">公式填充结束列</param>
private void FillItemFormulaWithVertical(int startRow, int endRow, int startCellColumn, int endCellColumn, List<RptItemParams> lstRptItemParams)
{
// Rows are items and columns are data types, and the column offset indexes ItemDataTypeFillInfo
// directly. The sum formulas collected so far are then passed with Item.
for (int _row = startRow; _row != endRow; _row++)
{
//获取报表项目列行位置(减法求报表项目索引)
int indexItemLevel = _row - startRow;
for (int _col = startCellColumn; _col < endCellColumn; _col++)
{
RptItemParams _RptItemParams = lstRptItemParams[indexItemLevel];
if (_RptItemParams.IsCalculate) {
//获取项目数据类型列位置(减法求项目数据类型索引)
int indexDataType = _col - startCellColumn;
ItemDataTypeParams _ItemDataTypeParams = ItemDataTypeFillInfo.ListItemDataTypeParams[indexDataType];
FillItemAndAcctFormula(_row, _col, _RptItemParams, _ItemDataTypeParams);
}
}
}
//如果合计填充行或列有公式，要自动生成公式
if (this.dctSumFormula != null && this.dctSumFormula.Count > 0)
this.CurrWorkBook.ActiveSheet.FillSumFormula(this.dctSumFormula, "Item");
}
/// <summary>
/// 填充底稿式样公式
/// </summary>
/// <param name="startRow">公式填充开始行</param>
/// <param name="endRow">公式填充结束行</param>
/// <param name="startCellColumn">公式填充开始列</param>
/// <param name="endCellColumn">公式填充结束列</param>
private void FillFormulaVerticalByWorkingPaper(int startRow, int endRow, int startCellColumn, int endCellColumn, List<RptItemParams> lstRptItemParams)
{
// Visits each cell of the working-paper block, for calculable items only, just to collect sum
// formulas; the item formulas were written earlier by the heading writers.
for (int _row = startRow; _row != endRow; _row++)
{
//获取报表项目列行位置(减法求报表项目索引)
int indexItemLevel = _row - startRow;
for (int _col = startCellColumn; _col < endCellColumn; _col++)
{
RptItemParams _RptItemParams = lstRptItemParams[indexItemLevel];
if (_RptItemParams.IsCalculate) {
FillItemAndFormulaByWorkingPaper(_row, _col, _RptItemParams);
}
}
}
//如果合计填充行或列有公式，要自动生成公式
if (this.dctSumFormula != null && this.dctSumFormula.Count > 0)
this.CurrWorkBook.ActiveSheet.FillSumFormula(this.dctSumFormula, "GZDGItem");
}
private void FillFormulaVerticalBySummary(int startRow, int endRow, int startCellColumn, int endCellColumn, List<RptItemParams> lstRptItemParams, GARTEDOREnums.enuRptStyleType styleType) {
// Does the same collection over the summary block, with the formula name chosen by style.
for (int _row = startRow; _row != endRow; _row++) {
int indexItemLevel = _row - startRow;
for (int _col = startCellColumn; _col < endCellColumn; _col++) {
RptItemParams _RptItemParams = lstRptItemParams[indexItemLevel];
if (_RptItemParams.IsCalculate) {
FillItemAndFormulaBySummary(_row, _col, _RptItemParams);
}
}
}
//如果合计填充行或列有公式，要自动生成公式
if (this.dctSumFormula != null && this.dctSumFormula.Count > 0)
this.CurrWorkBook.ActiveSheet.FillSumFormula(this.dctSumFormula, styleType == GARTEDOREnums.enuRptStyleType.Dynamic ? "SDItem" : "SFItem");
}
/// <summary>
/// 填充该单元格的项目公式和对应的取数公式
/// </summary>
/// <param name="row">填充行</param>
/// <param name="col">填充列</param>
/// <param name="rptItemParams">报表项目填充参数</param>
/// <param name="itemDataTypeParams">项目数据类型填充参数</param>
private void FillItemAndAcctFormula(int row, int col, RptItemParams rptItemParams, ItemDataTypeParams itemDataTypeParams)
{
// Example arguments: <year>,<period>,<type>, or <year>,<period>,<date>,<type> on daily reports.
// The item formula is set before the fetch formula for the same cell.
string strItemFormulaParam = string.Format("{0},{1},{2}", itemDataTypeParams.ItemYear, itemDataTypeParams.ItemPeriod, itemDataTypeParams.ItemDataTypeNumber);
if (blnIsDateRpt) {
strItemFormulaParam = string.Format("{0},{1},{2},{3}", itemDataTypeParams.ItemYear, itemDataTypeParams.ItemPeriod, itemDataTypeParams.ItemDate, itemDataTypeParams.ItemDataTypeNumber);
}
//填充项目公式
FillItemFormula(row, col, rptItemParams, strItemFormulaParam);
//填充取数公式
FillAcctFormula(row, col, itemDataTypeParams, rptItemParams, strItemFormulaParam);
}
private void FillItemAndFormulaByWorkingPaper(int row, int col, RptItemParams rptItemParams)
{
// Reads the cell's item formula back and splits it on commas. A non-daily
// GZDGItem(<item>,<year>,<period>,<type>,Single) gives five parts; parts 1 to 4, with the closing
// bracket trimmed, become <year>,<period>,<type>,Single. Any other part count leaves the cell out.
string strFormula = CurrWorkBook.ActiveSheet.GetItemFormula(row, col);
string[] arrayFormula = strFormula.Split(',');
if(arrayFormula.Length != 5 && arrayFormula.Length != 6)
return;
string strFillFormulaParams = string.Empty;
if (!blnIsDateRpt){
// The closing bracket is trimmed from the last used part only.
strFillFormulaParams = string.Format("{0},{1},{2},{3}", arrayFormula[1], arrayFormula[2], arrayFormula[3], arrayFormula[4].TrimEnd(new[]{')'}));
} else {
strFillFormulaParams = string.Format("{0},{1},{2},{3},{4}", arrayFormula[1], arrayFormula[2], arrayFormula[3], arrayFormula[4], arrayFormula[5].TrimEnd(new[]{')'}));
}
// Only items with data source "3" are collected, and not when the selected formula is "Item
// Formula". The row|col|params key makes each cell one entry, and Dictionary.Add throws if the
// same cell is collected twice.
if (rptItemParams.ItemDataSource == "3" && strSelectFormula != "Item Formula"){ //公式取数
//自动生成的合计公式
this.dctSumFormula.Add(string.Format("{0}|{1}|{2}", row, col, strFillFormulaParams), rptItemParams.ItemCellFormula);
}
}
private void FillItemAndFormulaBySummary(int row, int col, RptItemParams rptItemParams)
{
// Runs the same collection for summary sheets, reading back SFItem formulas.
string strFormula = CurrWorkBook.ActiveSheet.GetItemFormula(row, col);
string[] arrayFormula = strFormula.Split(',');
if(arrayFormula.Length != 5 && arrayFormula.Length != 6)
return;
string strFillFormulaParams = string.Empty;
if (!blnIsDateRpt){
strFillFormulaParams = string.Format("{0},{1},{2},{3}", arrayFormula[1], arrayFormula[2], arrayFormula[3], arrayFormula[4].TrimEnd(new[]{')'}));
} else {
strFillFormulaParams = string.Format("{0},{1},{2},{3},{4}", arrayFormula[1], arrayFormula[2], arrayFormula[3], arrayFormula[4], arrayFormula[5].TrimEnd(new[]{')'}));
}
if (rptItemParams.ItemDataSource == "3" && strSelectFormula != "Item Formula") { //公式取数
//自动生成的合计公式
this.dctSumFormula.Add(string.Format("{0}|{1}|{2}", row, col, strFillFormulaParams), rptItemParams.ItemCellFormula);
}
}
/// <summary>
/// 填充项目公式
/// </summary>
/// <param name="row">填充行</param>
/// <param name="col">填充列</param>
/// <param name="rptItemParams">报表项目填充参数</param>
/// <param name="strItemFormulaParam">项目公式参数</param>
private void FillItemFormula(int row, int col, RptItemParams rptItemParams, string strItemFormulaParam)
{
// Writes AItem on KDRptByAMB reports and Item otherwise, only when item formulas are enabled.
// Example: Item(<item>,<year>,<period>,<type>).
if (blnFillItemFormula)
{
string strItemFormulaName = CurrWorkBook.FRptType == GARTEDOREnums.enuReportType.KDRptByAMB ? "AItem(" : "Item(";
string strItemFormula = strItemFormulaName + rptItemParams.RptItemNumber + "," + strItemFormulaParam + ")";
CurrWorkBook.ActiveSheet.SetItemFormula(row, col, strItemFormula);
}
}
/// <summary>
/// 填充取数公式(若未引用的,则先判断是否为自动取数然后再根据单元格选中公式类型取数公式)
/// </summary>
/// <param name="row">填充行</param>
/// <param name="col">填充列</param>
/// <param name="rptItemParams">报表项目填充参数</param>
/// <param name="itemDataTypeParams">项目数据类型填充参数</param>
/// <param name="strItemFormulaParam">项目公式参数</param>
private void FillAcctFormula(int row, int col, ItemDataTypeParams itemDataTypeParams, RptItemParams rptItemParams, string strItemFormulaParam)
{
// Data types with AutoGetData take a formula built from their RefFormula. Otherwise custom
// formulas are tried when enabled or on KDRptByAMB reports, and the selected fetch formula covers
// the remaining cases. When TryFillCustomFormula finds no match, it writes nothing to the cell.
if (itemDataTypeParams.AutoGetData)
{
FillAutoGetDataFormula(row, col, itemDataTypeParams, rptItemParams);
}
else
{
if (blnFillCustomFormula || CurrWorkBook.FRptType == GARTEDOREnums.enuReportType.KDRptByAMB) {
TryFillCustomFormula(row, col, itemDataTypeParams, rptItemParams);
} else {
FillFetchFormua(row, col, itemDataTypeParams, rptItemParams, strItemFormulaParam);
}
}
}
/// <summary>
/// 填充自动取数公式(现金流量单独处理)
/// </summary>
/// <param name="row">填充行</param>
/// <param name="col">填充列</param>
/// <param name="itemDataTypeParams">项目数据类型填充参数</param>
/// <param name="rptItemParams">报表项目填充参数</param>
private void FillAutoGetDataFormula(int row, int col, ItemDataTypeParams itemDataTypeParams, RptItemParams rptItemParams)
{
FillAutoGetDataFormula(row, col, rptItemParams.RptItemNumber, itemDataTypeParams.RefFormula);
}
/// <summary>
/// 填充自动取数公式(现金流量单独处理)
/// </summary>
/// <param name="row">填充行</param>
/// <param name="col">填充列</param>
/// <param name="strItemNumber">报表项目编码</param>
/// <param name="strRefFormula">项目数据类型引用公式</param>
private void FillAutoGetDataFormula(int row, int col, string strItemNumber, string strRefFormula)
{
// SetFormula receives an empty string when the reference formula is blank.
CurrWorkBook.ActiveSheet.SetFormula(row, col, BuildItemDataCellFormula(strItemNumber, strRefFormula));
}
/// <summary>
/// 填充取数公式
/// </summary>
/// <param name="row">填充行</param>
/// <param name="col">填充列</param>
/// <param name="itemDataTypeParams">项目数据类型填充参数</param>
/// <param name="rptItemParams">报表项目填充参数</param>
/// <param name="strItemFormulaParam">项目公式参数</param>
private void FillFetchFormua(int row, int col, ItemDataTypeParams itemDataTypeParams, RptItemParams rptItemParams, string strItemFormulaParam)
{
// On KDRptByHBSb reports, only data-source-3 cells are collected into the sum formulas. Every
// other cell on them gets no fetch formula, since the next branch excludes this report type.
if (CurrWorkBook.FRptType == GARTEDOREnums.enuReportType.KDRptByHBSb) {
string strItemDataSource = rptItemParams.ItemDataSource;
string strCellFormula = rptItemParams.ItemCellFormula;
if (strItemDataSource == "3" && strSelectFormula != "Item Formula") { //公式取数
//自动生成的合计公式
this.dctSumFormula.Add(string.Format("{0}|{1}|{2}", row, col, strItemFormulaParam), strCellFormula);
return;
}
}
// Cell formulas are written only when enabled and the report is not a working paper, KDRptByHBSa
// or KDRptByHBSb. CellFormulaFillInfo must be set on this path.
if (blnFillCellFormula
&& CurrWorkBook.FRptType != GARTEDOREnums.enuReportType.KDRptByHBSa
&& CurrWorkBook.FRptType != GARTEDOREnums.enuReportType.KDRptWorkingPaper
&& CurrWorkBook.FRptType != GARTEDOREnums.enuReportType.KDRptByHBSb) {
// The parameters are the first entry whose ItemDataTypeNumber matches the data type. The result is
// null when the list is empty or nothing matches, and then no cell formula is written.
CellFormulaParams _CellFormulaParams = CellFormulaFillInfo.ListCellFormulaParams.Count > 0 ? CellFormulaFillInfo.ListCellFormulaParams.FirstOrDefault(c => itemDataTypeParams.ItemDataTypeNumber == c.ItemDataTypeNumber) : null;
string strItemDataSource = rptItemParams.ItemDataSource;
string strCellFormula = rptItemParams.ItemCellFormula;
if (strItemDataSource == "3" && strSelectFormula != "Item Formula") { //公式取数
//自动生成的合计公式
this.dctSumFormula.Add(string.Format("{0}|{1}|{2}", row, col, strItemFormulaParam), strCellFormula);
return;
}
// The "Item Formula" choice is swapped for the report type's default fetch formula name for this
// cell only; the reset at the end restores the selection before the next cell.
if (strSelectFormula.Equals("Item Formula")) {//项目公式
strSelectFormula = GetItemFetchFormula(CurrWorkBook.FRptType);
}
// The item's data source, the chosen formula name and the item's own cell formula go to
// IsNeddFillCellFormula, which must approve before anything is written.
if (_CellFormulaParams != null && CurrWorkBook.ActiveSheet.IsNeddFillCellFormula(strItemDataSource, strSelectFormula, strCellFormula)) {//D数据源&&所选当前元格的公式不为空,则与选择取数公式保持一致
// The eleven arguments, in order, are AcctBookNumber, FormulaDataType, CurrencyNumber,
// FormulaYear, FormulaStartPeriod, FormulaEndPeriod, an empty value, OrgNumber, the cycle name for
// RptCycle, CurrUnitNumber and AdjustOption.
string strPara = string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10}",
CellFormulaFillInfo.AcctBookNumber,
_CellFormulaParams.FormulaDataType,
CellFormulaFillInfo.CurrencyNumber,
_CellFormulaParams.FormulaYear,
_CellFormulaParams.FormulaStartPeriod,
_CellFormulaParams.FormulaEndPeriod,
"",
CellFormulaFillInfo.OrgNumber,
CommonHelper.GetCycleName(Convert.ToInt32(CellFormulaFillInfo.RptCycle)),
CellFormulaFillInfo.CurrUnitNumber,
CellFormulaFillInfo.AdjustOption);
CurrWorkBook.ActiveSheet.FillCellFormula(row, col, strSelectFormula, strCellFormula, strPara);//tag:"Crt_Excel_FetchFormula"
}
// Restores the selection for the next cell.
strSelectFormula = CellFormulaFillInfo != null ? CellFormulaFillInfo.FormulaName : "";
}
}
/// <summary>
/// 获取取数公式根据报告类型
/// </summary>
/// <param name="reportType">报告类型</param>
/// <returns></returns>
private string GetItemFetchFormula(GARTEDOREnums.enuReportType reportType)
{
// Report types not listed, and those grouped before the default case, get an empty name.
string fetchFormula = "";
switch (reportType) {
case GARTEDOREnums.enuReportType.KDRptByGZD:
case GARTEDOREnums.enuReportType.KDRptByDG:
fetchFormula = "AcctItem";
break;
case GARTEDOREnums.enuReportType.KDRptByAMB:
fetchFormula = "AMBItem";
break;
case GARTEDOREnums.enuReportType.KDRptByRPTGZD:
fetchFormula = "CR_AcctItem";
break;
case GARTEDOREnums.enuReportType.KDRptByHBSa:
fetchFormula = "AcctItemHzs";
break;
case GARTEDOREnums.enuReportType.KDRptByHBSb:
case GARTEDOREnums.enuReportType.KDRptWorkingPaper:
fetchFormula = "AcctItemHbs";
break;
case GARTEDOREnums.enuReportType.KDRptByVoucherWord:
case GARTEDOREnums.enuReportType.KDRptByStatisticsTable:
case GARTEDOREnums.enuReportType.KDRptByCheckupTable:
case GARTEDOREnums.enuReportType.KDRptByNudeBalance:
case GARTEDOREnums.enuReportType.KDRptBySpecial:
default:
break;
}
return fetchFormula;
}
/// <summary>
/// 填充自动取数公式
/// </summary>
/// <param name="strItemNumber">报表项目编码</param>
/// <param name="strRefFormula">引用公式</param>
/// <returns></returns>
private string BuildItemDataCellFormula(string strItemNumber, string strRefFormula)
{
// Splits the trimmed reference formula into bracketed parts joined by operators, converts each
// part, then rejoins them with the operators in turn. Example: "(A,1,2)+(B,3,4)" has one operator,
// '+', and the parts "(A,1,2)" and "(B,3,4)". On a KDRptByGZD report it becomes
// AcctItem(...)+AcctItem(...).
strRefFormula = strRefFormula.Trim();
if (strRefFormula.Length == 0)
return "";
var refFormulaExprInfo = GetRefFormulaExprDetail(strRefFormula);
var dictOperator = refFormulaExprInfo.Item1;
var exprs = refFormulaExprInfo.Item2;
string cellFormula = "";
// With no operators, the single part is converted on its own.
if (dictOperator.Count > 0) {
int itemDataTypeIndex = 0;
cellFormula = string.Format("{0}{1}", cellFormula, GetAutoGetDataCellFormula(strItemNumber, exprs[itemDataTypeIndex]));
foreach (var kv in dictOperator) {
itemDataTypeIndex++;
cellFormula = string.Format("{0}{1}{2}", cellFormula, kv.Value, GetAutoGetDataCellFormula(strItemNumber, exprs[itemDataTypeIndex]));
}
} else {
cellFormula = GetAutoGetDataCellFormula(strItemNumber, exprs[0]);
}
return cellFormula;
}
/// <summary>
/// 获取取数公式详细信息
/// </summary>
/// <param name="strFormulaExpress">公式</param>
/// <returns></returns>
private Tuple<Dictionary<int, string>, List<string>> GetRefFormulaExprDetail(string strFormulaExpress)
{
// An operator counts only when it directly follows ')'; any other +, -, * or / stays inside its
// part. The dictionary key is the operator's position. Example: in "(A,1,2)+(B,3,4)" the '+' at
// position 7 ends the part at positions 0 to 6, and the next part starts at 8.
var dictOperator = new Dictionary<int, string> { };
var exprs = new List<string> { };
int length = strFormulaExpress.Count();
int startIndex = 0;
for (int cellColumn = 1; cellColumn < length; cellColumn++) {
if (strFormulaExpress[cellColumn - 1] == ')') {
//是借方+贷方方式
if (strFormulaExpress[cellColumn] == '+'
|| strFormulaExpress[cellColumn] == '-'
|| strFormulaExpress[cellColumn] == '*'
|| strFormulaExpress[cellColumn] == '/') {
dictOperator.Add(cellColumn, strFormulaExpress[cellColumn].ToString());
exprs.Add(strFormulaExpress.Substring(startIndex, cellColumn - startIndex));
startIndex = cellColumn + 1;
}
}
}
// The text after the last operator, or the whole text when there is none, always becomes the final
// part, so there is always one more part than operators.
exprs.Add(strFormulaExpress.Substring(startIndex, strFormulaExpress.Length - startIndex));
return new Tuple<Dictionary<int, string>, List<string>>(dictOperator, exprs);
}
/// <summary>
/// 获取自动取数公式
/// </summary>
/// <param name="strItemNumber">项目编码</param>
/// <param name="strItemDataTypeExpr">项目数据类型表达式</param>
/// <returns></returns>
private string GetAutoGetDataCellFormula(string strItemNumber, string strItemDataTypeExpr)
{
string autoFormula = "";
// All brackets are removed and the text is split on commas. The first three values are used, so
// each part needs at least three or the indexing throws. Example: "(A,1,2)" gives A, 1 and 2.
var dataTypePara = strItemDataTypeExpr.Replace("(", "").Replace(")", "").Split(',');
string paras = "";
switch (CurrWorkBook.FRptType) {
case GARTEDOREnums.enuReportType.KDRptByGZD:
case GARTEDOREnums.enuReportType.KDRptByDG:
// AcctItem, AMBItem and CR_AcctItem take the third value twice, e.g. "A",1,2,2, while the
// KDRptByHBSa and working-paper forms take it once, as "A",1,2. The report's FCycleName,
// FCurrencyNumber and FCurrUnitNumber fill the quoted slots after the item number.
paras = string.Format("\"{0}\",{1},{2},{2}", dataTypePara[0], dataTypePara[1], dataTypePara[2]);
autoFormula = string.Format("AcctItem(\"\",\"\",\"\",\"{0}\",\"{1}\",\"{2}\",\"{3}\",{4})"
, strItemNumber
, CurrWorkBook.FCycleName
, CurrWorkBook.FCurrencyNumber
, CurrWorkBook.FCurrUnitNumber
, paras);
break;
case GARTEDOREnums.enuReportType.KDRptByAMB:
paras = string.Format("\"{0}\",{1},{2},{2}", dataTypePara[0], dataTypePara[1], dataTypePara[2]);
autoFormula = string.Format("AMBItem(\"\",\"\",\"\",\"\",\"False\",\"{0}\",\"{1}\",\"{2}\",\"{3}\",{4})",
strItemNumber
, CurrWorkBook.FCycleName
, CurrWorkBook.FCurrencyNumber
, CurrWorkBook.FCurrUnitNumber
, paras);
break;
case GARTEDOREnums.enuReportType.KDRptByRPTGZD:
paras = string.Format("\"{0}\",{1},{2},{2}", dataTypePara[0], dataTypePara[1], dataTypePara[2]);
autoFormula = string.Format("CR_AcctItem(\"\",\"\",\"{0}\",\"{1}\",\"{2}\",\"{3}\",{4},\"{5}\")",
strItemNumber
, CurrWorkBook.FCycleName
, CurrWorkBook.FCurrencyNumber
, CurrWorkBook.FCurrUnitNumber
, paras
, "A");
break;
case GARTEDOREnums.enuReportType.KDRptByHBSa:
paras = string.Format("\"{0}\",{1},{2}", dataTypePara[0], dataTypePara[1], dataTypePara[2]);
autoFormula = string.Format("AcctItemHzs(\"\",\"\",\"{0}\",\"{1}\",\"{2}\",\"{3}\",{4},\"{5}\",\"{6}\")",
strItemNumber,
CurrWorkBook.FCycleName,
CurrWorkBook.FCurrencyNumber,
CurrWorkBook.FCurrUnitNumber,
paras,
"A", "N");
break;
case GARTEDOREnums.enuReportType.KDRptByHBSb:
case GARTEDOREnums.enuReportType.KDRptWorkingPaper:
paras = string.Format("\"{0}\",{1},{2}", dataTypePara[0], dataTypePara[1], dataTypePara[2]);
autoFormula = string.Format("AcctItemHbs(\"\",\"\",\"{0}\",\"{1}\",\"{2}\",\"{3}\",{4},\"{5}\",\"{6}\")",
strItemNumber,
CurrWorkBook.FCycleName,
CurrWorkBook.FCurrencyNumber,
CurrWorkBook.FCurrUnitNumber,
paras,
"A", "N");
break;
// Other report types produce an empty formula.
case GARTEDOREnums.enuReportType.KDRptByVoucherWord:
case GARTEDOREnums.enuReportType.KDRptByStatisticsTable:
case GARTEDOREnums.enuReportType.KDRptByCheckupTable:
case GARTEDOREnums.enuReportType.KDRptByNudeBalance:
case GARTEDOREnums.enuReportType.KDRptBySpecial:
default:
break;
}
return autoFormula;
}
/// <summary>
/// 尝试填充自定义函数公式
/// </summary>
/// <param name="row">填充行</param>
/// <param name="col">填充列</param>
/// <param name="itemDataTypeParams">项目数据类型填充参数</param>
/// <param name="rptItemParams">报表项目填充参数</param>
private bool TryFillCustomFormula(int row, int col, ItemDataTypeParams itemDataTypeParams, RptItemParams rptItemParams)
{
// The functions for every id in CustomFormulaInfos are loaded once and cached. An empty result
// leaves the cache empty, so the load is tried again for the next cell.
if (_allCustomFuncs == null || _allCustomFuncs.Count == 0) {
List<long> funcIds = new List<long>();
foreach (var item in CustomFormulaInfos) {
funcIds.AddRange(item.CustomFuncIds);
}
_allCustomFuncs = CustomFormulaInfo.GetCustomFunction(funcIds);
}
// Custom formulas are matched by the item's RptItemID and the data type's ItemDataTypeID; the data
// type number is passed through.
return FillCustomFormula(
CustomFormulaInfos,
_allCustomFuncs,
rptItemParams.RptItemID,
itemDataTypeParams.ItemDataTypeID,
itemDataTypeParams.ItemDataTypeNumber,
CurrWorkBook,
row,
col);
}
/// <summary>
/// 填充自定义函数公式
/// </summary>
/// <param name="customFormulaInfos"></param>
/// <param name="allCustomFuncs"></param>
/// <param name="itemId"></param>
/// <param name="itemDataTypeId"></param>
/// <param name="itemDataTypeNumber"></param>
/// <param name="reportCtl"></param>
/// <param name="row"></param>
/// <param name="col"></param>
/// <returns></returns>
private bool FillCustomFormula(List<CustomFormulaInfo> customFormulaInfos, List<CustomFunction> allCustomFuncs, long itemId, long itemDataTypeId, string itemDataTypeNumber, ReportCtl reportCtl, int row, int col)
{
// Returns false and writes nothing when no formula matches the item and data type, or when the
// formula text cannot be parsed. Without a dimension group the rebuilt text equals the stored
// formula, so the stored formula is written as it is.
var formula = FindCustomFormulaInfo(customFormulaInfos, itemId, itemDataTypeId, reportCtl);
if (formula == null)
return false;
string newFormula;
if (!TryAddItemDataTypeNumber(allCustomFuncs, formula, out newFormula, itemDataTypeNumber)) {
return false;
}
reportCtl.ActiveSheet.SetFormula(row, col, newFormula);
return true;
}
/// <summary>
/// 填充自定义函数公式(插入新列使用)
/// </summary>
/// <param name="customFormulaInfos"></param>
/// <param name="allCustomFuncs"></param>
/// <param name="itemId"></param>
/// <param name="itemDataTypeId"></param>
/// <param name="itemDataTypeNumber"></param>
/// <param name="reportCtl"></param>
/// <param name="row"></param>
/// <param name="col"></param>
/// <param name="group"></param>
/// <returns>公式未找到</returns>
internal static bool FillCustomFormula(List<CustomFormulaInfo> customFormulaInfos, List<CustomFunction> allCustomFuncs, long itemId, long itemDataTypeId, string itemDataTypeNumber, ReportCtl reportCtl, int row, int col, KDDynamicDimensionDataGroup group)
{
// This internal variant calls InitCustomFuncInfo and passes the dimension group, so blank
// parameters get dimension values filled in.
var formula = FindCustomFormulaInfo(customFormulaInfos, itemId, itemDataTypeId, reportCtl);
if (formula == null)
return false;
formula.InitCustomFuncInfo(allCustomFuncs);
string newFormula;
if (!TryAddItemDataTypeNumber(allCustomFuncs, formula, out newFormula, itemDataTypeNumber, group)) {
return false;
}
reportCtl.ActiveSheet.SetFormula(row, col, newFormula);
return true;
}
/// <summary>
/// 根据哪些条件找到optimal的自定义公式
/// </summary>
/// <param name="customFormulaInfos"></param>
/// <param name="itemId"></param>
/// <param name="itemDataTypeId"></param>
/// <param name="reportCtl"></param>
/// <returns></returns>
private static CustomFormulaInfo FindCustomFormulaInfo(List<CustomFormulaInfo> customFormulaInfos, long itemId, long itemDataTypeId, ReportCtl reportCtl)
{
// Candidates must match both the item id and the data type id. KDRptByAMB and KDRptByAMBDynamic
// reports prefer the first candidate whose ProfitCenterIds contains the report's FProfitCenterId;
// other reports prefer the first whose OrgIds contains FOrgId. With no such candidate the first
// match is used. Example: of two matches where only the second lists the report's org, the second
// is chosen.
var formulas = customFormulaInfos.Where(p => p.ItemId == itemId && p.ItemDataTypeId == itemDataTypeId).ToArray();
if (formulas.Length == 0)
return null;
bool isAmbReport = reportCtl.FRptType == GARTEDOREnums.enuReportType.KDRptByAMB || reportCtl.FRptType == GARTEDOREnums.enuReportType.KDRptByAMBDynamic;
var formula = isAmbReport
? formulas.FirstOrDefault(p => p.ProfitCenterIds.Contains(reportCtl.FProfitCenterId))
: formulas.FirstOrDefault(p => p.OrgIds.Contains(reportCtl.FOrgId));
return formula ?? formulas.First();
}
/// <summary>
/// 根据数据类型编号生成新的公式
/// </summary>
/// <param name="customFormula"></param>
/// <param name="newFormula"></param>
/// <param name="itemDataTypeNumber"></param>
/// <returns></returns>
private static bool TryAddItemDataTypeNumber(List<CustomFunction> allCustomFuncs, CustomFormulaInfo customFormula, out string newFormula, string itemDataTypeNumber, KDDynamicDimensionDataGroup group = null)
{
// newFormula starts as the stored text, so a parse failure returns false with the original text in
// the out value.
newFormula = customFormula.Formual;
Expression expr;
try {
expr = new Expression(customFormula.Formual);
} catch (Exception) {
return false;
}
new FuncInfo(true);
StringBuilder sb = new StringBuilder(256);
StringBuilder sb2 = new StringBuilder(256);
// Only functions whose name matches an entry's Number in ModPublic.AllFuncs, ignoring case, are
// rebuilt. sb collects the call as written and sb2 the call with substitutions; parameter
// positions count from 1.
foreach (var func in expr.ListFunctions) {
if (BOS.WinForm.GARTEDORFunc.FuncWizard.ClassModule.ModPublic.AllFuncs.Any(p => p.Number.Equals(func.Name, StringComparison.CurrentCultureIgnoreCase))) {
sb.Append(func.Name + "(");
sb2.Append(func.Name + "(");
var index = 1;
foreach (ValueExpression para in func.Expressions) {
sb.Append(para.Text + ",");
if (group != null) {
//当是动态报表,且解析的函数参数为空时
if (string.IsNullOrWhiteSpace(para.Text.Trim().Trim('"'))) {
string flexNumber = "";
//销售分析特殊的情况处理,必须要有维度编码
int flexIndex = 3;
// Position 3 of AMBJSJM takes GetFlexValue, and position AMBDynamicFlexIndex (7) of AMBDYNAMICITEM
// takes GetItemFlex. Any other blank takes GetFlexNumber for that function and position.
if (func.Name.ToUpperInvariant() == "AMBJSJM" && index == flexIndex) {
flexNumber = customFormula.GetFlexValue(group);
} else if (func.Name.EqualsIgnoreCase("AMBDYNAMICITEM") && index == AMBDynamicFlexIndex) {//动态列时
flexNumber = customFormula.GetItemFlex(group);
} else {
//根据函数名称和参数索引获得维度类型编号
flexNumber = customFormula.GetFlexNumber(func.Name, index, group);
}
// The substitute value is written in double quotes.
sb2.Append("\"" + flexNumber + "\",");
index++;
continue;
}
}
sb2.Append(para.Text + ",");
index++;
}
//为释放掉函数最后的,符号。
var oldItem = sb.ToString().TrimEnd(',') + ")";
sb2.Remove(sb2.Length - 1, 1);
sb2.Append(")");
//保存当前函数 的替换信息.便到后处理替换。
newFormula = newFormula.Replace(oldItem, sb2.ToString());
// Both buffers are cleared so that the next function starts empty.
sb.Clear(); sb2.Clear();
}
}
// True is returned even when no function was rebuilt.
return true;
}
#endregion
}
}
