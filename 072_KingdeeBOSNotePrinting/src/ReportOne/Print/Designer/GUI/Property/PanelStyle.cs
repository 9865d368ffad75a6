/*
 * Edits the visual style of the elements selected in a print-template designer and previews the
 * result. PrepareSupplyValue stores the page container and fills the layer list. PrepareCtrlValue
 * then merges the selected elements' styles into one working StyleAttributes (_saModified), clears
 * its dirty flags, rebuilds the drop-down lists and loads every control from it. Control event
 * handlers write user edits into _saModified, or into the fill-cell model, and repaint the preview
 * panel. updateElementValue runs once per element path and copies the dirty attributes and the
 * extra per-element settings back onto each element. The handlers dereference _saModified and
 * _divideModel, so PrepareCtrlValue must run before the user can interact with the page.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleDesigner;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.Util;
using System.Linq;
using DataGridCell = Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid.DataGridCell;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property
{
    /// <summary>
    /// Style page of the property panel: the panel it returns from GetPanel is itself, and its
    /// controls read from and write to one shared working style object.
    /// </summary>
    public class PanelStyle : AbstractPropertyPanel
    {


        /// <summary>
        /// Helper for the bottom-margin value; its BuildProperty result decides whether the margin
        /// row is shown in InitBottomMargin and whether SetBottomMargin writes anything.
        /// </summary>
        private BottomMarginProperty bottomMarginProperty = new BottomMarginProperty();

        /// <summary>
        /// Loads and saves the chkShowFirstZero state through InitCtrlValue and SaveCtrlValue, so
        /// the check box itself holds no element state between calls.
        /// </summary>
        private IsShowFirstZeroCellProperty showFirstZeroProperty = new IsShowFirstZeroCellProperty();
        /// <summary>
        /// Obtained through the static Instance() accessor rather than constructed per panel;
        /// InitShrinkVersion and UpdateShrinkVersion both gate on its BuildProperty result.
        /// </summary>
        private ShrinkVersionProperty shrinkVerProperty = ShrinkVersionProperty.Instance();

        #region panel controls
        private System.Windows.Forms.GroupBox gbCommon;
        private System.Windows.Forms.Button btnFont;
        private System.Windows.Forms.TextBox txtFont;
        private System.Windows.Forms.Label lblHAlign;
        private System.Windows.Forms.ComboBox cmbVAlign;
        private System.Windows.Forms.Label lblVAlign;
        private System.Windows.Forms.ComboBox cmbHAlign;
        private System.Windows.Forms.CheckBox chkShrinkText;
        private System.Windows.Forms.CheckBox chkWrapText;
        /// <summary>
        /// Shared by the fore-color and back-color buttons; the constructor may replace this
        /// instance with a localized dialog.
        /// </summary>
        private System.Windows.Forms.ColorDialog colorDialog;
        private System.Windows.Forms.FontDialog fontDialog;
        private System.Windows.Forms.GroupBox gbDivideChar;
        private System.Windows.Forms.GroupBox gbPreview;
        /// <summary>
        /// Fill-cell count; its Enabled state is set by syncCtrlEnabled and then overridden by the
        /// single-cell check in PrepareCtrlValue.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudDivideChar;
        private System.Windows.Forms.Label lblDivideCharNumber;
        private System.Windows.Forms.CheckBox chkDivideChar;
        private System.Windows.Forms.Button btnThousandLine;
        private System.Windows.Forms.CheckBox chkShowDivideLine;
        private System.Windows.Forms.Button btnOtherLine;
        private System.Windows.Forms.Button btnDecimalLine;
        private System.Windows.Forms.Panel pnlPreview;
        private System.Windows.Forms.Label lblFont;
        private System.Windows.Forms.Button btnForeColor;
        private System.Windows.Forms.TextBox txtForeColor;
        private System.Windows.Forms.Label lblForeColor;
        private System.Windows.Forms.Button btnBackColor;
        private System.Windows.Forms.TextBox txtBackColor;
        private System.Windows.Forms.Label lblBackColor;
        private System.Windows.Forms.ComboBox cmbLayer;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbLanguage;
        //旋转角度
        private System.Windows.Forms.NumericUpDown nudRotationAngle;
        private System.Windows.Forms.Label labelRotationAngle;
        private System.Windows.Forms.ComboBox cmbPosition;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Free text copied verbatim into the divide model's SplitBoldLines when a DataGridCell is
        /// saved; no parsing happens here.
        /// </summary>
        private System.Windows.Forms.TextBox tbSplitBoldLines;
        private System.Windows.Forms.Label lbLineSize;
        private System.Windows.Forms.NumericUpDown nudLineBoldSize;
        private System.Windows.Forms.CheckBox chkBoldSplitLine;
        /// <summary>
        /// Enabled only while chkWrapText is checked; EnableChkStretchByChkWrap clears it when
        /// wrapping is turned off.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxUseStretchInPdfExport;
        //换行算法
        private System.Windows.Forms.ComboBox cmbWrapWord;
        private System.Windows.Forms.Label labelWrapWord;

        /// <summary>
        /// Minimum 0 and maximum BottomMarginProperty.Design_Max, unless a larger stored value
        /// forces the maximum up when the page loads.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericUpDownBottomMargin;
        private System.Windows.Forms.Label labelBottomMargin;

        private System.Windows.Forms.CheckBox chkShowFirstZero;

        private System.Windows.Forms.Label labelShrinkVersion;
        private System.Windows.Forms.ComboBox cmbShrinkVersion;
        #endregion

        /// <summary>
        /// Page container stored by PrepareSupplyValue; InitControls reads its context languages
        /// and the wrap-version default mapping requires it to be non-null.
        /// </summary>
        private PageContainer _core = null;
        //默认行距
        private System.Windows.Forms.Label lbLineHeight;
        private System.Windows.Forms.ComboBox cmbLineHeight;
        /// <summary>
        /// Custom line spacing: the designer sets DecimalPlaces 1, range 1.0 to 10.0 (decimal 10
        /// and 100 with scale 1) and a step of 0.1. updateElementValue always reads it, even when a
        /// preset is selected.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudLineHeight;
        //默认字距
        private System.Windows.Forms.Label lbCharPitch;
        private System.Windows.Forms.ComboBox cmbCharPitch;
        /// <summary>
        /// Custom character spacing with the same 1.0 to 10.0 range and 0.1 step as nudLineHeight;
        /// updateElementValue copies it into the word spacing.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudCharPitch;

        /// <summary>
        /// Working style for the whole selection; because its dirty flags are cleared after
        /// loading, only attributes touched afterwards are copied onto elements by replaceDirty.
        /// </summary>
        private StyleAttributes _saModified = null;//this is the current styles in gui
        /// <summary>
        /// Working copy of the fill-cell line settings. It is recreated on every PrepareCtrlValue
        /// call, edited by the line-style dialogs and handed to elements when fill cells are
        /// active.
        /// </summary>
        private DivideModel _divideModel = null;
        private bool _isToFireEvent = false;
        /// <summary>
        /// True when more than one element path is selected or the first element has no fill-cell
        /// support; while true, fill-cell settings are neither loaded per element nor written back
        /// by updateElementValue.
        /// </summary>
        private bool _isDivideCharUnsure = false;

        /// <summary>
        /// Builds the controls, may swap in a localized color dialog, then replaces designer
        /// placeholder texts with resource strings.
        /// </summary>
        public PanelStyle()
        {
            this.InitializeComponent();
            // When the installed UI culture differs from the current thread culture, the standard
            // colorDialog created by InitializeComponent is replaced by a globalization color
            // dialog with a localized title; this must follow InitializeComponent or the
            // replacement would be overwritten.
            if (System.Globalization.CultureInfo.InstalledUICulture.LCID != System.Threading.Thread.CurrentThread.CurrentCulture.LCID)
            {
                colorDialog = new Kingdee.BOS.NotePrinting.Globalization.WinForm.KDColorDialog()
                {
                    Text = ResManager.LoadKDString("颜色", "002024030006598", SubSystemType.PRINT)
                };
            }
            // Placeholder texts such as "lblFont" set in InitializeComponent are only replaced
            // here, so this call must stay after InitializeComponent.
            InitControlText();
        }
        /// <summary>
        /// First selected element; the fill-cell handlers write to it immediately, and the preview
        /// paint passes it to the text renderer.
        /// </summary>
        private IElement m_Element = null;

        /// <summary>
        /// only for composite element
        /// </summary>
        /// <param name="eps"></param>
        /// <returns></returns>
        public static StyleAttributes mixFullSa(ElementPath[] eps)
        {
            // Collects one StyleAttributes per path; an element that yields null is skipped rather
            // than failing the mix.
            ArrayList l = new ArrayList();
            for (int i = 0; i < eps.Length; i++)
            {
                // The root of each path is the report object; the last component is the element
                // actually selected, which may be a sub-element of a composite.
                IReportObject ro = (IReportObject)eps[i].getRootPathComponent();
                IElement lastElement = (IElement)eps[i].getLastPathComponent();

                StyleAttributes sa = null;
                // A composite root is asked to compute its sub-element's style, because the
                // sub-element alone does not carry the style used for composites.
                if (ro is ICompositeObject)
                {
                    sa = ((ICompositeObject)ro).mixSubElementStyle(lastElement);
                }
                else
                {
                    sa = lastElement.GetStyleAttribute();
                }

                if (sa != null)
                    l.Add(sa);
            }
            // The per-element styles are mixed first; the result is then merged with
            // Styles.getDefaultSA() and converted back into a StyleAttributes for the caller.
            StyleAttributes so = Styles.mixSA((StyleAttributes[])l.ToArray(typeof(StyleAttributes)));
            ShareStyleAttributes ssa = Styles.mergeSSA(new StyleAttributes[] { so, Styles.getDefaultSA() });

            return Styles.getSA(ssa);
        }


        #region to intialize gui ctrls and datas
        /// <summary>
        /// Rebuilds every drop-down list from scratch on each call; Items.Clear first prevents
        /// duplicates when PrepareCtrlValue runs repeatedly, and it leaves each list with no
        /// selection until PrepareCtrlValue picks one.
        /// </summary>
        private void InitControls()
        {
            //horizontal align
            this.cmbHAlign.Items.Clear();
            HAlignmentItem leftItem = new HAlignmentItem(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.HorizontalAlignment.LEFT, ResManager.LoadKDString("左对齐", "002024030007018", SubSystemType.PRINT));
            HAlignmentItem centerItem = new HAlignmentItem(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.HorizontalAlignment.CENTER, ResManager.LoadKDString("居中", "002024030007021", SubSystemType.PRINT));
            HAlignmentItem rightItem = new HAlignmentItem(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.HorizontalAlignment.RIGHT, ResManager.LoadKDString("右对齐", "002024030007024", SubSystemType.PRINT));
            this.cmbHAlign.Items.Add(leftItem);
            this.cmbHAlign.Items.Add(centerItem);
            this.cmbHAlign.Items.Add(rightItem);
            // The justify and distributed entries are appended only when the server-version
            // compatibility check passes. Without them, an element already set to JUSTIFY finds no
            // matching item and cmbHAlign stays at index -1.
            if (CloudIDEUtils.IsCompatibleServerVersion("BUILDVERKEY_20231109"))
            {
                HAlignmentItem justifyItem = new HAlignmentItem(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.HorizontalAlignment.JUSTIFY, ResManager.LoadKDString("两端对齐（仅客户端打印）", "002024000008720", SubSystemType.PRINT));
                HAlignmentItem distributedItem = new HAlignmentItem(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.HorizontalAlignment.DISTRIBUTED, ResManager.LoadKDString("分散对齐（仅客户端打印）", "002024000010428", SubSystemType.PRINT));
                this.cmbHAlign.Items.Add(justifyItem);
                this.cmbHAlign.Items.Add(distributedItem);
            }

            //vertical align
            this.cmbVAlign.Items.Clear();
            VAlignmentItem topItem = new VAlignmentItem(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.VerticalAlignment.TOP, ResManager.LoadKDString("上对齐", "002024030007027", SubSystemType.PRINT));
            VAlignmentItem middleItem = new VAlignmentItem(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.VerticalAlignment.MIDDLE, ResManager.LoadKDString("居中", "002024030007021", SubSystemType.PRINT));
            VAlignmentItem bottomItem = new VAlignmentItem(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.VerticalAlignment.BOTTOM, ResManager.LoadKDString("下对齐", "002024030007030", SubSystemType.PRINT));
            this.cmbVAlign.Items.Add(topItem);
            this.cmbVAlign.Items.Add(middleItem);
            this.cmbVAlign.Items.Add(bottomItem);

            //language
            this.cmbLanguage.Items.Clear();
            // The blank item lets the list show "no language"; selecting it writes an empty
            // language ID through cmbLanguage_SelectedIndexChanged.
            this.cmbLanguage.Items.Add(new BindingItem("", ""));
            this.cmbLanguage.Items.Add(new BindingItem("-1", ResManager.LoadKDString("全部语言", "002024030024239", SubSystemType.PRINT)));
            this.cmbLanguage.Items.Add(new BindingItem("2052", ResManager.LoadKDString("简体", "002024030024186", SubSystemType.PRINT)));
            this.cmbLanguage.Items.Add(new BindingItem("1033", ResManager.LoadKDString("英文", "002425030019642", SubSystemType.PRINT)));
            this.cmbLanguage.Items.Add(new BindingItem("3076", ResManager.LoadKDString("繁体", "002024030024187", SubSystemType.PRINT)));
            // Languages from the container's context are appended after the fixed ones. Only their
            // LocaleId strings are compared, so a context language 2052 is not added twice, while
            // an unknown id such as 1041 gets its own entry with LocaleName.
            if (_core != null && _core.CurrentContext != null && _core.CurrentContext.SysLanguages != null)
            {
                foreach (var lang in _core.CurrentContext.SysLanguages)
                {
                    bool exists = false;
                    if (this.cmbLanguage.Items != null)
                    {
                        for (int i = 0; i < this.cmbLanguage.Items.Count; i++)
                        {
                            if (((BindingItem)this.cmbLanguage.Items[i]).value == lang.LocaleId.ToString())
                            {
                                exists = true;
                                break;
                            }
                        }
                    }
                    if (!exists)
                        this.cmbLanguage.Items.Add(new BindingItem(lang.LocaleId.ToString(), lang.LocaleName));
                }
            }

            //output position
            this.cmbPosition.Items.Clear();
            // Output-position values 0 to 2 plus a leading blank; PrepareCtrlValue hides this list
            // on every call.
            this.cmbPosition.Items.Add(new BindingItem("", ""));
            this.cmbPosition.Items.Add(new BindingItem("0", ResManager.LoadKDString("每页显示", "002024030028207", SubSystemType.PRINT)));
            this.cmbPosition.Items.Add(new BindingItem("1", ResManager.LoadKDString("首页显示", "002024030028208", SubSystemType.PRINT)));
            this.cmbPosition.Items.Add(new BindingItem("2", ResManager.LoadKDString("末页显示", "002024030028209", SubSystemType.PRINT)));

            //换行算法
            this.cmbWrapWord.Items.Clear();
            // Wrap-algorithm values 0, 1 and 2 plus a blank entry; a blank selection fails
            // int.TryParse in updateElementValue, so the element keeps its current version.
            this.cmbWrapWord.Items.Add(new BindingItem("", ""));
            this.cmbWrapWord.Items.Add(new BindingItem("0", ResManager.LoadKDString("原始版本", "002024000003676", SubSystemType.PRINT)));
            this.cmbWrapWord.Items.Add(new BindingItem("1", ResManager.LoadKDString("版本1", "002024030033146", SubSystemType.PRINT)));
            this.cmbWrapWord.Items.Add(new BindingItem("2", ResManager.LoadKDString("版本2", "002024000015917", SubSystemType.PRINT)));

            //缩小算法版本
            this.cmbShrinkVersion.Items.Clear();
            // Same value set as the wrap list; UpdateShrinkVersion turns a blank or missing
            // selection into 0.
            this.cmbShrinkVersion.Items.Add(new BindingItem("", ""));
            this.cmbShrinkVersion.Items.Add(new BindingItem("0", ResManager.LoadKDString("原始版本", "002024000003676", SubSystemType.PRINT)));
            this.cmbShrinkVersion.Items.Add(new BindingItem("1", ResManager.LoadKDString("版本1", "002024030033146", SubSystemType.PRINT)));
            this.cmbShrinkVersion.Items.Add(new BindingItem("2", ResManager.LoadKDString("版本2", "002024000015917", SubSystemType.PRINT)));

            //行距
            this.cmbLineHeight.Items.Clear();
            // No blank entry here: the item index equals its value, which PrepareCtrlValue relies
            // on when it selects entries by index 0 to 3. Value 3 means a custom multiple taken
            // from nudLineHeight.
            this.cmbLineHeight.Items.Add(new BindingItem("0", ResManager.LoadKDString("单倍", "002024000007965", SubSystemType.PRINT)));
            this.cmbLineHeight.Items.Add(new BindingItem("1", ResManager.LoadKDString("1.5倍", "002024000007966", SubSystemType.PRINT)));
            this.cmbLineHeight.Items.Add(new BindingItem("2", ResManager.LoadKDString("2倍", "002024000007967", SubSystemType.PRINT)));
            this.cmbLineHeight.Items.Add(new BindingItem("3", ResManager.LoadKDString("多倍", "002024000007968", SubSystemType.PRINT)));

            //字距
            this.cmbCharPitch.Items.Clear();
            // Same layout as the line-height list, so index 3 enables nudCharPitch for a custom
            // multiple.
            this.cmbCharPitch.Items.Add(new BindingItem("0", ResManager.LoadKDString("单倍", "002024000007965", SubSystemType.PRINT)));
            this.cmbCharPitch.Items.Add(new BindingItem("1", ResManager.LoadKDString("1.5倍", "002024000007966", SubSystemType.PRINT)));
            this.cmbCharPitch.Items.Add(new BindingItem("2", ResManager.LoadKDString("2倍", "002024000007967", SubSystemType.PRINT)));
            this.cmbCharPitch.Items.Add(new BindingItem("3", ResManager.LoadKDString("多倍", "002024000007968", SubSystemType.PRINT)));
        }

        /// <summary>
        /// Builds the read-only font summary, for example name Arial, size 10.5, bold: rounded away
        /// from zero to "Arial 11pt" followed by two spaces and the localized bold word.
        /// </summary>
        private string makeFontString(StyleAttributes sa)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // An attribute that is unsure (not shared by the selection) is replaced by localized
            // placeholder text; the bold and italic suffixes are simply left out when unsure.
            if (sa.isUnsureValue(ShareStyleAttributes.FONT_NAME))
            {
                sb.Append(ResManager.LoadKDString("不确定的字体", "002024030007033", SubSystemType.PRINT));
            }
            else
            {
                sb.Append(sa.getFontName());
            }
            sb.Append(" ");
            if (sa.isUnsureValue(ShareStyleAttributes.FONT_SIZE))
            {
                sb.Append(ResManager.LoadKDString("不确定的字号", "002024030007036", SubSystemType.PRINT));
            }
            else
            {
                sb.Append(Math.Round((double)sa.getFontSize(), MidpointRounding.AwayFromZero).ToString());
                sb.Append("pt");
            }
            if (!sa.isUnsureValue(ShareStyleAttributes.FONT_BOLD) && sa.isBold())
            {
                sb.Append("  ");
                sb.Append(ResManager.LoadKDString("加粗", "002024030007039", SubSystemType.PRINT));
            }
            if (!sa.isUnsureValue(ShareStyleAttributes.FONT_ITALIC) && sa.isItalic())
            {
                sb.Append("  ");
                sb.Append(ResManager.LoadKDString("倾斜", "002024030007042", SubSystemType.PRINT));
            }
            return sb.ToString();
        }

        private void syncCtrlEnabled()
        {
            // The spinner follows the check box only when the check box is both checked and
            // enabled; PrepareCtrlValue later applies its own enable rule on top of this.
            bool enabled = this.chkDivideChar.Checked && this.chkDivideChar.Enabled;
            this.nudDivideChar.Enabled = enabled;
        }

        private void InitControlText()
        {
            // All visible captions come from the resource manager; keys are shared where the same
            // word appears twice, such as the fill-cell group and its check box.
            checkBoxUseStretchInPdfExport.Text = ResManager.LoadKDString("套打导出对齐", "002024000009743", SubSystemType.PRINT);
            label3.Text = ResManager.LoadKDString("显示位置", "002024030028210", SubSystemType.PRINT);
            label2.Text = ResManager.LoadKDString("语言", "002425030019693", SubSystemType.PRINT);
            label1.Text = ResManager.LoadKDString("图层", "002024030007045", SubSystemType.PRINT);
            lblBackColor.Text = ResManager.LoadKDString("背景颜色", "002024030007048", SubSystemType.PRINT);
            lblForeColor.Text = ResManager.LoadKDString("前景颜色", "002024030007051", SubSystemType.PRINT);
            chkShrinkText.Text = ResManager.LoadKDString("自动缩小", "002024030007054", SubSystemType.PRINT);
            chkWrapText.Text = ResManager.LoadKDString("自动换行", "002024030007057", SubSystemType.PRINT);
            lblVAlign.Text = ResManager.LoadKDString("垂直对齐", "002024030007060", SubSystemType.PRINT);
            lblHAlign.Text = ResManager.LoadKDString("水平对齐", "002024030007063", SubSystemType.PRINT);
            lblFont.Text = ResManager.LoadKDString("字体", "002024030007066", SubSystemType.PRINT);
            gbDivideChar.Text = ResManager.LoadKDString("填格", "002024030007069", SubSystemType.PRINT);
            lbLineSize.Text = ResManager.LoadKDString("加粗大小", "002024000003953", SubSystemType.PRINT);
            chkBoldSplitLine.Text = ResManager.LoadKDString("加粗分隔线(逗号隔开)", "002024000003966", SubSystemType.PRINT);
            btnOtherLine.Text = ResManager.LoadKDString("其他", "002024030007072", SubSystemType.PRINT);
            btnDecimalLine.Text = ResManager.LoadKDString("小数位", "002024030007075", SubSystemType.PRINT);
            btnThousandLine.Text = ResManager.LoadKDString("千分位", "002024030007078", SubSystemType.PRINT);
            chkShowDivideLine.Text = ResManager.LoadKDString("显示分隔线", "002024030007081", SubSystemType.PRINT);
            lblDivideCharNumber.Text = ResManager.LoadKDString("填格数", "002024030007084", SubSystemType.PRINT);
            chkDivideChar.Text = ResManager.LoadKDString("填格", "002024030007069", SubSystemType.PRINT);
            this.gbPreview.Text = ResManager.LoadKDString("预览", "002024030007087", SubSystemType.PRINT);
            this.labelWrapWord.Text = ResManager.LoadKDString("换行算法", "002024030033147", SubSystemType.PRINT);

            this.labelBottomMargin.Text = ResManager.LoadKDString("控件下方留白高度", "002024030035001", SubSystemType.PRINT);

            this.chkShowFirstZero.Text = ResManager.LoadKDString("显示首0", "002425030031876", SubSystemType.PRINT);

            this.labelShrinkVersion.Text = ResManager.LoadKDString("缩小算法版本", "002024000013900", SubSystemType.PRINT);
            this.labelRotationAngle.Text = ResManager.LoadKDString("顺时针旋转", "002024000008876", SubSystemType.PRINT);

            //默认行距与字距
            this.lbLineHeight.Text = ResManager.LoadKDString("行距（仅客户端打印）", "002024000008723", SubSystemType.PRINT);
            this.lbCharPitch.Text = ResManager.LoadKDString("字距（仅客户端打印）", "002024000008722", SubSystemType.PRINT);
        }

        /// <summary>
        /// Designer layout. The gbCommon group sits at the top, gbDivideChar under it at y 286, and
        /// gbPreview fills the rest. Handlers for chkDivideChar and chkShowDivideLine are not
        /// attached here; PrepareCtrlValue attaches them after loading the values.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbCommon = new System.Windows.Forms.GroupBox();
            this.cmbShrinkVersion = new System.Windows.Forms.ComboBox();
            this.labelShrinkVersion = new System.Windows.Forms.Label();
            this.numericUpDownBottomMargin = new System.Windows.Forms.NumericUpDown();
            this.labelBottomMargin = new System.Windows.Forms.Label();
            this.cmbWrapWord = new System.Windows.Forms.ComboBox();
            this.labelWrapWord = new System.Windows.Forms.Label();
            this.nudRotationAngle = new System.Windows.Forms.NumericUpDown();
            this.labelRotationAngle = new System.Windows.Forms.Label();
            this.checkBoxUseStretchInPdfExport = new System.Windows.Forms.CheckBox();
            this.cmbPosition = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbLanguage = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbLayer = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnBackColor = new System.Windows.Forms.Button();
            this.txtBackColor = new System.Windows.Forms.TextBox();
            this.lblBackColor = new System.Windows.Forms.Label();
            this.btnForeColor = new System.Windows.Forms.Button();
            this.txtForeColor = new System.Windows.Forms.TextBox();
            this.lblForeColor = new System.Windows.Forms.Label();
            this.chkShrinkText = new System.Windows.Forms.CheckBox();
            this.chkWrapText = new System.Windows.Forms.CheckBox();
            this.cmbVAlign = new System.Windows.Forms.ComboBox();
            this.lblVAlign = new System.Windows.Forms.Label();
            this.cmbHAlign = new System.Windows.Forms.ComboBox();
            this.lblHAlign = new System.Windows.Forms.Label();
            this.btnFont = new System.Windows.Forms.Button();
            this.txtFont = new System.Windows.Forms.TextBox();
            this.lblFont = new System.Windows.Forms.Label();
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.fontDialog = new System.Windows.Forms.FontDialog();
            this.gbDivideChar = new System.Windows.Forms.GroupBox();
            this.tbSplitBoldLines = new System.Windows.Forms.TextBox();
            this.lbLineSize = new System.Windows.Forms.Label();
            this.nudLineBoldSize = new System.Windows.Forms.NumericUpDown();
            this.chkShowFirstZero = new System.Windows.Forms.CheckBox();
            this.chkBoldSplitLine = new System.Windows.Forms.CheckBox();
            this.btnOtherLine = new System.Windows.Forms.Button();
            this.btnDecimalLine = new System.Windows.Forms.Button();
            this.btnThousandLine = new System.Windows.Forms.Button();
            this.chkShowDivideLine = new System.Windows.Forms.CheckBox();
            this.nudDivideChar = new System.Windows.Forms.NumericUpDown();
            this.lblDivideCharNumber = new System.Windows.Forms.Label();
            this.chkDivideChar = new System.Windows.Forms.CheckBox();
            this.lbLineHeight = new System.Windows.Forms.Label();
            this.cmbLineHeight = new System.Windows.Forms.ComboBox();
            this.nudLineHeight = new System.Windows.Forms.NumericUpDown();
            this.lbCharPitch = new System.Windows.Forms.Label();
            this.cmbCharPitch = new System.Windows.Forms.ComboBox();
            this.nudCharPitch = new System.Windows.Forms.NumericUpDown();
            this.gbPreview = new System.Windows.Forms.GroupBox();
            this.pnlPreview = new System.Windows.Forms.Panel();
            this.gbCommon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBottomMargin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRotationAngle)).BeginInit();
            this.gbDivideChar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudLineBoldSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDivideChar)).BeginInit();
            this.gbPreview.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbCommon
            // 
            this.gbCommon.Controls.Add(this.cmbShrinkVersion);
            this.gbCommon.Controls.Add(this.labelShrinkVersion);
            this.gbCommon.Controls.Add(this.numericUpDownBottomMargin);
            this.gbCommon.Controls.Add(this.labelBottomMargin);
            this.gbCommon.Controls.Add(this.cmbWrapWord);
            this.gbCommon.Controls.Add(this.labelWrapWord);
            this.gbCommon.Controls.Add(this.nudRotationAngle);
            this.gbCommon.Controls.Add(this.labelRotationAngle);
            this.gbCommon.Controls.Add(this.checkBoxUseStretchInPdfExport);
            this.gbCommon.Controls.Add(this.cmbPosition);
            this.gbCommon.Controls.Add(this.label3);
            this.gbCommon.Controls.Add(this.cmbLanguage);
            this.gbCommon.Controls.Add(this.label2);
            this.gbCommon.Controls.Add(this.cmbLayer);
            this.gbCommon.Controls.Add(this.label1);
            this.gbCommon.Controls.Add(this.btnBackColor);
            this.gbCommon.Controls.Add(this.txtBackColor);
            this.gbCommon.Controls.Add(this.lblBackColor);
            this.gbCommon.Controls.Add(this.btnForeColor);
            this.gbCommon.Controls.Add(this.txtForeColor);
            this.gbCommon.Controls.Add(this.lblForeColor);
            this.gbCommon.Controls.Add(this.chkShrinkText);
            this.gbCommon.Controls.Add(this.chkWrapText);
            this.gbCommon.Controls.Add(this.cmbVAlign);
            this.gbCommon.Controls.Add(this.lblVAlign);
            this.gbCommon.Controls.Add(this.cmbHAlign);
            this.gbCommon.Controls.Add(this.lblHAlign);
            this.gbCommon.Controls.Add(this.btnFont);
            this.gbCommon.Controls.Add(this.txtFont);
            this.gbCommon.Controls.Add(this.lblFont);
            this.gbCommon.Controls.Add(this.lbLineHeight);
            this.gbCommon.Controls.Add(this.cmbLineHeight);
            this.gbCommon.Controls.Add(this.nudLineHeight);
            this.gbCommon.Controls.Add(this.lbCharPitch);
            this.gbCommon.Controls.Add(this.cmbCharPitch);
            this.gbCommon.Controls.Add(this.nudCharPitch);
            this.gbCommon.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbCommon.Location = new System.Drawing.Point(0, 0);
            this.gbCommon.Name = "gbCommon";
            this.gbCommon.Size = new System.Drawing.Size(700, 286);
            this.gbCommon.TabIndex = 0;
            this.gbCommon.TabStop = false;
            // 
            // cmbShrinkVersion
            // 
            this.cmbShrinkVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbShrinkVersion.FormattingEnabled = true;
            this.cmbShrinkVersion.Location = new System.Drawing.Point(462, 205);
            this.cmbShrinkVersion.Name = "cmbShrinkVersion";
            this.cmbShrinkVersion.Size = new System.Drawing.Size(86, 22);
            this.cmbShrinkVersion.TabIndex = 32;
            // 
            // labelShrinkVersion
            // 
            this.labelShrinkVersion.AutoSize = true;
            this.labelShrinkVersion.Location = new System.Drawing.Point(290, 209);
            this.labelShrinkVersion.Name = "labelShrinkVersion";
            this.labelShrinkVersion.Size = new System.Drawing.Size(104, 14);
            this.labelShrinkVersion.TabIndex = 31;
            this.labelShrinkVersion.Text = "labelShrinkVersion";
            // 
            // numericUpDownBottomMargin
            // 
            this.numericUpDownBottomMargin.Location = new System.Drawing.Point(495, 178);
            this.numericUpDownBottomMargin.Name = "numericUpDownBottomMargin";
            this.numericUpDownBottomMargin.Size = new System.Drawing.Size(52, 22);
            this.numericUpDownBottomMargin.TabIndex = 30;
            // 
            // labelBottomMargin
            // 
            this.labelBottomMargin.AutoSize = true;
            this.labelBottomMargin.Location = new System.Drawing.Point(290, 183);
            this.labelBottomMargin.Name = "labelBottomMargin";
            this.labelBottomMargin.Size = new System.Drawing.Size(107, 14);
            this.labelBottomMargin.TabIndex = 29;
            this.labelBottomMargin.Text = "labelBottomMargin";
            // 
            // cmbWrapWord
            // 
            this.cmbWrapWord.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWrapWord.FormattingEnabled = true;
            this.cmbWrapWord.Location = new System.Drawing.Point(462, 152);
            this.cmbWrapWord.Name = "cmbWrapWord";
            this.cmbWrapWord.Size = new System.Drawing.Size(86, 22);
            this.cmbWrapWord.TabIndex = 28;
            this.cmbWrapWord.SelectedIndexChanged += new System.EventHandler(this.cmbWrapWord_SelectedIndexChanged);
            // 
            // labelWrapWord
            // 
            this.labelWrapWord.AutoSize = true;
            this.labelWrapWord.Location = new System.Drawing.Point(290, 157);
            this.labelWrapWord.Name = "labelWrapWord";
            this.labelWrapWord.Size = new System.Drawing.Size(90, 14);
            this.labelWrapWord.TabIndex = 27;
            this.labelWrapWord.Text = "labelWrapWord";
            // 
            // nudRotationAngle
            // 
            this.nudRotationAngle.Location = new System.Drawing.Point(219, 205);
            this.nudRotationAngle.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            this.nudRotationAngle.Name = "nudRotationAngle";
            this.nudRotationAngle.Size = new System.Drawing.Size(52, 22);
            this.nudRotationAngle.TabIndex = 23;
            this.nudRotationAngle.ValueChanged += new System.EventHandler(this.nudRotationAngle_DataChanged);
            // 
            // labelRotationAngle
            // 
            this.labelRotationAngle.AutoSize = true;
            this.labelRotationAngle.Location = new System.Drawing.Point(17, 209);
            this.labelRotationAngle.Name = "labelRotationAngle";
            this.labelRotationAngle.Size = new System.Drawing.Size(108, 14);
            this.labelRotationAngle.TabIndex = 22;
            this.labelRotationAngle.Text = "labelRotationAngle";
            // 
            // checkBoxUseStretchInPdfExport
            // 
            this.checkBoxUseStretchInPdfExport.AutoSize = true;
            this.checkBoxUseStretchInPdfExport.Location = new System.Drawing.Point(17, 182);
            this.checkBoxUseStretchInPdfExport.Name = "checkBoxUseStretchInPdfExport";
            this.checkBoxUseStretchInPdfExport.Size = new System.Drawing.Size(204, 18);
            this.checkBoxUseStretchInPdfExport.TabIndex = 26;
            this.checkBoxUseStretchInPdfExport.Text = "checkBoxUseStretchInPdfExport";
            this.checkBoxUseStretchInPdfExport.UseVisualStyleBackColor = true;
            // 
            // cmbPosition
            // 
            this.cmbPosition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPosition.FormattingEnabled = true;
            this.cmbPosition.Location = new System.Drawing.Point(411, 180);
            this.cmbPosition.Name = "cmbPosition";
            this.cmbPosition.Size = new System.Drawing.Size(137, 22);
            this.cmbPosition.TabIndex = 25;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(283, 160);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(73, 14);
            this.label3.TabIndex = 24;
            this.label3.Text = "labelPosition";
            // 
            // cmbLanguage
            // 
            this.cmbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLanguage.FormattingEnabled = true;
            this.cmbLanguage.Location = new System.Drawing.Point(128, 75);
            this.cmbLanguage.Name = "cmbLanguage";
            this.cmbLanguage.Size = new System.Drawing.Size(155, 22);
            this.cmbLanguage.TabIndex = 21;
            this.cmbLanguage.SelectedIndexChanged += new System.EventHandler(this.cmbLanguage_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 79);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(84, 14);
            this.label2.TabIndex = 20;
            this.label2.Text = "labelLanguage";
            // 
            // cmbLayer
            // 
            this.cmbLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLayer.FormattingEnabled = true;
            this.cmbLayer.Location = new System.Drawing.Point(411, 75);
            this.cmbLayer.Name = "cmbLayer";
            this.cmbLayer.Size = new System.Drawing.Size(137, 22);
            this.cmbLayer.TabIndex = 19;
            this.cmbLayer.SelectedIndexChanged += new System.EventHandler(this.cmbLayer_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(290, 79);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 14);
            this.label1.TabIndex = 18;
            this.label1.Text = "labelLayer";
            // 
            // btnBackColor
            // 
            this.btnBackColor.Location = new System.Drawing.Point(517, 42);
            this.btnBackColor.Name = "btnBackColor";
            this.btnBackColor.Size = new System.Drawing.Size(36, 27);
            this.btnBackColor.TabIndex = 17;
            this.btnBackColor.Text = "...";
            this.btnBackColor.UseVisualStyleBackColor = true;
            this.btnBackColor.Click += new System.EventHandler(this.btnBackColor_Click);
            // 
            // txtBackColor
            // 
            this.txtBackColor.Location = new System.Drawing.Point(411, 44);
            this.txtBackColor.Name = "txtBackColor";
            this.txtBackColor.ReadOnly = true;
            this.txtBackColor.Size = new System.Drawing.Size(100, 22);
            this.txtBackColor.TabIndex = 16;
            // 
            // lblBackColor
            // 
            this.lblBackColor.AutoSize = true;
            this.lblBackColor.Location = new System.Drawing.Point(290, 48);
            this.lblBackColor.Name = "lblBackColor";
            this.lblBackColor.Size = new System.Drawing.Size(70, 14);
            this.lblBackColor.TabIndex = 15;
            this.lblBackColor.Text = "lblBackColor";
            // 
            // btnForeColor
            // 
            this.btnForeColor.Location = new System.Drawing.Point(236, 42);
            this.btnForeColor.Name = "btnForeColor";
            this.btnForeColor.Size = new System.Drawing.Size(47, 27);
            this.btnForeColor.TabIndex = 14;
            this.btnForeColor.Text = "...";
            this.btnForeColor.UseVisualStyleBackColor = true;
            this.btnForeColor.Click += new System.EventHandler(this.btnForeColor_Click);
            // 
            // txtForeColor
            // 
            this.txtForeColor.Location = new System.Drawing.Point(128, 44);
            this.txtForeColor.Name = "txtForeColor";
            this.txtForeColor.ReadOnly = true;
            this.txtForeColor.Size = new System.Drawing.Size(105, 22);
            this.txtForeColor.TabIndex = 13;
            // 
            // lblForeColor
            // 
            this.lblForeColor.AutoSize = true;
            this.lblForeColor.Location = new System.Drawing.Point(15, 48);
            this.lblForeColor.Name = "lblForeColor";
            this.lblForeColor.Size = new System.Drawing.Size(69, 14);
            this.lblForeColor.TabIndex = 12;
            this.lblForeColor.Text = "lblForeColor";
            // 
            // chkShrinkText
            // 
            this.chkShrinkText.AutoSize = true;
            this.chkShrinkText.Location = new System.Drawing.Point(167, 154);
            this.chkShrinkText.Name = "chkShrinkText";
            this.chkShrinkText.Size = new System.Drawing.Size(104, 18);
            this.chkShrinkText.TabIndex = 11;
            this.chkShrinkText.Text = "chkShrinkText";
            this.chkShrinkText.UseVisualStyleBackColor = true;
            this.chkShrinkText.CheckedChanged += new System.EventHandler(this.chkShrinkText_CheckedChanged);
            // 
            // chkWrapText
            // 
            this.chkWrapText.AutoSize = true;
            this.chkWrapText.Location = new System.Drawing.Point(17, 154);
            this.chkWrapText.Name = "chkWrapText";
            this.chkWrapText.Size = new System.Drawing.Size(100, 18);
            this.chkWrapText.TabIndex = 10;
            this.chkWrapText.Text = "chkWrapText";
            this.chkWrapText.UseVisualStyleBackColor = true;
            this.chkWrapText.CheckedChanged += new System.EventHandler(this.chkWrapText_CheckedChanged);
            // 
            // cmbVAlign
            // 
            this.cmbVAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbVAlign.FormattingEnabled = true;
            this.cmbVAlign.Location = new System.Drawing.Point(128, 127);
            this.cmbVAlign.Name = "cmbVAlign";
            this.cmbVAlign.Size = new System.Drawing.Size(281, 22);
            this.cmbVAlign.TabIndex = 6;
            this.cmbVAlign.SelectedIndexChanged += new System.EventHandler(this.cmbVAlign_SelectedIndexChanged);
            // 
            // lblVAlign
            // 
            this.lblVAlign.AutoSize = true;
            this.lblVAlign.Location = new System.Drawing.Point(13, 130);
            this.lblVAlign.Name = "lblVAlign";
            this.lblVAlign.Size = new System.Drawing.Size(52, 14);
            this.lblVAlign.TabIndex = 5;
            this.lblVAlign.Text = "lblVAlign";
            // 
            // cmbHAlign
            // 
            this.cmbHAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbHAlign.FormattingEnabled = true;
            this.cmbHAlign.Location = new System.Drawing.Point(128, 102);
            this.cmbHAlign.Name = "cmbHAlign";
            this.cmbHAlign.Size = new System.Drawing.Size(281, 22);
            this.cmbHAlign.TabIndex = 4;
            this.cmbHAlign.SelectedIndexChanged += new System.EventHandler(this.cmbHAlign_SelectedIndexChanged);
            // 
            // lblHAlign
            // 
            this.lblHAlign.Location = new System.Drawing.Point(14, 107);
            this.lblHAlign.Name = "lblHAlign";
            this.lblHAlign.Size = new System.Drawing.Size(62, 14);
            this.lblHAlign.TabIndex = 3;
            this.lblHAlign.Text = "lblHAlign";
            // 
            // btnFont
            // 
            this.btnFont.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnFont.Location = new System.Drawing.Point(495, 15);
            this.btnFont.Name = "btnFont";
            this.btnFont.Size = new System.Drawing.Size(58, 27);
            this.btnFont.TabIndex = 2;
            this.btnFont.Text = "...";
            this.btnFont.UseVisualStyleBackColor = true;
            this.btnFont.Click += new System.EventHandler(this.btnFont_Click);
            // 
            // txtFont
            // 
            this.txtFont.Location = new System.Drawing.Point(83, 16);
            this.txtFont.Name = "txtFont";
            this.txtFont.ReadOnly = true;
            this.txtFont.Size = new System.Drawing.Size(410, 22);
            this.txtFont.TabIndex = 1;
            // 
            // lblFont
            // 
            this.lblFont.AutoSize = true;
            this.lblFont.Location = new System.Drawing.Point(15, 22);
            this.lblFont.Name = "lblFont";
            this.lblFont.Size = new System.Drawing.Size(43, 14);
            this.lblFont.TabIndex = 0;
            this.lblFont.Text = "lblFont";
            // 
            // fontDialog
            // 
            this.fontDialog.Color = System.Drawing.SystemColors.ControlText;
            // 
            // lbLineHeight
            // 
            this.lbLineHeight.AutoSize = true;
            this.lbLineHeight.Location = new System.Drawing.Point(15, 237);
            this.lbLineHeight.Name = "lbLineHeight";
            this.lbLineHeight.Size = new System.Drawing.Size(139, 14);
            this.lbLineHeight.TabIndex = 33;
            this.lbLineHeight.Text = "lbLineHeight(only client)";
            // 
            // cmbLineHeight
            // 
            this.cmbLineHeight.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLineHeight.FormattingEnabled = true;
            this.cmbLineHeight.Location = new System.Drawing.Point(219, 233);
            this.cmbLineHeight.Name = "cmbLineHeight";
            this.cmbLineHeight.Size = new System.Drawing.Size(86, 22);
            this.cmbLineHeight.TabIndex = 34;
            this.cmbLineHeight.SelectedIndexChanged += new System.EventHandler(this.cmbLineHeight_SelectedIndexChanged);
            // 
            // nudLineHeight
            // 
            this.nudLineHeight.Enabled = false;
            this.nudLineHeight.Location = new System.Drawing.Point(311, 233);
            this.nudLineHeight.Maximum = new decimal(100, 0, 0, false, 1);
            this.nudLineHeight.Minimum = new decimal(10, 0, 0, false, 1);
            this.nudLineHeight.Name = "nudLineHeight";
            this.nudLineHeight.Size = new System.Drawing.Size(50, 22);
            this.nudLineHeight.TabIndex = 35;
            this.nudLineHeight.Value = new decimal(10, 0, 0, false, 1);
            this.nudLineHeight.DecimalPlaces = 1;
            this.nudLineHeight.Increment = new decimal(1, 0, 0, false, 1);
            // 
            // lbCharPitch
            // 
            this.lbCharPitch.AutoSize = true;
            this.lbCharPitch.Location = new System.Drawing.Point(16, 263);
            this.lbCharPitch.Name = "lbCharPitch";
            this.lbCharPitch.Size = new System.Drawing.Size(132, 14);
            this.lbCharPitch.TabIndex = 33;
            this.lbCharPitch.Text = "lbCharPitch(only client)";
            // 
            // cmbCharPitch
            // 
            this.cmbCharPitch.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCharPitch.FormattingEnabled = true;
            this.cmbCharPitch.Location = new System.Drawing.Point(219, 259);
            this.cmbCharPitch.Name = "cmbCharPitch";
            this.cmbCharPitch.Size = new System.Drawing.Size(86, 22);
            this.cmbCharPitch.TabIndex = 34;
            this.cmbCharPitch.SelectedIndexChanged += new System.EventHandler(this.cmbCharPitch_SelectedIndexChanged);
            // 
            // nudCharPitch
            // 
            this.nudCharPitch.Enabled = false;
            this.nudCharPitch.Location = new System.Drawing.Point(311, 258);
            this.nudCharPitch.Maximum = new decimal(100, 0, 0, false, 1);
            this.nudCharPitch.Minimum = new decimal(10, 0, 0, false, 1);
            this.nudCharPitch.Name = "nudCharPitch";
            this.nudCharPitch.Size = new System.Drawing.Size(50, 22);
            this.nudCharPitch.TabIndex = 35;
            this.nudCharPitch.Value = new decimal(10, 0, 0, false, 1);
            this.nudCharPitch.DecimalPlaces = 1;
            this.nudCharPitch.Increment = new decimal(1, 0, 0, false, 1);
            // 
            // gbDivideChar
            // 
            this.gbDivideChar.Controls.Add(this.tbSplitBoldLines);
            this.gbDivideChar.Controls.Add(this.lbLineSize);
            this.gbDivideChar.Controls.Add(this.nudLineBoldSize);
            this.gbDivideChar.Controls.Add(this.chkShowFirstZero);
            this.gbDivideChar.Controls.Add(this.chkBoldSplitLine);
            this.gbDivideChar.Controls.Add(this.btnOtherLine);
            this.gbDivideChar.Controls.Add(this.btnDecimalLine);
            this.gbDivideChar.Controls.Add(this.btnThousandLine);
            this.gbDivideChar.Controls.Add(this.chkShowDivideLine);
            this.gbDivideChar.Controls.Add(this.nudDivideChar);
            this.gbDivideChar.Controls.Add(this.lblDivideCharNumber);
            this.gbDivideChar.Controls.Add(this.chkDivideChar);
            this.gbDivideChar.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbDivideChar.Location = new System.Drawing.Point(0, 286);
            this.gbDivideChar.Name = "gbDivideChar";
            this.gbDivideChar.Size = new System.Drawing.Size(700, 114);
            this.gbDivideChar.TabIndex = 1;
            this.gbDivideChar.TabStop = false;
            this.gbDivideChar.Text = "gbDivideChar";
            this.gbDivideChar.Paint += new System.Windows.Forms.PaintEventHandler(this.gbDivideChar_Paint);
            // 
            // tbSplitBoldLines
            // 
            this.tbSplitBoldLines.Location = new System.Drawing.Point(183, 46);
            this.tbSplitBoldLines.Name = "tbSplitBoldLines";
            this.tbSplitBoldLines.Size = new System.Drawing.Size(100, 22);
            this.tbSplitBoldLines.TabIndex = 23;
            // 
            // lbLineSize
            // 
            this.lbLineSize.AutoSize = true;
            this.lbLineSize.Location = new System.Drawing.Point(410, 20);
            this.lbLineSize.Name = "lbLineSize";
            this.lbLineSize.Size = new System.Drawing.Size(59, 14);
            this.lbLineSize.TabIndex = 19;
            this.lbLineSize.Text = "lbLineSize";
            // 
            // nudLineBoldSize
            // 
            this.nudLineBoldSize.Enabled = false;
            this.nudLineBoldSize.Location = new System.Drawing.Point(500, 20);
            this.nudLineBoldSize.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.nudLineBoldSize.Name = "nudLineBoldSize";
            this.nudLineBoldSize.Size = new System.Drawing.Size(47, 22);
            this.nudLineBoldSize.TabIndex = 20;
            this.nudLineBoldSize.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // chkShowFirstZero
            // 
            this.chkShowFirstZero.AutoSize = true;
            this.chkShowFirstZero.Location = new System.Drawing.Point(413, 48);
            this.chkShowFirstZero.Name = "chkShowFirstZero";
            this.chkShowFirstZero.Size = new System.Drawing.Size(123, 18);
            this.chkShowFirstZero.TabIndex = 21;
            this.chkShowFirstZero.Text = "chkShowFirstZero";
            this.chkShowFirstZero.UseVisualStyleBackColor = true;
            // 
            // chkBoldSplitLine
            // 
            this.chkBoldSplitLine.AutoSize = true;
            this.chkBoldSplitLine.Location = new System.Drawing.Point(17, 50);
            this.chkBoldSplitLine.Name = "chkBoldSplitLine";
            this.chkBoldSplitLine.Size = new System.Drawing.Size(113, 18);
            this.chkBoldSplitLine.TabIndex = 21;
            this.chkBoldSplitLine.Text = "chkBoldSplitLine";
            this.chkBoldSplitLine.UseVisualStyleBackColor = true;
            // 
            // btnOtherLine
            // 
            this.btnOtherLine.Enabled = false;
            this.btnOtherLine.Location = new System.Drawing.Point(340, 75);
            this.btnOtherLine.Name = "btnOtherLine";
            this.btnOtherLine.Size = new System.Drawing.Size(77, 35);
            this.btnOtherLine.TabIndex = 18;
            this.btnOtherLine.Text = "btnOtherLine";
            this.btnOtherLine.UseVisualStyleBackColor = true;
            this.btnOtherLine.Click += new System.EventHandler(this.btnOtherLine_Click);
            // 
            // btnDecimalLine
            // 
            this.btnDecimalLine.Enabled = false;
            this.btnDecimalLine.Location = new System.Drawing.Point(260, 75);
            this.btnDecimalLine.Name = "btnDecimalLine";
            this.btnDecimalLine.Size = new System.Drawing.Size(77, 35);
            this.btnDecimalLine.TabIndex = 17;
            this.btnDecimalLine.Text = "btnDecimalLine";
            this.btnDecimalLine.UseVisualStyleBackColor = true;
            this.btnDecimalLine.Click += new System.EventHandler(this.btnDecimalLine_Click);
            // 
            // btnThousandLine
            // 
            this.btnThousandLine.Enabled = false;
            this.btnThousandLine.Location = new System.Drawing.Point(180, 75);
            this.btnThousandLine.Name = "btnThousandLine";
            this.btnThousandLine.Size = new System.Drawing.Size(77, 35);
            this.btnThousandLine.TabIndex = 16;
            this.btnThousandLine.Text = "btnThousandLine";
            this.btnThousandLine.UseVisualStyleBackColor = true;
            this.btnThousandLine.Click += new System.EventHandler(this.btnThousandLine_Click);
            // 
            // chkShowDivideLine
            // 
            this.chkShowDivideLine.AutoSize = true;
            this.chkShowDivideLine.Enabled = false;
            this.chkShowDivideLine.Location = new System.Drawing.Point(17, 80);
            this.chkShowDivideLine.Name = "chkShowDivideLine";
            this.chkShowDivideLine.Size = new System.Drawing.Size(130, 18);
            this.chkShowDivideLine.TabIndex = 15;
            this.chkShowDivideLine.Text = "chkShowDivideLine";
            this.chkShowDivideLine.UseVisualStyleBackColor = true;
            // 
            // nudDivideChar
            // 
            this.nudDivideChar.Enabled = false;
            this.nudDivideChar.Location = new System.Drawing.Point(280, 19);
            this.nudDivideChar.Name = "nudDivideChar";
            this.nudDivideChar.Size = new System.Drawing.Size(47, 22);
            this.nudDivideChar.TabIndex = 14;
            this.nudDivideChar.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudDivideChar.ValueChanged += new System.EventHandler(this.nudDivideChar_ValueChanged);
            // 
            // lblDivideCharNumber
            // 
            this.lblDivideCharNumber.Location = new System.Drawing.Point(180, 21);
            this.lblDivideCharNumber.Name = "lblDivideCharNumber";
            this.lblDivideCharNumber.Size = new System.Drawing.Size(86, 14);
            this.lblDivideCharNumber.TabIndex = 13;
            this.lblDivideCharNumber.Text = "lblDivideCharNumber";
            this.lblDivideCharNumber.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // chkDivideChar
            // 
            this.chkDivideChar.AutoSize = true;
            this.chkDivideChar.Location = new System.Drawing.Point(17, 20);
            this.chkDivideChar.Name = "chkDivideChar";
            this.chkDivideChar.Size = new System.Drawing.Size(101, 18);
            this.chkDivideChar.TabIndex = 11;
            this.chkDivideChar.Text = "chkDivideChar";
            this.chkDivideChar.UseVisualStyleBackColor = true;
            // 
            // gbPreview
            // 
            this.gbPreview.Controls.Add(this.pnlPreview);
            this.gbPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbPreview.Location = new System.Drawing.Point(0, 400);
            this.gbPreview.Name = "gbPreview";
            this.gbPreview.Size = new System.Drawing.Size(700, 0);
            this.gbPreview.TabIndex = 2;
            this.gbPreview.TabStop = false;
            this.gbPreview.Text = "gbPreview";
            // 
            // pnlPreview
            // 
            this.pnlPreview.BackColor = System.Drawing.SystemColors.Control;
            this.pnlPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlPreview.Location = new System.Drawing.Point(3, 18);
            this.pnlPreview.Name = "pnlPreview";
            this.pnlPreview.Size = new System.Drawing.Size(694, 0);
            this.pnlPreview.TabIndex = 0;
            this.pnlPreview.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlPreview_Paint);
            // 
            // PanelStyle
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.Controls.Add(this.gbPreview);
            this.Controls.Add(this.gbDivideChar);
            this.Controls.Add(this.gbCommon);
            this.Name = "PanelStyle";
            this.gbCommon.ResumeLayout(false);
            this.gbCommon.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBottomMargin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRotationAngle)).EndInit();
            this.gbDivideChar.ResumeLayout(false);
            this.gbDivideChar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudLineBoldSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDivideChar)).EndInit();
            this.gbPreview.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        //控件下方首行留白属性
        private void InitBottomMargin(AbstractElement element)
        {
            // The margin row is hidden entirely when there is no AbstractElement or the property
            // does not apply to it.
            var abselement = element;
            if (abselement == null || !this.bottomMarginProperty.BuildProperty(abselement))
            {
                this.labelBottomMargin.Visible = false;
                this.numericUpDownBottomMargin.Visible = false;
                return;
            }
            this.labelBottomMargin.Visible = true;
            this.numericUpDownBottomMargin.Visible = true;
            this.numericUpDownBottomMargin.Minimum = 0;
            // The limits are reset on every load, so a maximum raised for one element does not
            // carry over as the starting point for the next.
            this.numericUpDownBottomMargin.Maximum = (decimal)BottomMarginProperty.Design_Max;
            var v = Convert.ToInt32(this.bottomMarginProperty.GetValue(element));
            if (v > numericUpDownBottomMargin.Maximum)
            {
                // 之前保存的值大于上限时打开会出错，因此动态改变上限为保存值
                this.numericUpDownBottomMargin.Maximum = v;
            }
            // Value must lie inside Minimum..Maximum or NumericUpDown throws, which is why it is
            // assigned only after the maximum has been adjusted.
            this.numericUpDownBottomMargin.Value = v;
        }

        //收缩算法版本属性
        private void InitShrinkVersion(AbstractElement element)
        {
            // When the property does not apply, the combo keeps whatever selection it had;
            // visibility is handled separately in PrepareCtrlValue.
            if (!this.shrinkVerProperty.BuildProperty(element))
                return;
            var v = ObjectUtils.Object2String(shrinkVerProperty.GetValue(element));
            // Starting from -1 means a stored value with no matching item shows an empty
            // selection.
            this.cmbShrinkVersion.SelectedIndex = -1;
            //为兼容X8.1的套打模板，还原默认值为原始算法
            if (v == "0" && element.IsNewCreate)
            {
                // Example: a newly created element whose stored value is "0" is shown with version
                // "2" selected; once saved, IsNewCreate becomes false and the stored value is
                // shown as-is.
                v = "2";
            }
            // Items are matched on their value string, case-insensitively, and non-BindingItem
            // entries are skipped.
            for (int i = 0, len = this.cmbShrinkVersion.Items.Count; i < len; i++)
            {
                var ctrlvalue = cmbShrinkVersion.Items[i] as BindingItem;
                if (ctrlvalue == null)
                {
                    continue;
                }
                if (v.Equals(ctrlvalue.value, StringComparison.OrdinalIgnoreCase))
                {
                    this.cmbShrinkVersion.SelectedIndex = i;
                    break;
                }
            }
        }

        private void UpdateShrinkVersion(AbstractElement element)
        {
            if (!this.shrinkVerProperty.BuildProperty(element))
                return;
            // No selection, or the blank item whose value does not parse, leaves v at 0, so 0 is
            // stored.
            var ctrlvalue = cmbShrinkVersion.SelectedItem as BindingItem;
            int v = 0;
            if (ctrlvalue != null)
            {
                int.TryParse(ctrlvalue.value, out v);
            }
            this.shrinkVerProperty.SetValue(element, v);
        }

        private void SetBottomMargin(AbstractElement element)
        {
            var abselement = element;
            if (abselement == null || !this.bottomMarginProperty.BuildProperty(abselement))
                return;
            if (!this.numericUpDownBottomMargin.Enabled)
                this.bottomMarginProperty.SetValue(element, null);

            // When wrapping is off, EnableChkStretchByChkWrap has already forced the spinner to 0,
            // so 0 is what gets stored.
            bottomMarginProperty.SetValue(element, this.numericUpDownBottomMargin.Value);
        }

        //输出位置
        private void cmbPosition_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindingItem item = cmbPosition.SelectedItem as BindingItem;
            if (item == null)
            {
                _saModified.setOutputPos("");
                return;
            }
            _saModified.setOutputPos(item.value);
        }

        /// <summary>
        /// Opens a modal dialog seeded from the working divide model for one line position. Only an
        /// OK result writes pen, line style and color back into _divideModel and repaints; Cancel
        /// leaves the model unchanged.
        /// </summary>
        private void showLinePane(Position position, string title)
        {
            SimpleDialog _dialogStyle = new SimpleDialog();
            // The caption is the clicking button's text followed by a localized suffix, so each
            // position gets its own title.
            _dialogStyle.Text = title + ResManager.LoadKDString("分隔线样式", "002024030007090", SubSystemType.PRINT);
            _dialogStyle.Size = new System.Drawing.Size(170, 380);

            LineSupplyCtrl _fillCtrl = new LineSupplyCtrl();
            _fillCtrl.Location = new System.Drawing.Point(0, 0);
            _fillCtrl.Size = new System.Drawing.Size(150, 320);

            _fillCtrl.showValue(_divideModel.getSSA(), position);
            _dialogStyle.AddUserControls(_fillCtrl);
            DialogResult dr = _dialogStyle.ShowDialog();
            if (dr == DialogResult.OK)
            {
                _divideModel.SetLinesStyle(position, _fillCtrl.getPenStyle(), _fillCtrl.getLineStyle(), _fillCtrl.getLineColor());
                pnlPreview.Refresh();
            }

        }

        #endregion

        #region implement from abstract class and interface
        /// <summary>
        /// paint the preview sample
        /// </summary>
        /// <param name="g"></param>
        /// <param name="rect"></param>
        /// <param name="element"></param>
        private void PaintPreviewText(Graphics g, Rectangle rect, object element)
        {
            // The preview is drawn from a Style built from the working attributes, so unsaved
            // edits show immediately.
            Style _style = Styles.getStyle(_saModified);
            Color color = Color.White;
            // Background falls back to white when the colour is unsure or transparent, so the
            // sample text always has a visible backdrop.
            if (_style.isUnsureValue(ShareStyleAttributes.BACKGROUND_COLOR))
            {
                color = Color.White;
            }
            else
            {
                if (_style.getBackground().Equals(Color.Transparent))
                {
                    color = Color.White;
                }
                else
                {
                    color = _style.getBackground();
                }
            }
            // Round-tripping through an HTML colour string yields a named or #RRGGBB colour, so
            // for unnamed colours any alpha part is dropped and the fill is opaque.
            string htmlColor = ColorTranslator.ToHtml(color);
            using (SolidBrush b = new SolidBrush(ColorTranslator.FromHtml(htmlColor)))
            {
                g.FillRectangle(b, rect);
            }

            // Sample text is drawn only when every listed font and layout attribute is shared by
            // the selection; a mixed selection whose fonts differ shows the background alone.
            if (!_style.isUnsureValue(ShareStyleAttributes.FONT_COLOR) &&
                !_style.isUnsureValue(ShareStyleAttributes.FONT_STRIKETHROUGH) &&
                !_style.isUnsureValue(ShareStyleAttributes.FONT_UNDERLINE) &&
                !_style.isUnsureValue(ShareStyleAttributes.FONT_NAME) &&
                !_style.isUnsureValue(ShareStyleAttributes.FONT_SIZE) &&
                !_style.isUnsureValue(ShareStyleAttributes.FONT_BOLD) &&
                !_style.isUnsureValue(ShareStyleAttributes.FONT_ITALIC) &&
                !_style.isUnsureValue(ShareStyleAttributes.HORIZONTAL_ALIGN) &&
                !_style.isUnsureValue(ShareStyleAttributes.VERTICAL_ALIGN) &&
                !_style.isUnsureValue(ShareStyleAttributes.SHRINK_TEXT) &&                
                !_style.isUnsureValue(ShareStyleAttributes.WRAP_TEXT)
                )
            {
                IDivideCharacterSupport _cs = element as IDivideCharacterSupport;
                if (_cs != null)
                {
                    // For fill-cell elements the text is drawn only when there are no fill cells,
                    // or when the left border line style is known. Example: 3 fill cells with an
                    // unsure left border draws nothing.
                    if (_cs.GetDivideCharNums() < 1 ||
                        !_style.isUnsureValue(ShareStyleAttributes.BORDER_LEFT_LINESTYLE))
                    {
                        R1PrintStringRender.GetInstance().DrawText(
                        g,
                        rect,
                        ResManager.LoadKDString("示例BOS 帮助顾客成功", "002024030007093", SubSystemType.PRINT),
                        _style, _cs);
                    }                    
                }
                else
                {

                    // Elements without fill-cell support are passed to the renderer as plain
                    // objects.
                    R1PrintStringRender.GetInstance().DrawText(
                        g,
                        rect,
                        ResManager.LoadKDString("示例BOS 帮助顾客成功", "002024030007093", SubSystemType.PRINT),
                        _style, element);
                }
            }
        }
        #endregion

        #region implement from interface IPropertyPanel
        /// <summary>
        /// implement from IPropertyPanel
        /// </summary>
        public override string GetTitle()
        {
            // Tab title shown for this page.
            return ResManager.LoadKDString("样式", "002024030007096", SubSystemType.PRINT);
        }

        /// <summary>
        /// implement from IPropertyPanel
        /// </summary>
        public override Kingdee.BOS.NotePrinting.Ctrl.Common.KDPanel GetPanel()
        {
            // The panel is its own control, so the host embeds this instance directly.
            return this;
        }
        #endregion

        #region implement from abstract class AbstractPropertyPanel

        /// <summary>
        /// Also runs while PrepareCtrlValue assigns Checked (when the value changes), so loading
        /// can write the same value into _saModified after its dirty flags were cleared.
        /// </summary>
        private void chkWrapText_CheckedChanged(object sender, EventArgs e)
        {
            _saModified.setWrapText(chkWrapText.Checked);
            pnlPreview.Refresh();

            //只有点选自动换行的时候 允许选择套打导出对齐
            EnableChkStretchByChkWrap();
        }

        /// <summary>
        /// Shrinking forces single line and character spacing and locks both lists. Selecting index
        /// 0 triggers their handlers, which set both spinners to 1.0 and disable them.
        /// </summary>
        private void chkShrinkText_CheckedChanged(object sender, EventArgs e)
        {
            _saModified.setShrinkText(chkShrinkText.Checked);
            pnlPreview.Refresh();
            if (chkShrinkText.Checked)
            {
                this.cmbLineHeight.SelectedIndex = 0;
                this.cmbLineHeight.Enabled = false;
                this.cmbCharPitch.SelectedIndex = 0;
                this.cmbCharPitch.Enabled = false;
            }
            else
            {
                this.cmbLineHeight.Enabled = true;
                this.cmbCharPitch.Enabled = true;
            }

        }

        /// <summary>
        /// Refresh invalidates the whole panel, so the clip rectangle here normally covers the full
        /// preview area.
        /// </summary>
        private void pnlPreview_Paint(object sender, PaintEventArgs e)
        {
            PaintPreviewText(e.Graphics, e.ClipRectangle, m_Element);
        }

        /// <summary>
        /// now only one element change style at one time
        /// </summary>
        /// <param name="eps">element path information belong this element</param>
        public override void PrepareCtrlValue(ElementPath[] eps)
        {
            // Visibility and most enable rules are decided from the first path's element only;
            // later paths only affect the fill-cell checks and the style mix.
            IElement element = (IElement)eps[0].getLastPathComponent();
            m_Element = element;
            // The output-position row is hidden on every call.
            this.cmbPosition.Visible = false;
            this.label3.Visible = false;
            // The stretch-export box appears for cells and any AbstractTextObject, while the wrap
            // and shrink lists below test for TextObject specifically.
            if (m_Element is AbstractCell || m_Element is AbstractTextObject)
            {
                //只有自动换行的cell和textobjet才显示换行导出对齐控件           
                this.checkBoxUseStretchInPdfExport.Visible = true;
                this.checkBoxUseStretchInPdfExport.Enabled = true;
            }
            else
            {
                this.checkBoxUseStretchInPdfExport.Visible = false;
                this.checkBoxUseStretchInPdfExport.Enabled = false;
            }
            //换行算法
            bool suportAutoWrap = m_Element is AbstractCell || m_Element is TextObject;
            this.labelWrapWord.Visible = suportAutoWrap;
            this.labelShrinkVersion.Visible = suportAutoWrap;
            this.cmbWrapWord.Visible = suportAutoWrap;
            this.cmbWrapWord.Enabled = suportAutoWrap;
            this.cmbShrinkVersion.Visible = suportAutoWrap;
            this.cmbShrinkVersion.Enabled = suportAutoWrap;
            // Rotation starts visible and is hidden again below unless the element is a TextObject
            // placed directly on the page and the server supports it.
            this.labelRotationAngle.Visible = true;
            this.nudRotationAngle.Visible = true;
            this.nudRotationAngle.Enabled = true;
            //插件版本已经支持
            if (CloudIDEUtils.IsCompatibleServerVersion("BUILDVERKEY_20231109"))
            {
                //默认行距与字距
                this.nudLineHeight.Enabled = suportAutoWrap;
                // Spacing controls are usable only for wrap-capable elements and only when the
                // newer server-version check passes; otherwise all four stay disabled.
                this.cmbLineHeight.Enabled = suportAutoWrap;
                this.nudCharPitch.Enabled = suportAutoWrap;
                this.cmbCharPitch.Enabled = suportAutoWrap;
            }
            else
            {
                this.nudLineHeight.Enabled = false;
                this.cmbLineHeight.Enabled = false;
                this.nudCharPitch.Enabled = false;
                this.cmbCharPitch.Enabled = false;
            }
            if (m_Element is TextObject)
            {
                var textobj = m_Element as TextObject;
                //套打模板 初始化时再次赋值，这时候fixedheider还未取消，不应该显示顺时针旋转属性
                if (textobj.getParent() != null && textobj.getParent().getLastPathComponent() != null && !(textobj.getParent().getLastPathComponent() is R1PrintPage))
                {
                    // A text object whose parent path ends in something other than the page gets
                    // no rotation control.
                    this.labelRotationAngle.Visible = false;
                    this.nudRotationAngle.Visible = false;
                    this.nudRotationAngle.Enabled = false;
                }
            }
            else
            {
                this.labelRotationAngle.Visible = false;
                this.nudRotationAngle.Visible = false;
                this.nudRotationAngle.Enabled = false;
            }
            //插件版本还不支持
            if (!CloudIDEUtils.IsCompatibleServerVersion("BUILDVERKEY_20230921"))
            {
                // An older server hides rotation regardless of element type.
                this.labelRotationAngle.Visible = false;
                this.nudRotationAngle.Visible = false;
                this.nudRotationAngle.Enabled = false;
            }
            // Fill-cell count is read from the first element only.
            int divideCharNum = 0;//needn't divided initally
            bool isDivideCharSys = false;
            if (element is IDivideCharacterSupport)
            {//有可能包含不止一种控件
                // After this loop, element refers to the last path's element, not the first; all
                // later uses of element in this method work on that one.
                divideCharNum = ((IDivideCharacterSupport)element).GetDivideCharNums();
                isDivideCharSys = true;
                for (int i = 0; i < eps.Length; i++)
                {
                    element = (IElement)eps[i].getLastPathComponent();
                    if (!(element is IDivideCharacterSupport))
                    {
                        isDivideCharSys = false;
                        break;
                    }
                }
                // Example: one path gives a known fill-cell state; two paths mark it unsure even
                // if both elements support fill cells.
                if (eps.Length == 1)//如果只有一个控件，则在多选时退回的divideCharNum值也是原来值
                    _isDivideCharUnsure = false;
                else
                    _isDivideCharUnsure = true;
            }
            else
            {
                _isDivideCharUnsure = true;
            }

            if (isDivideCharSys)
            {
                this.gbDivideChar.Visible = true;
                if (_isDivideCharUnsure)
                {
                    // Handlers are detached before resetting values so the reset does not write a
                    // zero count into m_Element; the nudDivideChar handler is reattached at once,
                    // the two check-box handlers near the end of this method.
                    this.chkDivideChar.CheckedChanged -= new System.EventHandler(this.chkDivideChar_CheckedChanged);
                    this.chkShowDivideLine.CheckedChanged -= new System.EventHandler(this.chkShowDivideLine_CheckedChanged);
                    this.chkDivideChar.Checked = false;
                    this.chkShowDivideLine.Checked = false;
                    this.nudDivideChar.ValueChanged -= new System.EventHandler(this.nudDivideChar_ValueChanged);
                    this.nudDivideChar.Value = 0;
                    this.nudDivideChar.ValueChanged += new System.EventHandler(this.nudDivideChar_ValueChanged);
                    this.chkDivideChar.Enabled = false;
                }
                else
                {
                    // The thousand, decimal and other line buttons appear only for
                    // currency-capable elements.
                    if (element is ICurrencySupport)
                    {
                        btnThousandLine.Visible = true;
                        btnDecimalLine.Visible = true;
                        btnOtherLine.Visible = true;
                    }
                    else
                    {
                        btnThousandLine.Visible = false;
                        btnDecimalLine.Visible = false;
                        btnOtherLine.Visible = false;
                    }

                    // Example: a stored count of 4 checks the box and sets the spinner to 4; a
                    // count of 0 leaves it unchecked at 0.
                    chkDivideChar.Checked = (divideCharNum > 0);
                    chkDivideChar.Enabled = false;
                    nudDivideChar.Value = divideCharNum > 0 ? divideCharNum : 0;

                    // A fresh copy of the element's show-line flag and line styles, so the line
                    // dialogs edit this copy; it reaches the element through
                    // chkShowDivideLine_CheckedChanged or updateElementValue.
                    _divideModel = new DivideModel();
                    _divideModel.IsShowLine = ((IDivideCharacterSupport)element).getDivideModel().IsShowLine;
                    _divideModel.UpDataDivideLine(((IDivideCharacterSupport)element).getDivideModel().getSSA());

                    chkShowDivideLine.Checked = _divideModel.IsShowLine;
                }
                syncCtrlEnabled();
            }
            else
            {
                this.gbDivideChar.Visible = false;
                // Even without fill-cell support a model is created, so handlers that dereference
                // _divideModel always have an object.
                _divideModel = new DivideModel();
            }

            #region alter Check_Box lock state
            // Fill-cell editing is unlocked only for a single-path selection whose element is a
            // DataGridCell with no children.
            bool allSingle = false;
            if (!_isDivideCharUnsure && element is DataGridCell)
            {
                DataGridCell dataGridCell = (DataGridCell)element;
                if (dataGridCell != null && dataGridCell.getChildrenCount() < 1)
                {
                    allSingle = true;
                    for (int i = 0; i < eps.Length; i++)
                    {
                        element = (IElement)eps[i].getLastPathComponent();
                        if (!(element is DataGridCell))
                        {
                            allSingle = false;
                            break;
                        }
                        DataGridCell currcell = (DataGridCell)element;
                        if (currcell == null || currcell.getChildrenCount() > 1)
                        {
                            allSingle = false;
                            break;
                        }
                    }
                }
            }

            // This block overrides the enable state set by syncCtrlEnabled for the spinner and the
            // bold-line controls.
            if (allSingle)
            {
                this.chkDivideChar.Enabled = true;
                this.nudDivideChar.Enabled = true;
                this.chkBoldSplitLine.Enabled = true;
                this.nudLineBoldSize.Enabled = true;
                this.tbSplitBoldLines.Enabled = true;
                this.chkShowFirstZero.Enabled = true;
            }
            else
            {
                this.chkDivideChar.Enabled = false;
                this.nudDivideChar.Enabled = false;
                this.chkBoldSplitLine.Enabled = false;
                this.nudLineBoldSize.Enabled = false;
                this.tbSplitBoldLines.Enabled = false;
                this.chkShowFirstZero.Enabled = false;
            }
            #endregion
            // Dirty flags are cleared right after mixing, so updateElementValue copies only
            // attributes the user changed after this point; InitControls runs next and must
            // precede the index lookups below.
            _saModified = mixFullSa(eps);
            _saModified.clearDirtyFlag();

            // ------ begin to control ctrls value -----
            //initial language options

            InitControls();

            //font
            txtFont.Text = makeFontString(_saModified);

            //horiziontal align
            if (_saModified.isUnsureValue(ShareStyleAttributes.HORIZONTAL_ALIGN))
            {
                // Index -1 shows an empty box for a value the selection does not share.
                cmbHAlign.SelectedIndex = -1;
            }
            else
            {
                Kingdee.BOS.NotePrinting.ZENTEDEX.Style.HorizontalAlignment hzAlign = _saModified.getHorizontalAlign();
                // Items are matched on their alignment value, not their position, so the optional
                // justify items do not shift the mapping.
                for (int i = 0, len = cmbHAlign.Items.Count; i < len; i++)
                {
                    if (hzAlign == ((HAlignmentItem)cmbHAlign.Items[i]).value)
                    {
                        this.cmbHAlign.SelectedIndex = i;
                        break;
                    }
                }
            }

            //vertical align
            if (_saModified.isUnsureValue(ShareStyleAttributes.VERTICAL_ALIGN))
            {
                this.cmbVAlign.SelectedIndex = -1;
            }
            else
            {
                Kingdee.BOS.NotePrinting.ZENTEDEX.Style.VerticalAlignment vtAlign = _saModified.getVerticalAlign();
                for (int i = 0, len = cmbVAlign.Items.Count; i < len; i++)
                {
                    if (vtAlign == ((VAlignmentItem)cmbVAlign.Items[i]).value)
                    {
                        this.cmbVAlign.SelectedIndex = i;
                        break;
                    }
                }
            }

            // layer id
            if (_saModified.isUnsureValue(ShareStyleAttributes.LAYER_ID))
            {
                cmbLayer.SelectedIndex = -1;
            }
            else
            {
                string layerid = _saModified.GetLayerID();
                for (int i = 0, len = cmbLayer.Items.Count; i < len; i++)
                {
                    // Layer items are plain strings: the " " placeholder and layer ids from
                    // PrepareSupplyValue, compared with ToString.
                    if (layerid == cmbLayer.Items[i].ToString())
                    {
                        this.cmbLayer.SelectedIndex = i;
                        break;
                    }
                }
            }

            // language id
            if (_saModified.isUnsureValue(ShareStyleAttributes.LANGUAGE_ID))
            {
                cmbLanguage.SelectedIndex = -1;
            }
            else
            {
                // Matches against BindingItem values, so an empty language ID selects the blank
                // entry.
                string langID = _saModified.getLanguageID();
                for (int i = 0, len = cmbLanguage.Items.Count; i < len; i++)
                {
                    if (cmbLanguage.Items[i] != null)
                    {
                        BindingItem value = cmbLanguage.Items[i] as BindingItem;
                        if (langID == value.value)
                        {
                            cmbLanguage.SelectedIndex = i;
                            break;
                        }
                    }
                }
            }

            if (_saModified.isUnsureValue(ShareStyleAttributes.ROTATION_ANGLE))
            {
                // An unsure rotation shows 0; setting Value runs nudRotationAngle_DataChanged,
                // which writes that angle into _saModified.
                this.nudRotationAngle.Value = 0;
            }
            else
            {
                int angle = _saModified.getRotationAngle();
                this.nudRotationAngle.Value = angle;
            }
            //cmbPosition
            if (_saModified.isUnsureValue(ShareStyleAttributes.OutputPosition))
            {
                this.cmbPosition.SelectedIndex = -1;
            }
            else
            {
                // Position values are matched case-insensitively against the item values "", "0",
                // "1" and "2".
                string langPosition = _saModified.GetOutputPos();
                for (int i = 0, len = cmbPosition.Items.Count; i < len; i++)
                {
                    if (cmbPosition.Items[i] != null)
                    {
                        BindingItem value = cmbPosition.Items[i] as BindingItem;
                        if (langPosition.Equals(value.value, StringComparison.OrdinalIgnoreCase))
                        {
                            cmbPosition.SelectedIndex = i;
                            break;
                        }
                    }
                }
            }

            // fore color
            if (_saModified.isUnsureValue(ShareStyleAttributes.FONT_COLOR))
            {
                // Color.Empty resets the swatch to its default back colour, which stands for an
                // unknown colour.
                txtForeColor.BackColor = Color.Empty;
            }
            else
            {
                // The HTML round trip stores an opaque or named colour in the swatch, which
                // btnForeColor_Click later uses to seed the dialog.
                string C = ColorTranslator.ToHtml(_saModified.getFontColor());
                txtForeColor.BackColor = ColorTranslator.FromHtml(C);
            }


            //back color
            if (_saModified.isUnsureValue(ShareStyleAttributes.BACKGROUND_COLOR))
            {
                txtBackColor.BackColor = Color.Empty;
            }
            else
            {
                string C = ColorTranslator.ToHtml(_saModified.getBackground());
                txtBackColor.BackColor = ColorTranslator.FromHtml(C);
            }

            // An unsure wrap flag is shown unchecked; the stretch box and bottom margin are then
            // enabled or cleared to match.
            if (_saModified.isUnsureValue(ShareStyleAttributes.WRAP_TEXT))
            {
                chkWrapText.Checked = false;
            }
            else
            {
                chkWrapText.Checked = _saModified.isWrapText();
            }

            this.EnableChkStretchByChkWrap();

            if (_saModified.isUnsureValue(ShareStyleAttributes.SHRINK_TEXT))
            {
                chkShrinkText.Checked = false;
            }
            else
            {
                chkShrinkText.Checked = _saModified.isShrinkText();
            }
            //初始化行距
            if (chkShrinkText.Checked)
            {
                // Shrink mode overrides any stored line spacing; selecting index 0 sets the
                // spinner to 1.0 through the list's handler.
                this.cmbLineHeight.SelectedIndex = 0;
                this.cmbLineHeight.Enabled = false;
            }
            else
            {
                // An unknown spacing falls back to single spacing.
                if (_saModified.isUnsureValue(ShareStyleAttributes.LINE_SPACING))
                {
                    this.cmbLineHeight.SelectedIndex = 0;
                }
                else
                {
                    // Example: 0 or 1 selects single, 1.5 selects 1.5x, 2 selects 2x, and 1.2
                    // selects custom with the spinner at 1.2.
                    float r = _saModified.getLinespacing();
                    if (r == 1 || r == 0)
                    {
                        this.cmbLineHeight.SelectedIndex = 0;
                    }
                    else if (r == 1.5)
                    {
                        this.cmbLineHeight.SelectedIndex = 1;
                    }
                    else if (r == 2)
                    {
                        this.cmbLineHeight.SelectedIndex = 2;
                    }
                    else
                    {
                        // The index must be set before the value, because selecting custom runs a
                        // handler that resets the spinner to 1.0.
                        this.cmbLineHeight.SelectedIndex = 3;
                        this.nudLineHeight.Value = (decimal)r;
                        this.nudLineHeight.Enabled = true;
                    }
                }
            }
            //初始化字距
            if (chkShrinkText.Checked)
            {
                // Same override as for line spacing, keeping both lists at single while shrink is
                // on.
                cmbCharPitch.SelectedIndex = 0;
                cmbCharPitch.Enabled = false;
            }
            else
            {
                if (_saModified.isUnsureValue(ShareStyleAttributes.WORD_SPACING))
                {
                    cmbCharPitch.SelectedIndex = 0;
                }
                else
                {
                    // Character spacing uses the same mapping as line spacing: 0 or 1, 1.5, 2, or
                    // any other value as custom.
                    float r = _saModified.getWordspacing();
                    if (r == 1 || r == 0)
                    {
                        cmbCharPitch.SelectedIndex = 0;
                    }
                    else if (r == 1.5)
                    {
                        cmbCharPitch.SelectedIndex = 1;
                    }
                    else if (r == 2)
                    {
                        cmbCharPitch.SelectedIndex = 2;
                    }
                    else
                    {
                        // Selecting custom first enables nudCharPitch and resets it to 1.0; the
                        // stored value is then applied.
                        cmbCharPitch.SelectedIndex = 3;
                        nudCharPitch.Value = (decimal)r;
                    }
                }
            }

            // Removing before adding keeps exactly one subscription across repeated calls;
            // removing a handler that is not attached does nothing.
            this.chkDivideChar.CheckedChanged -= new System.EventHandler(this.chkDivideChar_CheckedChanged);
            this.chkShowDivideLine.CheckedChanged -= new System.EventHandler(this.chkShowDivideLine_CheckedChanged);
            this.chkDivideChar.CheckedChanged += new System.EventHandler(this.chkDivideChar_CheckedChanged);
            this.chkShowDivideLine.CheckedChanged += new System.EventHandler(this.chkShowDivideLine_CheckedChanged);
            // Loads bold split-line settings only when the last selected DataGridCell already has
            // fill cells.
            if (element is DataGridCell)
            {
                IDivideCharacterSupport dataGridCell = (IDivideCharacterSupport)element;
                if (dataGridCell != null && dataGridCell.GetDivideCharNums() > 0)
                {
                    this.chkDivideChar.Checked = true;
                    this.nudDivideChar.Value = dataGridCell.GetDivideCharNums();
                    this.chkBoldSplitLine.Checked = dataGridCell.getDivideModel().IsBoldSplitLine;
                    this.tbSplitBoldLines.Text = dataGridCell.getDivideModel().SplitBoldLines;
                    this.nudLineBoldSize.Value = dataGridCell.getDivideModel().LineBoldSize;
                }
            }

            // The stretch flag is loaded only when wrapping is on; otherwise
            // EnableChkStretchByChkWrap has already cleared it.
            if (this.chkWrapText.Checked)
                this.checkBoxUseStretchInPdfExport.Checked = element.GetUseStretchInPdfExport();
            //换行算法
            this.cmbWrapWord.SelectedIndex = -1;

            // Example: a newly created element with version 0 is shown as "2" when a container is
            // present; the loop then selects the matching item or leaves none.
            string currval = element.WrapWordVersion.ToString();
            //为兼容X8.1的套打模板，还原默认值为原始算法
            if (currval == "0" && this._core != null && element is AbstractElement && (element as AbstractElement).IsNewCreate)
            {
                currval = "2";
            }
            for (int i = 0, len = this.cmbWrapWord.Items.Count; i < len; i++)
            {
                var ctrlvalue = cmbWrapWord.Items[i] as BindingItem;
                if (ctrlvalue == null)
                {
                    continue;
                }
                if (currval.Equals(ctrlvalue.value, StringComparison.OrdinalIgnoreCase))
                {
                    this.cmbWrapWord.SelectedIndex = i;
                    break;
                }
            }
            //控件下方留白高度属性
            this.InitBottomMargin(element as AbstractElement);
            //显示首0属性为cellelement上的属性，暂定对其他标准控件无影响
            this.showFirstZeroProperty.InitCtrlValue(element as AbstractElement, this.chkShowFirstZero);
            //收缩算法版本属性
            this.InitShrinkVersion(element as AbstractElement);

            // Runs last so its multi-selection enable rules override every Enabled value set
            // above, except for the four spacing controls it skips.
            SetMulSelectedCtrEnable(eps);
        }
        /// <summary>
        /// implement from abstract class
        /// </summary>
        protected override void updateElementValue(ElementPath elePath)
        {
            // Without a usable path, the spacing spinners are copied unconditionally; with one,
            // only cells and TextObjects receive them, so other types keep their spacing.
            if (elePath == null || elePath.getLastPathComponent() == null)
            {
                _saModified.setLinespacing((float)this.nudLineHeight.Value);
                _saModified.setWordspacing((float)this.nudCharPitch.Value);
            }
            else
            {
                var selectItem = (IElement)elePath.getLastPathComponent();
                if (selectItem is AbstractCell || selectItem is TextObject)
                {
                    _saModified.setLinespacing((float)this.nudLineHeight.Value);
                    _saModified.setWordspacing((float)this.nudCharPitch.Value);
                }
            }
            // The spacing values read from the spinners reach the element in the next step
            // together with the other dirty attributes.
            IElement ele = (IElement)elePath.getLastPathComponent();
            // A plain report object gets its own style updated with only the dirty attributes; a
            // composite root or a sub-element goes through the composite root instead.
            if (ele is IReportObject && !(ele is ICompositeObject))
            {
                StyleAttributes sa = ele.GetNotNullSA();
                sa.replaceDirty(this._saModified);
                ele.SetStyleAttribute(sa);
            }
            else
            {
                // The root composite applies the working style to the selected sub-element itself.
                ICompositeObject co = (ICompositeObject)elePath.getRootPathComponent();
                co.applySubElementStyle(ele, _saModified);
            }

            // Fill-cell count and model are written only when the selection state is known;
            // unchecked means a count of 0.
            if (ele is IDivideCharacterSupport && !_isDivideCharUnsure)
            {
                if (this.chkDivideChar.Checked)
                {
                    ((IDivideCharacterSupport)ele).setDivideCharNums(int.Parse(this.nudDivideChar.Value.ToString()));
                    ((IDivideCharacterSupport)ele).setDivideModel(_divideModel);
                }
                else
                {
                    ((IDivideCharacterSupport)ele).setDivideCharNums(0);
                }
            }


            // For grid cells the bold split-line settings are saved as well, or reset to off,
            // empty and 0 when there are no fill cells.
            if (ele is DataGridCell)
            {
                IDivideCharacterSupport dataGridCell = (IDivideCharacterSupport)ele;
                if (dataGridCell == null)
                {
                    return;
                }
                // A checked box with a count of 0 is treated as no fill cells.
                if (this.chkDivideChar.Checked && Convert.ToInt32(this.nudDivideChar.Value) > 0)
                {
                    dataGridCell.setDivideCharNums(int.Parse(this.nudDivideChar.Value.ToString()));
                    dataGridCell.getDivideModel().IsBoldSplitLine = this.chkBoldSplitLine.Checked;
                    dataGridCell.getDivideModel().SplitBoldLines = this.tbSplitBoldLines.Text;
                    dataGridCell.getDivideModel().LineBoldSize = Convert.ToInt32(this.nudLineBoldSize.Value);
                }
                else
                {
                    dataGridCell.setDivideCharNums(0);
                    dataGridCell.getDivideModel().IsBoldSplitLine = false;
                    dataGridCell.getDivideModel().SplitBoldLines = "";
                    dataGridCell.getDivideModel().LineBoldSize = 0;
                }
            }

            // The stretch flag is written for every element, including ones where the box is
            // hidden.
            ele.SetUseStretchInPdfExport(this.checkBoxUseStretchInPdfExport.Checked);

            // A blank or missing wrap selection does not parse, leaving the element's version
            // unchanged.
            BindingItem value = this.cmbWrapWord.SelectedItem as BindingItem;
            int data = 0;
            if (value != null && int.TryParse(value.value, out data))
            {
                ele.WrapWordVersion = data;
            }
            // Y方向首行留白
            this.SetBottomMargin(ele as AbstractElement);
            //显示首0属性
            this.showFirstZeroProperty.SaveCtrlValue(ele as AbstractElement, this.chkShowFirstZero);
            //收缩算法版本属性
            this.UpdateShrinkVersion(ele as Kingdee.BOS.NotePrinting.ReportOne.Common.Element.AbstractElement);
            // After the first save the element is no longer new, so the version "0" to "2" display
            // mapping no longer applies to it.
            if (ele is AbstractElement)
                (ele as AbstractElement).IsNewCreate = false;
        }

        public override void PrepareSupplyValue(PageContainer core, ElementPath[] eps)
        {
            // The container is kept even for an empty page, so InitControls can still read its
            // languages.
            _core = core;
            IR1Page page = core.GetModel().Page;
            // With no page children the layer list is left as it was.
            if (page.getChildrenCount() == 0)
            {
                return;
            }
            // The " " entry lets the user pick no layer; cmbLayer_SelectedIndexChanged stores its
            // text as the layer ID.
            cmbLayer.Items.Clear();//clear before fullfill
            cmbLayer.Items.Add(" ");
            foreach (object obj in page.getChildren())
            {
                IReportObject ro = (IReportObject)obj;
                // Only LayerObject children become layer entries, listed by id in page order.
                if (ro is LayerObject)
                {
                    cmbLayer.Items.Add(ro.GetId());
                }


            }

        }
        #endregion
        #region conrol functions
        /// <summary>
        /// Seeds the font dialog from the working style, using a resource font name, 9 pt and no
        /// style flags for any unsure part.
        /// </summary>
        private void btnFont_Click(object sender, EventArgs e)
        {
            if (this._saModified == null)
                return;
            //need to metas to fill properties.
            string szFontName = ResManager.LoadKDString("宋体", "002024030006604", SubSystemType.PRINT);
            if (!_saModified.isUnsureValue(ShareStyleAttributes.FONT_NAME))
            {
                szFontName = _saModified.getFontName();
            }

            // number 'bout font size
            float szFontSize = 9;
            // An unsure font size keeps the 9 pt default.
            if (!_saModified.isUnsureValue(ShareStyleAttributes.FONT_SIZE))
            {
                szFontSize = _saModified.getFontSize();
            }

            // whether bold
            bool bBold = false;
            if (!_saModified.isUnsureValue(ShareStyleAttributes.FONT_BOLD))
            {
                bBold = _saModified.isBold();
            }

            bool bItalic = false;
            if (!_saModified.isUnsureValue(ShareStyleAttributes.FONT_ITALIC))
            {
                bItalic = _saModified.isItalic();
            }

            bool bUnderLine = false;
            if (!_saModified.isUnsureValue(ShareStyleAttributes.FONT_UNDERLINE))
            {
                bUnderLine = _saModified.isUnderline();
            }

            bool bStrikeOut = false;
            if (!_saModified.isUnsureValue(ShareStyleAttributes.FONT_STRIKETHROUGH))
            {
                bStrikeOut = _saModified.isStrikeThrough();
            }

            FontStyle fs = System.Drawing.FontStyle.Regular;
            // Regular is zero, so plain assignment for bold and OR for the rest combine correctly;
            // example: bold and italic give Bold | Italic.
            if (bBold) fs = System.Drawing.FontStyle.Bold;
            if (bItalic) fs |= System.Drawing.FontStyle.Italic;
            if (bUnderLine) fs |= System.Drawing.FontStyle.Underline;
            if (bStrikeOut) fs |= System.Drawing.FontStyle.Strikeout;

            fontDialog.Font = new Font(szFontName, szFontSize, fs);
            this.colorDialog.Color = this.txtBackColor.BackColor;


            if (fontDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The chosen font replaces all font attributes at once, including any that were
                // unsure before.
                _saModified.setFont(fontDialog.Font);
                txtFont.Text = makeFontString(_saModified);
                pnlPreview.Refresh();
            }
        }

        private void btnForeColor_Click(object sender, EventArgs e)
        {
            // The dialog opens on the current swatch colour; on OK the swatch and the working
            // style both take the new colour.
            this.colorDialog.Color = txtForeColor.BackColor;
            if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                txtForeColor.BackColor = colorDialog.Color;
                _saModified.setFontColor(txtForeColor.BackColor);
                pnlPreview.Refresh();
            }
        }

        private void btnBackColor_Click(object sender, EventArgs e)
        {
            if (_saModified == null)
                return;
            // On OK the swatch and the working style take the chosen background, and the preview
            // is repainted.
            if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                txtBackColor.BackColor = colorDialog.Color;
                _saModified.setBackground(txtBackColor.BackColor);
                pnlPreview.Refresh();
            }
        }

        //horizontal alignment changed
        private void cmbHAlign_SelectedIndexChanged(object sender, EventArgs e)
        {
            HAlignmentItem selItem = cmbHAlign.SelectedItem as HAlignmentItem;

            // No selection stores LEFT.
            if (selItem == null)
            {
                _saModified.setHorizontalAlign(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.HorizontalAlignment.LEFT); // Just skin well
            }
            else
            {
                _saModified.setHorizontalAlign(selItem.value);
            }

            pnlPreview.Refresh();
        }
        private void cmbLayer_SelectedIndexChanged(object sender, EventArgs e)
        {
            // No selection stores an empty layer ID; otherwise the item's text, which may be the "
            // " placeholder.
            object val = cmbLayer.SelectedItem;
            if (val == null)
            {
                _saModified.setLayerId("");
            }
            else
            {
                _saModified.setLayerId(val.ToString());
            }
            pnlPreview.Refresh();

        }

        //language
        private void cmbLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            // No selection stores an empty language ID; the blank item stores its empty value too.
            BindingItem item = cmbLanguage.SelectedItem as BindingItem;
            if (item == null)
            {
                _saModified.setLanguageID("");
            }
            else
            {
                _saModified.setLanguageID(item.value);
            }

            pnlPreview.Refresh();

        }
        ///<summary>
        /// 控件旋转角度
        ///</summary>
        private void nudRotationAngle_DataChanged(object sender, EventArgs e)
        {
            // Example: 360 becomes 0, 90 stays 90; the decimal is truncated to int.
            decimal n = nudRotationAngle.Value % 360;
            this._saModified.setRotationAngle((int)n);
            pnlPreview.Refresh();
        }

        ///<summary>
        /// 垂直对齐
        ///</summary>
        private void cmbVAlign_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            VAlignmentItem selItem = cmbVAlign.SelectedItem as VAlignmentItem;
            if (selItem == null)
            {
                // No selection stores TOP.
                _saModified.setVerticalAlign(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.VerticalAlignment.TOP); // Just skin well
            }
            else
            {
                _saModified.setVerticalAlign(selItem.value);
            }

            pnlPreview.Refresh();
        }
        private void chkDivideChar_CheckedChanged(object sender, System.EventArgs e)
        {
            // These changes are written straight to m_Element, not deferred to updateElementValue.
            IDivideCharacterSupport ds = this.m_Element as IDivideCharacterSupport;

            if (ds != null)
            {
                ds.setDivideCharNums(int.Parse(this.nudDivideChar.Value.ToString()));
            }
            if (this.chkDivideChar.Checked == true)
            {
                // Checking turns the line display on; that assignment runs
                // chkShowDivideLine_CheckedChanged, which hands _divideModel to the element.
                this.chkShowDivideLine.Checked = true;
                _divideModel.IsShowLine = true;
                if (ds != null)
                {
                    ds.setDivideCharNums(int.Parse(this.nudDivideChar.Value.ToString()));
                }

                this.chkBoldSplitLine.Enabled = true;
                this.tbSplitBoldLines.Enabled = true;
                this.nudLineBoldSize.Enabled = true;
                this.chkShowFirstZero.Enabled = true;
            }
            else
            {
                // Unchecking sets the count to 0 and clears the bold line options to unchecked,
                // empty text and size 0.
                if (ds != null)
                {
                    ds.setDivideCharNums(0);
                }

                this.chkBoldSplitLine.Enabled = false;
                this.chkBoldSplitLine.Checked = false;
                this.tbSplitBoldLines.Enabled = false;
                this.nudLineBoldSize.Enabled = false;
                this.chkShowFirstZero.Enabled = false;

                this.tbSplitBoldLines.Text = "";
                this.nudLineBoldSize.Value = 0;
            }
            this.syncCtrlEnabled();
            pnlPreview.Refresh();
        }

        private void chkShowDivideLine_CheckedChanged(object sender, System.EventArgs e)
        {
            // The flag goes into the working model, and the model is handed to the first selected
            // element at once.
            _divideModel.IsShowLine = this.chkShowDivideLine.Checked;
            IDivideCharacterSupport ds = this.m_Element as IDivideCharacterSupport;
            if (ds != null)
            {
                ds.setDivideModel(_divideModel);
            }
            syncCtrlEnabled();

            pnlPreview.Refresh();
        }

        private void nudDivideChar_ValueChanged(object sender, System.EventArgs e)
        {
            IDivideCharacterSupport ds = this.m_Element as IDivideCharacterSupport;
            if (ds != null)
            {
                // DecimalPlaces is 0, so the value's string is a whole number such as "4" and
                // parses directly.
                ds.setDivideCharNums(int.Parse(this.nudDivideChar.Value.ToString()));
            }

            pnlPreview.Refresh();

        }

        private void btnThousandLine_Click(object sender, System.EventArgs e)
        {
            // The model supplies the line position; the button text becomes the dialog title
            // prefix.
            showLinePane(_divideModel.ShowThousandLine(), btnThousandLine.Text);
        }

        private void btnDecimalLine_Click(object sender, System.EventArgs e)
        {
            // Same flow as the thousand button, for the decimal line position.
            showLinePane(_divideModel.ShowDecimalLine(), btnDecimalLine.Text);
        }

        private void btnOtherLine_Click(object sender, System.EventArgs e)
        {
            // Same flow for the remaining line position.
            showLinePane(_divideModel.ShowOtherLine(), btnOtherLine.Text);
        }
        /// <summary>
        /// 使能控件 - chkStretch,使用套打导出对齐
        /// </summary>
        private void EnableChkStretchByChkWrap()
        {
            //只有点选自动换行的时候 允许选择套打导出对齐
            if (chkWrapText.Checked)
            {
                // Wrapping on makes both the stretch box and the bottom margin editable.
                checkBoxUseStretchInPdfExport.Enabled = true;
                this.numericUpDownBottomMargin.Enabled = true;
            }
            else
            {
                // Wrapping off unchecks stretch and zeroes the margin, so the next save stores
                // false and 0.
                checkBoxUseStretchInPdfExport.Enabled = false;
                checkBoxUseStretchInPdfExport.Checked = false;
                this.numericUpDownBottomMargin.Enabled = false;
                this.numericUpDownBottomMargin.Value = 0;
            }
        }
        //增加行距、字距及换行算法可选参数//
        private void cmbLineHeight_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Presets only set the spinner; nothing is written to _saModified until
            // updateElementValue reads nudLineHeight.
            BindingItem item = this.cmbLineHeight.SelectedItem as BindingItem;
            if (item != null)
            {
                // Example: "1" gives 15 / 10 = 1.5 and locks the spinner; "3" resets to 1.0 and
                // unlocks it for a custom value.
                switch (item.value)
                {
                    case "0":
                        this.nudLineHeight.Value = 10 / (decimal)10;
                        this.nudLineHeight.Enabled = false;
                        break;
                    case "1":
                        this.nudLineHeight.Value = 15 / (decimal)10;
                        this.nudLineHeight.Enabled = false;
                        break;
                    case "2":
                        this.nudLineHeight.Value = 20 / (decimal)10;
                        this.nudLineHeight.Enabled = false;
                        break;
                    case "3":
                        this.nudLineHeight.Value = 10 / (decimal)10;
                        this.nudLineHeight.Enabled = true;
                        break;
                    default: break;
                }
            }
        }

        private void cmbCharPitch_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same presets as line spacing, applied to nudCharPitch.
            BindingItem item = this.cmbCharPitch.SelectedItem as BindingItem;
            if (item != null)
            {
                switch (item.value)
                {
                    case "0":
                        this.nudCharPitch.Value = 10 / (decimal)10;
                        this.nudCharPitch.Enabled = false;
                        break;
                    case "1":
                        this.nudCharPitch.Value = 15 / (decimal)10;
                        this.nudCharPitch.Enabled = false;
                        break;
                    case "2":
                        this.nudCharPitch.Value = 20 / (decimal)10;
                        this.nudCharPitch.Enabled = false;
                        break;
                    case "3":
                        this.nudCharPitch.Value = 10 / (decimal)10;
                        this.nudCharPitch.Enabled = true;
                        break;
                    default: break;
                }
            }
        }

        private void cmbWrapWord_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindingItem selItem = this.cmbWrapWord.SelectedItem as BindingItem;
            if (selItem != null)
            {
                // Version "0" locks both spacing lists; any other value, including the blank
                // entry, unlocks them.
                switch (selItem.value)
                {
                    case "0":
                        this.cmbLineHeight.Enabled = false;
                        this.cmbCharPitch.Enabled = false;
                        break;
                    default:
                        this.cmbLineHeight.Enabled = true;
                        this.cmbCharPitch.Enabled = true;
                        break;
                }
            }
        }
        #endregion
        #region multi-select of page element
        #region relayout

        /// <summary>
        /// One-shot flag: the fill-cell row is re-laid out on the first paint only, and the flag is
        /// set even if measuring fails.
        /// </summary>
        private bool reload = false;

        /// <summary>
        /// Places controls one after another: after each control the cursor moves right (type 0) or
        /// down (other types) by the control's size plus CtrlDis.
        /// </summary>
        private class LayoutCalc
        {
            public int PosX { get; private set; }
            public int PosY { get; private set; }
            public int CtrlDis { get; private set; }
            public Graphics MeasureGraphics { get; private set; }
            public int LayoutType { get; private set; }
            public LayoutCalc(Graphics graphics, int posX, int posY, int ctrlDis, int layoutType)
            {
                this.PosX = posX;
                this.PosY = posY;
                this.CtrlDis = ctrlDis;
                this.MeasureGraphics = graphics;
                this.LayoutType = layoutType;
            }
            protected void AdjustCtrlLayout(Func<string> getDisplayFunc, Func<Font> getFontFunc, Func<Size, Size> setSizeAct, Action<Point> setPosAct)
            {
                // The text is padded with a space on each side and measured with the control's
                // font, then grown by 1 in each dimension.
                var strformat = $" {getDisplayFunc.Invoke()} ";
                var font = getFontFunc.Invoke();
                var measureSize = this.MeasureGraphics.MeasureString(strformat, font);
                measureSize.Height += 1;
                measureSize.Width += 1;
                var newSize = measureSize.ToSize();
                newSize = setSizeAct.Invoke(newSize);
                var point = new System.Drawing.Point(this.PosX, this.PosY);
                setPosAct(point);
                // Example: starting at x 17 with a measured width 113 and spacing 5, the next
                // control goes at x 135.
                if (this.LayoutType == 0)
                {
                    this.PosX += this.CtrlDis + newSize.Width;
                }
                else
                {
                    this.PosY += this.CtrlDis + newSize.Height;
                }
            }
        }

        private class LayoutCalcWinForm : LayoutCalc
        {
            /// <summary>
            /// 布局组织计算
            /// </summary>
            /// <param name="graphics">窗体设计，传递该值为：Graphics</param>
            /// <param name="posX">x初始位置</param>
            /// <param name="posY">y初始位置</param>
            /// <param name="ctrlDis">控件距离</param>
            /// <param name="layoutType">0：横向布局 1：纵向布局</param>
            public LayoutCalcWinForm(Graphics graphics, int posX, int posY, int ctrlDis, int layoutType) : base(graphics, posX, posY, ctrlDis, layoutType) { }

            /// <summary>
            /// Sizes the control to its measured text but never below its current width or height.
            /// </summary>
            public void ReLayoutDevCtrl(Control ctrl)
            {
                this.AdjustCtrlLayout(() => ctrl.Text,
                                      () => ctrl.Font,
                                      size =>
                                      {
                                          if (size.Width < ctrl.Size.Width)
                                              size.Width = ctrl.Size.Width;
                                          if (size.Height < ctrl.Size.Height)
                                              size.Height = ctrl.Size.Height;
                                          ctrl.Size = size;
                                          return size;
                                      },
                                      point => { ctrl.Location = point; });
            }
        }

        private void ReLayout(Graphics g)
        {
            if (reload)
                return;
            try
            {
                // Starts at the check box's own position, so the text box lands on the same row, 5
                // pixels after the check box's measured width.
                var layoutInstance = new LayoutCalcWinForm(g, this.chkBoldSplitLine.Location.X, this.chkBoldSplitLine.Location.Y, 5, 0);
                layoutInstance.ReLayoutDevCtrl(this.chkBoldSplitLine);
                // The text box is usually empty, so its size stays at least its designer size of
                // 100 by 22.
                layoutInstance.ReLayoutDevCtrl(this.tbSplitBoldLines);
            }
            catch (Exception)
            { }
            finally
            {
                // Set in finally so a failed measurement does not retry on every paint.
                this.reload = true;
            }
        }

        #endregion

        private void gbDivideChar_Paint(object sender, PaintEventArgs e)
        {
            // Uses the paint Graphics for measuring, so layout waits until the group is first
            // painted.
            this.ReLayout(e.Graphics);
        }
        #endregion

        /// <summary>
        /// 多选容器的布局控件。控件除字体相关按钮外，明确定义支持选择多控件才允许编辑
        /// </summary>
        /// <param name="eps"></param>
        private void SetMulSelectedCtrEnable(ElementPath[] eps)
        {
            var multiple = true;
            // More than one path sets the flag to false, disabling the fill-cell group and most
            // common controls; one path or null enables them.
            if (eps != null && eps.Length > 1)
            {
                multiple = false;
            }

            gbDivideChar.Enabled = multiple;

            // The four spacing controls are matched by Name and skipped, keeping the enable state
            // decided earlier from shrink and wrap settings.
            var layoutCtrlnames = new[] { this.cmbLineHeight.Name, this.cmbCharPitch.Name, this.nudLineHeight.Name, this.nudCharPitch.Name };
            foreach (Control control in this.gbCommon.Controls)
            {
                if (layoutCtrlnames.Contains(control.Name))
                    continue;

                // Font, colour and alignment controls stay editable even for multiple elements.
                if (control.Name == this.btnFont.Name || control.Name == this.btnForeColor.Name || control.Name == this.btnBackColor.Name || control.Name == this.cmbHAlign.Name || control.Name == this.cmbVAlign.Name)
                {
                    control.Enabled = true;
                    continue;
                }
                // Every other control in gbCommon, labels included, follows the single-selection
                // flag, overriding earlier Enabled assignments but not visibility.
                control.Enabled = multiple;
            }
        }

    }
}
