/*
 * Holds the state of a cell-formatting dialog that works on a ReportCtl and is built from the
 * layout named in its base constructor call. Its fields are grouped by six tab pages (number
 * format, alignment, font, border, background, protection) plus OK and Cancel buttons. Each tab
 * group keeps its controls, the working values picked on that tab, and a per-tab changed flag. The
 * constructor only records the target report control and the tab name to open.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Kingdee.BOS.Util;
using Kingdee.BOS.WinForm;
using Kingdee.BOS.WinForm.Ctrl;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
    public partial class frmCellFormate : KDDynamicForm
    {
        /// <summary>
        /// Twenty digit characters in a compile-time constant.
        /// </summary>
        private const string strNumberSample = "98765432109876543210";

        /// <summary>
        /// Backing field for CurrWorkBook; the constructor writes it directly rather than through
        /// the property.
        /// </summary>
        ReportCtl currWorkBook;
        /// <summary>
        /// Plain pass-through: the setter only replaces the reference, with no refresh or checks,
        /// so a null assigned here is kept as is.
        /// </summary>
        public ReportCtl CurrWorkBook
        {
            get
            {
                return currWorkBook;
            }
            set
            {
                currWorkBook = value;
            }
        }
        /// <summary>
        /// Tab name passed to the constructor, stored unchecked; it may be null or name no existing
        /// tab.
        /// </summary>
        string showTabName;

        /// <summary>
        /// Both sample strings start empty rather than null, so string operations on them before
        /// assignment do not throw.
        /// </summary>
        string strExampleValue = "";
        string strExampleText = "";
        /// <summary>
        /// Kept as text, not a number, so any arithmetic on it needs parsing first; the initial
        /// value is two.
        /// </summary>
        string strNumberDigits = "2";

        #region  TabFormate
        KDTabbedPane tabCellFormate;

        KDTabPage tabFormate;
        KDTabPage tabAlign;
        KDTabPage tabFont;
        KDTabPage tabBorder;
        KDTabPage tabBackGround;
        KDTabPage tabProtect;

        /// <summary>
        /// One flag per tab page field declared above, all starting false, so nothing counts as
        /// changed until code sets a flag.
        /// </summary>
        bool IsFormatTabChanged = false;
        bool IsAlignTabChanged = false;
        bool IsFontTabChanged = false;
        bool IsBorderTabChanged = false;
        bool IsBackGroundTabChanged = false;
        bool IsProtectTabChanged = false;

        //分类列表
        KDListView lstCellType;
        KDLabel lblCellTypeDesc;
        KDLabel lblExample;

        //常规
        KDPanel panelGeneral;
        KDLabel lblGernalDesc;
        //数值
        KDPanel panelNumber;
        KDFloatTextField txtDigits;
        KDCheckBox chkUseThousand;
        KDListView lstNegative;
        /// <summary>
        /// Declared beside the KDListView for the same section but typed as a standard WinForms
        /// ListView.
        /// </summary>
        ListView lstViewNegative;

        //日期
        KDPanel panelDate;
        KDListView lstDate;

        //时间
        KDPanel panelTime;
        KDListView lstTime;

        //货币
        KDPanel panelCurrency;
        KDFloatTextField txtCyDigits;
        KDComboBox cmbCySymbol;
        KDListView lstCyNegative;
        ListView lstViewCyNegative;

        //会计专用
        KDPanel panelAccount;
        KDFloatTextField txtAcctDigits;
        KDComboBox cmbAcctSymbol;

        //百分比
        KDPanel panelPercent;
        KDFloatTextField txtPercentDigits;

        //科学计数法
        KDPanel panelScientific;
        KDFloatTextField txtScientific;

        //文本
        KDPanel panelText;
        KDLabel lblTextDesc;

        //特殊
        KDPanel panelSpecial;
        KDListView lstSpecial;

        //自定义
        KDPanel panelCustomer;
        KDTextField txtCustomerType;
        KDListView lstCustomer;
        #endregion

        #region TabAlign 
        string strExampleFormater;
        /// <summary>
        /// Both start false.
        /// </summary>
        bool blnNegativeRed = false;
        bool blnParseOK = false;

        KDComboBox cmbHorizontalAlign;
        KDComboBox cmbVerticalAlign;
        KDCheckBox chkAutoNewLine;
        KDCheckBox chkMergeCell;

        /// <summary>
        /// Stay null until assigned.
        /// </summary>
        Dictionary<string, Object> newDctHAlign = null;
        Dictionary<string, Object> newDctVAlign = null;

        bool autoNewLine = false;
        bool blnMergeCell = false;
        #endregion

        #region TabFont
        KDTextField txtFont;
        KDTextField txtFontType;
        KDTextField txtFontSize;
        KDListView lstFont;
        KDListView lstFontType;
        KDListView lstFontSize;
        KDColor colorFont;
        KDCheckBox chkCommonFont;
        KDCheckBox chkStrikeout;
        KDCheckBox chkUnderLine;

        KDRect fontPreviewRect;
        KDPanel fontPanellblPreview;
        KDLabel fontlblPreview;

        //字体 设置后的值
        Dictionary<string, Object> newDctFont;
        Dictionary<string, Object> newDctForeColor;
        #endregion

        #region TabBorder
        KDWorkButton btnNoBorder;
        KDWorkButton btnOutBorder;
        KDWorkButton btnInBorder;
        KDWorkButton btnHorizontalUp;
        KDWorkButton btnHorizontalMid;
        KDWorkButton btnHorizontalDown;
        KDWorkButton btnVerticalLeft;
        KDWorkButton btnVerticalMid;
        KDWorkButton btnVerticalRight;
        KDColor borderLineColor;
        KDListView lstBorderLine;
        KDLabel lblHBorderTop;
        KDLabel lblHBorderMid;
        KDLabel lblHBorderBottom;
        KDLabel lblVBorderLeft;
        KDLabel lblVBorderMid;
        KDLabel lblVBorderRight;
        KDPanel panelInBorders;

        /// <summary>
        /// Six line shapes, one per border position, matching the six label fields and the six
        /// flags below.
        /// </summary>
        Microsoft.VisualBasic.PowerPacks.ShapeContainer shapeContainer;
        Microsoft.VisualBasic.PowerPacks.LineShape lineHTop;
        Microsoft.VisualBasic.PowerPacks.LineShape lineHMid;
        Microsoft.VisualBasic.PowerPacks.LineShape lineHBottom;
        Microsoft.VisualBasic.PowerPacks.LineShape lineVLeft;
        Microsoft.VisualBasic.PowerPacks.LineShape lineVMid;
        Microsoft.VisualBasic.PowerPacks.LineShape lineVRight;

        /// <summary>
        /// Unset bool fields default to false, so all six border positions start off.
        /// </summary>
        bool blnHBorderTop;
        bool blnHBorderMid;
        bool blnHBorderBottom;
        bool blnVBorderLeft;
        bool blnVBorderMid;
        bool blnVBorderRight;

        /// <summary>
        /// Each border position has a color, width and dash style; unset, these are Color.Empty, 0
        /// and DashStyle.Solid (value 0), so a position read before assignment has width 0.
        /// </summary>
        System.Drawing.Color hTopColor;
        int hTopWidth;
        System.Drawing.Drawing2D.DashStyle hTopDashStyle;

        System.Drawing.Color hMidColor;
        int hMidWidth;
        System.Drawing.Drawing2D.DashStyle hMidDashStyle;

        System.Drawing.Color hBottomColor;
        int hBottomWidth;
        System.Drawing.Drawing2D.DashStyle hBottomDashStyle;

        System.Drawing.Color vLeftColor;
        int vLeftWidth;
        System.Drawing.Drawing2D.DashStyle vLeftDashStyle;

        System.Drawing.Color vMidColor;
        int vMidWidth;
        System.Drawing.Drawing2D.DashStyle vMidDashStyle;

        System.Drawing.Color vRightColor;
        int vRightWidth;
        System.Drawing.Drawing2D.DashStyle vRightDashStyle;

        /// <summary>
        /// Stays null until assigned.
        /// </summary>
        Dictionary<string, Object> newDctBorder = null;
        #endregion

        #region TabBackGround
        KDColor backColor;
        KDRect backGroundPreviewRect;
        KDPanel backGroundPanelPreview;
        KDLabel lblBackGroudPreview;

        /// <summary>
        /// Stays null until assigned.
        /// </summary>
        Dictionary<string, Object> newDctBackColor = null;
        #endregion

        #region TabProtect
        /// <summary>
        /// Protection tab controls.
        /// </summary>
        KDCheckBox chkLock;
        KDCheckBox chkHidden;
        #endregion


        #region 按钮
        KDWorkButton btnOK;
        KDWorkButton btnCancel;
        #endregion

        /// <summary>
        /// Only stores the target report control and the requested tab name; no controls are built
        /// here, so every control field stays null until the form layout for "GARTEDOR_frmCellFormate"
        /// is loaded by the base class.
        /// </summary>
        public frmCellFormate(ReportCtl mCtrl, string tabName)
            : base("GARTEDOR_frmCellFormate")
        {
            // Both parameters are stored as given, with no null check.
            currWorkBook = mCtrl;
            showTabName = tabName;
        }
    }
}
