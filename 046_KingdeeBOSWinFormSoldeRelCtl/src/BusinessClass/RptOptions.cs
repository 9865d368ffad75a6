/*
 * Holds the report editor's display and editing preferences as a plain settings object and sends
 * them to the server through the report service proxy. The parameterless constructor fills in the
 * defaults, callers change the public properties, and then Save or SaveByJson sends the current
 * state. Both save paths send the options under the same key and return the proxy's boolean
 * result. They differ only in the body they send: Save sends an XML element written by
 * XmlSerializer, and SaveByJson sends a JSON string wrapped in a small XML envelope.
 */
using System;
using System.Text;
using Kingdee.BOS.Resource;
using Kingdee.BOS.GARTEDOR.ServiceFacade.PelvaRa.Rpt;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.BusinessClass
{
    /// <summary>
    /// 报表参数类
    /// </summary>
    public class RptOptions
    {
        #region //字段
        /// <summary>
        /// 字体名
        /// </summary>
        private String strFontName;

        /// <summary>
        /// 字体大小
        /// </summary>
        private float fFontSize;

        /// <summary>
        /// Sheet数量
        /// </summary>
        private int iSheetCount;

        /// <summary>
        /// 编辑状态下回车转移焦点
        /// </summary>
        private bool blnMoveAfterEnter;

        /// <summary>
        /// 回车键方向
        /// </summary>
        private int iMoveDirectionIndex;

        /// <summary>
        /// 允许拖放单元格
        /// </summary>
        private bool blnAllowDragCell;

        /// <summary>
        /// 粘贴、填充、拖放、等操作覆盖指标和公式时，作警告
        /// </summary>
        private bool blnWarnBeforeCover;

        /// <summary>
        /// 不修改指标和分页符旁的单元格
        /// </summary>
        private bool blnUnChangeItemCell;

        /// <summary>
        /// 复制单元格内容        
        /// </summary>
        private bool blnCopyCell;

        /// <summary>
        /// 插入、删除时自动维护序号
        /// </summary>
        private bool blnIncreaseSeq;

        /// <summary>
        /// 计算时公式参数弹出框问题：用户定制公式如果有参数则不显示参数弹出框，系统定制公式如果有参数显示参数弹出框 
        /// </summary>
        private bool blnShowFormulaParam;

        /// <summary>
        /// 是否显示水平滚动条
        /// </summary>
        private Boolean blnShowHScrollBar;

        /// <summary>
        /// 是否显示垂直滚动条
        /// </summary>
        private Boolean blnShowVScrollBar;

        /// <summary>
        /// 是否显示零
        /// </summary>
        private Boolean blnShowZero;

        /// <summary>
        /// 是否显示网格线
        /// </summary>
        private Boolean blnShowGridLine;

        /// <summary>
        /// 是否显示行号
        /// </summary>
        private Boolean blnShowRowLabel;

        /// <summary>
        /// 是否显示列标
        /// </summary>
        private Boolean blnShowColumnLabel;

        /// <summary>
        /// 是否显示页标签标
        /// </summary>
        private Boolean blnShowSheetLabel;

        /// <summary>
        /// 是否设置公式单元格背景色
        /// </summary>
        private Boolean blnShowCellFormulaBackColor;

        /// <summary>
        /// 公式单元格背景颜色
        /// </summary>
        private Int32 cellFormulaBackColor;

        /// <summary>
        /// 动态报表：显示时自动隐藏空行
        /// </summary>
        private bool blnDynamicRptHideEmptyRow;
        #endregion

        #region //属性
        /// <summary>
        /// 字体名
        /// </summary>
        public String FontName
        {
            // After construction this returns the localized resource text loaded for the default
            // font, not a fixed literal, until a caller replaces it.
            get
            {
                return strFontName;
            }
            set
            {
                strFontName = value;
            }
        }

        /// <summary>
        /// 字体大小
        /// </summary>
        public float FontSize
        {
            // Starts at 11. It is stored as a float, so fractional sizes set by a caller are kept
            // exactly as given.
            get
            {
                return fFontSize;
            }
            set
            {
                fFontSize = value;
            }
        }

        /// <summary>
        /// Sheet数量
        /// </summary>
        public int SheetCount
        {
            // Starts at 3. Nothing here keeps it positive, so any int a caller sets is stored and
            // saved as is.
            get
            {
                return iSheetCount;
            }
            set
            {
                iSheetCount = value;
            }
        }

        /// <summary>
        /// 编辑状态下回车转移焦点
        /// </summary>
        public bool MoveAfterEnter
        {
            get 
            { 
                return blnMoveAfterEnter; 
            }
            set 
            { 
                blnMoveAfterEnter = value; 
            }
        }

        /// <summary>
        /// 回车键方向
        /// </summary>
        public int MoveDirectionIndex
        {
            // Only an index is stored. The constructor starts it at 1 and nothing here limits its
            // range, so its meaning belongs to whatever code reads it.
            get 
            { 
                return iMoveDirectionIndex; 
            }
            set 
            { 
                iMoveDirectionIndex = value; 
            }
        }

        /// <summary>
        /// 允许拖放单元格
        /// </summary>
        public bool AllowDragCell
        {
            get 
            { 
                return blnAllowDragCell; 
            }
            set 
            { 
                blnAllowDragCell = value; 
            }
        }

        /// <summary>
        /// 粘贴、填充、拖放、等操作覆盖指标和公式时，作警告
        /// </summary>
        public bool WarnBeforeCover
        {
            get 
            { 
                return blnWarnBeforeCover; 
            }
            set 
            { 
                blnWarnBeforeCover = value; 
            }
        }

        /// <summary>
        /// 不修改指标和分页符旁的单元格
        /// </summary>
        public bool UnChangeItemCell
        {
            get 
            { 
                return blnUnChangeItemCell; 
            }
            set 
            { 
                blnUnChangeItemCell = value; 
            }
        }

        /// <summary>
        /// 复制单元格内容        
        /// </summary>
        public bool CopyCell
        {
            get
            {
                return blnCopyCell;
            }
            set
            { 
                blnCopyCell = value; 
            }
        }

        /// <summary>
        /// 插入、删除时自动维护序号
        /// </summary>
        public bool IncreaseSeq
        {
            get 
            { 
                return blnIncreaseSeq; 
            }
            set 
            { 
                blnIncreaseSeq = value; 
            }
        }

        /// <summary>
        /// 计算时公式参数弹出框问题：用户定制公式如果有参数则不显示参数弹出框，系统定制公式如果有参数显示参数弹出框 
        /// </summary>
        public bool ShowFormulaParamWhenCalculate
        {
            // Starts at false. The property name differs from its field blnShowFormulaParam, and
            // Save writes the property name, ShowFormulaParamWhenCalculate, into the stored XML.
            get 
            { 
                return blnShowFormulaParam; 
            }
            set 
            { 
                blnShowFormulaParam = value; 
            }
        }
        
        /// <summary>
        /// 是否显示水平滚动条
        /// </summary>
        public Boolean ShowHScrollBar
        {
            get
            {
                return blnShowHScrollBar;
            }
            set
            {
                blnShowHScrollBar = value;
            }
        }

        /// <summary>
        /// 是否显示垂直滚动条
        /// </summary>
        public Boolean ShowVScrollBar
        {
            get
            {
                return blnShowVScrollBar;
            }
            set
            {
                blnShowVScrollBar = value;
            }
        }

        /// <summary>
        /// 是否显示零
        /// </summary>
        public Boolean ShowZero
        {
            get
            {
                return blnShowZero;
            }
            set
            {
                blnShowZero = value;
            }
        }

        /// <summary>
        /// 是否显示网格线
        /// </summary>
        public Boolean ShowGridLine
        {
            get
            {
                return blnShowGridLine;
            }
            set
            {
                blnShowGridLine = value;
            }
        }

        /// <summary>
        /// 是否显示行号
        /// </summary>
        public Boolean ShowRowLabel
        {
            get
            {
                return blnShowRowLabel;
            }
            set
            {
                blnShowRowLabel = value;
            }
        }

        /// <summary>
        /// 是否显示列标
        /// </summary>
        public Boolean ShowColumnLabel
        {
            get
            {
                return blnShowColumnLabel;
            }
            set
            {
                blnShowColumnLabel = value;
            }
        }

        /// <summary>
        /// 是否显示页标签标
        /// </summary>
        public Boolean ShowSheetLabel
        {
            get
            {
                return blnShowSheetLabel;
            }
            set
            {
                blnShowSheetLabel = value;
            }
        }
        
        /// <summary>
        /// 是否设置公式单元格背景色
        /// </summary>
        public Boolean ShowCellFormulaBackColor
        {
            // Starts at false. It is a separate flag from the color value below, which keeps its
            // own value whether this flag is on or off.
            get
            {
                return blnShowCellFormulaBackColor;
            }
            set
            {
                blnShowCellFormulaBackColor = value;
            }
        }
        
        /// <summary>
        /// 公式单元格背景颜色
        /// </summary>
        public Int32 FormulaBackColorToARGB
        {
            // The color is kept as a plain Int32 that starts at 0. In the XML written by Save, the
            // element takes this property's name, FormulaBackColorToARGB, not the field's name.
            get
            {
                return cellFormulaBackColor;
            }
            set
            {
                cellFormulaBackColor = value;
            }
        }

        /// <summary>
        /// 显示时自动隐藏空行
        /// </summary>
        public bool DynamicRptHideEmptyRow
        {
            // This is the only setting the constructor never assigns, so it starts at the bool
            // default of false.
            get
            {
                return blnDynamicRptHideEmptyRow;
            }
            set
            {
                blnDynamicRptHideEmptyRow = value;
            }
        }
        #endregion

        #region //@构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public RptOptions()
        {
            // The default font name is loaded from the resource manager for the simple-report
            // subsystem, so the stored text follows the client's language rather than being fixed
            // text.
            strFontName = ResManager.LoadKDString("宋体", "002417030020190", SubSystemType.SIMPLEREPORT);
            fFontSize = 11;
            iSheetCount = 3;
            // Editing defaults: Enter moves focus using direction index 1, cell dragging is
            // allowed, overwriting items or formulas gives a warning, and sequence numbers are
            // maintained on insert and delete. Protecting cells next to items, copying cell
            // content and showing formula parameters on calculate all start off.
            blnMoveAfterEnter = true;
            iMoveDirectionIndex = 1;
            blnAllowDragCell = true;
            blnWarnBeforeCover = true;
            blnUnChangeItemCell = false;
            blnCopyCell = false;
            blnIncreaseSeq = true;
            blnShowFormulaParam = false;
            // Display defaults turn on both scroll bars, zero values, grid lines, and the row,
            // column and sheet labels. The formula-cell back color starts off, with a color value
            // of 0.
            blnShowHScrollBar = true;
            blnShowVScrollBar = true;
            blnShowZero = true;
            blnShowGridLine = true;
            blnShowRowLabel = true;
            blnShowColumnLabel = true;
            blnShowSheetLabel = true;
            blnShowCellFormulaBackColor = false;
            cellFormulaBackColor = 0;
        }

        /// <summary>
        /// 保存参数到服务端
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            // XmlSerializer needs the public parameterless constructor above and writes every
            // public read/write property. Renaming a property therefore changes the element name
            // saved on the server, and values saved under the old name will no longer map back.
            XmlSerializer xs = new XmlSerializer(typeof(RptOptions));
            // The serializer writes into an in-memory string, so nothing here touches the file
            // system.
            StringWriter sw = new StringWriter();
            xs.Serialize(sw, this);
            // Loading the text into an XmlDocument lets the method send DocumentElement.OuterXml.
            // That is the RptOptions element alone, without the XML declaration that Serialize
            // writes at the start of the StringWriter text.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sw.ToString());
            GARTEDORRptServiceProxy instance = new GARTEDORRptServiceProxy();
            // The proxy's boolean is returned unchanged. Exceptions from the serializer, the XML
            // load or the proxy are not caught here and reach the caller.
            return instance.SaveReportOptions("GARTEDOR_ReportOptions", doc.DocumentElement.OuterXml);
        }

        /// <summary>
        /// Sends the same settings under the same key as Save, but as the JSON text produced by
        /// KDObjectConverter and placed inside a Root and StringRoot envelope.
        /// </summary>
        public bool SaveByJson()
        {
            StringBuilder strXml = new StringBuilder();
            strXml.AppendLine("<Root>");

            strXml.AppendLine("<StringRoot>");
            // AppendFormat with one placeholder just appends the JSON. The next AppendLine adds
            // the closing tag on the same line, so the body reads: Root, newline, StringRoot,
            // newline, the JSON followed directly by /StringRoot, newline, /Root, newline.
            strXml.AppendFormat("{0}", KDObjectConverter.SerializeObject(this));
            strXml.AppendLine("</StringRoot>");
            strXml.AppendLine("</Root>");

            GARTEDORRptServiceProxy instance = new GARTEDORRptServiceProxy();
            // Like Save, this returns the proxy's result directly and does not catch exceptions.
            return instance.SaveReportOptions("GARTEDOR_ReportOptions", strXml.ToString());
        }
        #endregion
    }
}
