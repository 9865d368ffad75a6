/*
 * Base class for print widgets whose Execute turns a design widget into an output copy for a page.
 * Execute copies the widget, runs the pre script, stretches fill rectangles to the context's
 * container size, lets the subclass fill the copy through Executing, runs children for containers,
 * then resizes the copy's height and runs the post script. Copies keep the design widget as their
 * peer and share its context, execute helper, extension property map and style access. Field
 * values come through GetDataHelper. The class also formats function values and joins
 * multi-language values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data;
using Kingdee.BOS.NotePrinting.DataProvider;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.Resources;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget
{
    /// <summary>
    /// 通用的报设输出Widget
    /// </summary>
    public abstract class AbstractPrintWidget : IPrintWidget, IR1PrintScriptable
    {
        /// <summary>
        /// Argument for the BeforeExecute hook, carrying a design child widget; the base
        /// BeforeExecute ignores it and subclasses may override.
        /// </summary>
        internal class BeforeExecuteArg
        {
            public IPrintWidget DesignChildWidget;
        }


        #region 脚本通用属性
        /// <summary>
        /// 如果强制等比例缩放，则在pdf中显示时就是强制拉伸
        /// </summary>
        public bool IsUseStretchInPdfExport { get; set; } = false;
        public int WrapWordVersion { get; set; } = 0;

        /// <summary>
        /// 预览pdf后，自动计算顶边距，如设计器中页面设置所见即所得，但导出打印无法复制该功能，所以计算BottomMarginHeight进行当下当前设计的部分上移。
        /// </summary>
        [global::System.ComponentModel.DefaultValue(0)]
        internal int BottomMarginHeight { get; set; } = 0;
        /// <summary>
        /// 脚本的是否显示首位0，当零值打印为空时，是否显示首位0
        /// </summary>
        public bool IsShowFirstZero { get; set; } = false;
        /// <summary>
        /// 脚本的设置页级小计在Excel中是否显示
        /// </summary>
        public bool NotShowInExport { get; set; } = false;
        #endregion
        /// <summary>
        /// Assigned only in Copy, where each copy points back to the widget it was copied from; a
        /// widget that is not a copy keeps null.
        /// </summary>
        private AbstractPrintWidget _peer = null;
        private string _type = null;
        private string _id = null;
        private Rectangle _rect = Rectangle.Empty;
        private bool _isHorizontalFill = false;
        private bool _isVerticalFill = false;
        private Style _style = null;
        private bool _isPrintable = false;
        private string _preScript = null;
        private string _script = null;
        /// <summary>
        /// Created lazily by GetContext; Copy hands the same instance to each copy, so the design
        /// widget and its copies read one context.
        /// </summary>
        protected ExecuteContext _executeContext = null;
        protected IWidgetExecuteHelper _executeHelper =null;
        /// <summary>
        /// Both set only on the output copy in Execute, from the context's owner page and outputed
        /// parent; GetPageNumber and GetPageTotal depend on the parent path.
        /// </summary>
        internal PWPage _ownerOutputPage = null;
        internal TreePath _outputedParent = null;

        /// <summary>
        /// Created lazily by getExtProps. Copy passes the current reference, so a copy made before
        /// the first getExtProps call gets null and later builds its own separate map.
        /// </summary>
        private ExtPropertyMap _extProperties = null;
        /// <summary>
        /// Built lazily by getStyleAccess around Style as it is at that moment; Copy shares the
        /// same instance, or null if not yet built.
        /// </summary>
        private StyleAccess _styleAccess = null;
        private bool _isMergedData = false;
        private bool _isPrintDataOnly = false;
        private string _preBarCode;
        private string _sufBarCode;
        private string _preCellCode;
        private string _sufCellCode;
        private IPrintWidgetContainer _widgetContainer;
        private IPrintWidgetContainer _outputWidgetContainer;

        /// <summary>
        /// Subclass hook called by Execute after the pre script, the fill layout and MarkOutputId,
        /// with the fresh copy as outputWidget; put the widget's output content there.
        /// </summary>
        protected abstract void Executing(IWidgetExecuteHelper helper, IPrintWidget outputWidget);

        /// <summary>
        /// Null, empty or whitespace input is ignored, so a prefix once set cannot be cleared
        /// through this setter; the other three code setters follow the same rule.
        /// </summary>
        public virtual void setPreBarCode(string preCode)
        {
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(preCode))
            {
                _preBarCode = preCode;
            }
        }
        public virtual string getPreBarCode()
        {
            return _preBarCode;
        }
        public virtual void setSufBarCode(string sufCode)
        {
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sufCode))
            {
                _sufBarCode = sufCode;
            }
        }
        public virtual string getSufBarCode()
        {
            return _sufBarCode;
        }
        public virtual void setPreCellCode(string preCode)
        {
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(preCode))
            {
                _preCellCode = preCode;
            }
        }
        public virtual string getPreCellCode()
        {
            return _preCellCode;
        }
        public virtual void setSufCellCode(string sufCode)
        {
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sufCode))
            {
                _sufCellCode = sufCode;
            }
        }
        public virtual string getSufCellCode()
        {
            return _sufCellCode;
        }

        /// <summary>
        /// Set on the output copy in Execute from CreateFormatOption; stays null when there is no
        /// engine, runtime model or BaseDataProvider.
        /// </summary>
        internal Option FormatOption;

        public virtual bool IsMergedData
        {
            get { return _isMergedData; }
            set { _isMergedData = value; }
        }
        // 跳过分支转若表打印
        public virtual bool IsPrintDataOnly
        {
            get { return _isPrintDataOnly; }
            set { _isPrintDataOnly = value; }
        }

        //维护一个所属Container，当Container有新的Child加入时，执行延迟Layout计算，
        //在设计时钩子无用，只在输出时钩子有用
        public virtual IPrintWidgetContainer WidgetContainer
        {
            get { return _widgetContainer; }
            set { _widgetContainer = value; }
        }
        public virtual IPrintWidgetContainer OutputWidgetContainer
        {
            get { return _outputWidgetContainer; }
            set { _outputWidgetContainer = value; }
        }


        // 扩展属性集合
        public virtual ExtPropertyMap getExtProps()
        {
            if (_extProperties == null)
            {
                _extProperties = new ExtPropertyMap();
            }
            return _extProperties;
        }

        // IPrintWidgetAccess Begin----------------

        public virtual string WidgetType
        {
            get { return _type; }
            set { _type = value; }
        }

        public virtual string ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public virtual Rectangle Rectangle
        {
            get { return _rect; }
            set { _rect = value; }
        }

        public virtual bool IsHorizontalFill
        {
            get { return _isHorizontalFill; }
            set { _isHorizontalFill = value; }
        }

        public virtual bool IsVerticalFill
        {
            get { return _isVerticalFill; }
            set { _isVerticalFill = value; }
        }

        public virtual Style Style
        {
            get { return _style; }
            set { _style = value; }
        }

        public virtual bool IsPrintable
        {
            get { return _isPrintable; }
            set { _isPrintable = value; }
        }

        public virtual string PreScript
        {
            get { return _preScript; }
            set { _preScript = value; }
        }

        public virtual string Script
        {
            get { return _script; }
            set { _script = value; }
        }

        // IPrintWidgetAccess End----------------

        public virtual IWidgetExecuteHelper ExecuteHelper
        {
            get { return _executeHelper; }
        }

        public virtual IPrintWidget Copy()
        {
            return Copy(this.GetType());
        }

        /// <summary>
        /// Builds targetType through its parameterless constructor, falling back to this widget's
        /// type when null. Identity, geometry, fill flags, scripts and printing flags are copied;
        /// context, helper, extension map and style access are passed as the same instances. This
        /// method does not carry over the output page, outputed parent, FormatOption,
        /// OutputWidgetContainer, the bar and cell codes or IsShowFirstZero.
        /// </summary>
        internal virtual IPrintWidget Copy(Type targetType)
        {
            if (targetType == null)
            {
                targetType = this.GetType();
            }

            AbstractPrintWidget target = null;
            try
            {
                target = (AbstractPrintWidget)Activator.CreateInstance(targetType);
            }
            catch (Exception)
            {

            }
            target.ID = this.ID;
            target.WidgetType = this.WidgetType;
            // When the source rectangle is empty the target keeps the rectangle its constructor
            // set.
            if (this.Rectangle != Rectangle.Empty)
            {
                target.Rectangle = new Rectangle(this.Rectangle.Location, this.Rectangle.Size);
            }
            target.IsHorizontalFill = this.IsHorizontalFill;
            target.IsVerticalFill = this.IsVerticalFill;
            target.Style = this.Style;
            target.IsPrintable = this.IsPrintable;
            target.NotShowInExport = this.NotShowInExport;
            target.PreScript = this.PreScript;
            target.Script = this.Script;
            target._executeContext = this._executeContext;
            target._executeHelper = this._executeHelper;
            target._extProperties = this._extProperties;
            target._styleAccess = this._styleAccess;
            target.IsMergedData = this.IsMergedData;
            // The peer link lets an output copy reach the design widget it came from through
            // getPeer.
            target._peer = this;
            target.IsPrintDataOnly = this.IsPrintDataOnly;
            target.WidgetContainer = this.WidgetContainer;
            target.IsUseStretchInPdfExport = this.IsUseStretchInPdfExport;
            target.TemplateId = this.TemplateId;
            return target;
        }

        /// <summary>
        /// Stretches the rectangle along each fill axis to the container size from the context.
        /// Example: horizontal fill, container width 500, rectangle (30,10,100,20) becomes
        /// (0,10,500,20).
        /// </summary>
        internal void LayoutBeforeExecute()
        {
            Rectangle newRect = Rectangle;
            if (IsHorizontalFill)
            {
                newRect.X = 0;
                newRect.Width = GetContext().getContainerWidth();
            }
            if (IsVerticalFill)
            {
                newRect.Y = 0;
                newRect.Height = GetContext().getContainerHeight();
                // Only on the vertical axis, and only for widgets implementing
                // IAdjustHeightSupport, the context's adjust-height setting and its maximum height
                // are passed on; other widgets just take the container height.
                if (GetContext().isAdjustHeight())
                {
                    if (this is IAdjustHeightSupport)
                    {
                        ((IAdjustHeightSupport)this).setAdjustHeight(true);
                        ((IAdjustHeightSupport)this).setMaxHeightToAdjust(GetContext().getMaxHeightToAdjust());
                        //暂时放在IAdjustHeightSupport里面判断
                        if (GetContext().GetPicturNotAdjustHeight())
                            ((IAdjustHeightSupport)this).SetPictureNotAdjustHeight(true);
                    }
                }
            }
            // System.Drawing.Rectangle is a struct, so newRect is a copy and must be written back
            // for any change to take effect.
            Rectangle = newRect;
        }

        /// <summary>
        /// Runs only for containers that implement IAdjustHeightSupport with adjusting switched on;
        /// every other widget returns unchanged.
        /// </summary>
        internal void LayoutAfterExecute()
        {
            if (!(this is IPrintWidgetContainer))
            {
                return;
            }

            IPrintWidgetContainer thisContainer = (IPrintWidgetContainer)this;
            IAdjustHeightSupport thisAdjust = thisContainer as IAdjustHeightSupport;
            if (thisAdjust == null || !thisAdjust.isAdjustHeight())
            {
                return;
            }

            // With children the height becomes the lowest child bottom and the remain-content flag
            // becomes the OR of the container's and every adjustable child's flag. Example: child
            // bottoms 40 and 75 in a container 100 high give height 75 and delta -25.
            if (thisContainer.HasChildren())
            {
                bool remainContent = thisAdjust.isRemainContent();
                int maxBottomPos = 0;
                IList children = thisContainer.GetChildren();
                foreach (object child in children)
                {
                    IPrintWidget childWidget = (IPrintWidget)child;
                    IAdjustHeightSupport adjustChild = childWidget as IAdjustHeightSupport;
                    if (adjustChild != null)
                    {
                        remainContent = remainContent | adjustChild.isRemainContent();
                    }
                    int bottom = childWidget.Rectangle.Y + childWidget.Rectangle.Height;
                    if (bottom > maxBottomPos)
                    {
                        maxBottomPos = bottom;
                    }
                }
                thisAdjust.setRemainContent(remainContent);

                // Delta is taken before the height is overwritten, since it compares the new
                // bottom with the old height.
                int delta = maxBottomPos - thisContainer.Rectangle.Height;
                thisContainer.Rectangle = new Rectangle(thisContainer.Rectangle.Location, new Size(thisContainer.Rectangle.Width, maxBottomPos));
                //更新的子孙节点
                if (delta != 0 && children.Count > 1)
                {
                    RecursionChildrenFill(false, 0, true, delta);
                }
            }
            else
            {
                // A childless container that is a text widget keeps its height only when its
                // output text is non-empty; any other childless container collapses to height 0.
                if (this is IPrintWidgetText)
                {
                    if (string.IsNullOrEmpty(((IPrintWidgetText)this).getOutputText()))
                    {
                        thisContainer.Rectangle = new Rectangle(thisContainer.Rectangle.Location, new Size(thisContainer.Rectangle.Width, 0));
                    }
                }
                else
                {
                    thisContainer.Rectangle = new Rectangle(thisContainer.Rectangle.Location, new Size(thisContainer.Rectangle.Width, 0));
                }
            }
        }

        /// <summary>
        /// Resizes each fill child of this container to the container's full height or width on the
        /// axes being processed, placing it at 0, and recurses into each child that changed,
        /// passing that child's own size difference.
        /// </summary>
        public virtual void RecursionChildrenFill(bool isDealHorizontal, int deltaHorizontal, bool isDealVertical, int deltaVertical)
        {
            if (!(this is IPrintWidgetContainer))
            {
                return;
            }

            IPrintWidgetContainer thisContainer = (IPrintWidgetContainer)this;
            if (!thisContainer.HasChildren())
            {
                return;
            }

            int thisHeight = thisContainer.Rectangle.Height;
            int thisWidth = thisContainer.Rectangle.Width;
            foreach (object child in thisContainer.GetChildren())
            {
                // The cast requires every child to derive from AbstractPrintWidget.
                AbstractPrintWidget childWidget = (AbstractPrintWidget)child;
                Rectangle childRect = childWidget.Rectangle;
                bool doIt = false;
                int deltaWidth = 0;
                int deltaHeight = 0;
                if (isDealVertical && childWidget.IsVerticalFill)
                {
                    deltaHeight = thisHeight - childRect.Height;
                    childRect.Y = 0;
                    childRect.Height = thisHeight;
                    doIt = true;
                }
                if (isDealHorizontal && childWidget.IsHorizontalFill)
                {
                    deltaWidth = thisWidth - childRect.Width;
                    childRect.X = 0;
                    childRect.Width = thisWidth;
                    doIt = true;
                }
                // Written back for every child, changed or not; only changed children recurse.
                childWidget.Rectangle = childRect;
                if (doIt)
                {
                    childWidget.RecursionChildrenFill(isDealHorizontal, deltaWidth, isDealVertical, deltaHeight);
                }
            }
        }

        /// <summary>
        /// Empty hook for subclasses; nothing in this class calls it.
        /// </summary>
        internal virtual void BeforeExecute(BeforeExecuteArg arg)
        {

        }

        /// <summary>
        /// Returns an Option holding the data provider's context, or null when the helper, engine,
        /// runtime model or a BaseDataProvider is missing.
        /// </summary>
        internal Option CreateFormatOption(IWidgetExecuteHelper helper)
        {
            if (helper == null) return null;

            R1PrintEngine curEngine = helper.GetCurPrintEngine();
            if (curEngine == null || curEngine.CurrentRuntimeModel == null) return null;
            BaseDataProvider dp = curEngine.CurrentRuntimeModel.DataProvider as BaseDataProvider;
            if (dp == null) return null;

            return new Option() { FormatCtx = dp.Context };
        }

        // 输出时执行
        public virtual IPrintWidget Execute(IWidgetExecuteHelper helper)
        {
            _executeHelper = helper;

            // Blank rows come from a context implementing IBlankRowContext; for them both scripts
            // are skipped and children read empty data.
            bool isBlankRow = false;
            if (GetContext() is Datagrid.Context.IBlankRowContext)
            {
                isBlankRow = ((Datagrid.Context.IBlankRowContext)GetContext()).isBlankRow();
            }

            AbstractPrintWidget output = (AbstractPrintWidget)Copy();

            if (!isBlankRow)
            {
                helper.RunScript(output, IWidgetExecuteHelperConst.ScriptType_Pre);
            }

            // Layout runs before Executing so the subclass sees the stretched rectangle, and the
            // page and parent are set so it can find its place in the output.
            output.LayoutBeforeExecute();
            output._ownerOutputPage = GetContext().getOwner();
            output._outputedParent = GetContext().getOutputedParent();
            output.FormatOption = this.CreateFormatOption(helper);

            helper.MarkOutputId(output);

            Executing(helper, output);

            // Only containers execute children: the design widget's children are executed into the
            // copy. For blank rows the helper's data source is swapped for an EmptyDataHelper
            // around that call and restored afterwards.
            if (this is IPrintWidgetContainer)
            {
                DataHelperExchanger exchanger = null;
                if (isBlankRow)
                {
                    exchanger = new DataHelperExchanger();
                    EmptyDataHelper emptyDataHelper = new EmptyDataHelper(helper.DataHelper);

                    exchanger.Exchange(helper, emptyDataHelper);
                }

                DoBeforeExecuteChildren(output);
                helper.ExecutChildren((IPrintWidgetContainer)this, (IPrintWidgetContainer)output);
                if (isBlankRow)
                {
                    exchanger.UnExchange();
                }
            }

            // Height resizing runs after children so the container fits the executed children
            // before the post script sees it.
            output.LayoutAfterExecute();
            if (!isBlankRow)
            {
                helper.RunScript(output, IWidgetExecuteHelperConst.ScriptType_Post);
            }

            return output;
        }

        protected virtual void DoBeforeExecuteChildren(IPrintWidget output)
        {
        }

        /// <summary>
        /// Creates the context on first use; copies share it through Copy.
        /// </summary>
        public virtual ExecuteContext GetContext()
        {
            if (_executeContext == null)
            {
                _executeContext = new ExecuteContext();
            }
            return _executeContext;
        }

        public virtual PWPage GetOwnerOutputPage()
        {
            return _ownerOutputPage;
        }

        // 取得某个数据集某个单字段的值
        protected virtual object getFieldValue(string ds, string field)
        {
            IDataHelper dataHelper = null;
            dataHelper = GetDataHelper(_executeHelper, ds);

            bool isBlankRow = dataHelper is BlankRowDataHelper || dataHelper is EmptyDataHelper;
            if (dataHelper.IsContextRelative() == false && isBlankRow == false && Kingdee.BOS.NotePrinting.Ctrl.Common.Util.StringUtil.IsEmpty(ds))
            {
                StringBuilder buff = new StringBuilder();
                buff.Append("[");
                buff.Append(ID);
                buff.Append(ResManager.LoadKDString("未绑定数据源]", "002024030007192", SubSystemType.BOS));
                return buff.ToString();
            }

            object value = dataHelper.GetFieldValue(ds, field);
            if (value != null)
            {
                return value;
            }
            return null;
        }

        /// <summary>
        /// Wraps Style as it is at the first call; assigning a new Style later does not rebuild the
        /// wrapper.
        /// </summary>
        public virtual StyleAccess getStyleAccess()
        {
            if (_styleAccess == null)
            {
                _styleAccess = new StyleAccess(Style);
            }
            return _styleAccess;
        }

        public virtual object getValue()
        {
            return null;
        }

        public virtual void setValue(object value)
        {
        }

        /// <summary>
        /// Hidden is the inverse of IsPrintable; setHide writes IsPrintable.
        /// </summary>
        public virtual bool isHide()
        {
            return !IsPrintable;
        }

        public virtual void setHide(bool isHide)
        {
            IsPrintable = !isHide;
        }

        /// <summary>
        /// Delegates to the last component of the outputed parent path, which is set only on output
        /// copies in Execute.
        /// </summary>
        public virtual int GetPageNumber()
        {
            TreePath outputedParent = GetOutputedParent();
            AbstractPrintWidget lastContainer = (AbstractPrintWidget)outputedParent.getLastPathComponent();
            return lastContainer.GetPageNumber();
        }

        public virtual object GetPageTotal()
        {
            TreePath outputedParent = GetOutputedParent();
            AbstractPrintWidget lastContainer = (AbstractPrintWidget)outputedParent.getLastPathComponent();
            return lastContainer.GetPageTotal();
        }

        /// <summary>
        /// The base version does not read fields and returns a marker text made of the ID and a
        /// localized not-supported message.
        /// </summary>
        public virtual object GetFieldValue(string field)
        {
            StringBuilder buff = new StringBuilder();
            buff.Append("[");
            buff.Append(ID);
            buff.Append(ResManager.LoadKDString("不支持getFieldValue(string field)]","002024030007195",SubSystemType.BOS));
            return buff.ToString();
        }

        public virtual void SetDynamicDecimal(string field)
        {
        }

        /// <summary>
        /// Keys starting with "style." and longer than six characters go to style access without
        /// the prefix, e.g. "style.font" sets "font"; anything else, including "style." alone, goes
        /// to the extension map. GetProperty reads with the same rule.
        /// </summary>
        public virtual void SetProperty(string key, object value)
        {
            if (key.StartsWith("style.") && key.Length > 6)
            {
                getStyleAccess().set(key.Substring(6), value);
            
            }
            else
            {
                getExtProps().put(key, value);
            }
        }

        public virtual object GetProperty(string key)
        {
            if (key.StartsWith("style.") && key.Length > 6)
            {
                return getStyleAccess().get(key.Substring(6));
               
            }
            else
            {
                return getExtProps().get(key);
            }
        }

        public virtual AbstractPrintWidget getPeer()
        {
            return _peer;
        }

        /// <summary>
        /// Blank-row and empty helpers win so blank rows never read real data; otherwise a
        /// per-dataset helper from the context is used, and failing that the executor's helper is
        /// returned on both remaining branches.
        /// </summary>
        public virtual IDataHelper GetDataHelper(IWidgetExecuteHelper helper, string ds)
        {
            IDataHelper fctHelper = helper.DataHelper;
            if (fctHelper is BlankRowDataHelper || fctHelper is EmptyDataHelper)
            {
                return fctHelper;
            }

            IDataHelper dataHelper = GetContext().getDataHelper(ds);
            if (dataHelper != null)
            {
                return dataHelper;
            }
            if (helper.GetDataContext().IsOverdoData(ds))
            {
                return fctHelper;
            }
            return helper.DataHelper;
        }

        public virtual TreePath GetOutputedParent()
        {
            return _outputedParent;
        }

        public int OverHeight = 0;
        public int DesignHeight = 0;

        public virtual bool CanPrint()
        {
            return IsPrintable;
        }

        /// <summary>
        /// List&lt;LocaleValue&gt; values are joined as multi-language text without the format;
        /// anything else goes through the numeric format.
        /// </summary>
        internal string FunctionFormatVal(object functionVal, string formatStr, bool ignoreDecimal, bool ignoreZero, bool notShowZero)
        {
            if(functionVal is List<LocaleValue>)
            {
                return GetMultiLanguageValue(false, functionVal);
            }
            else
            {
                return FunctionFormatSingleValue(functionVal, formatStr,ignoreDecimal, ignoreZero, notShowZero);
            }
        }

        /// <summary>
        /// The language comes from the widget's style when it sets one, else the current culture's
        /// LCID; a non-numeric style language ID makes Convert.ToInt32 throw.
        /// </summary>
        internal string GetMultiLanguageValue(bool isUseByMerge,object outputValue)
        {
            int languageID = System.Globalization.CultureInfo.CurrentCulture.LCID;
            var style = StyleAccess.getStyle(this);
            //如果取值不为空则为按主数据资料的文本本地化语言取值格式化
            if (style != null)
            {
                languageID = string.IsNullOrEmpty(style.getLanguageID()) ? System.Globalization.CultureInfo.CurrentCulture.LCID : Convert.ToInt32(style.getLanguageID());
            }
            string result = "";
            if (outputValue != null && outputValue is List<LocaleValue>)
            {
                result = Language.GetMultiLanguageValue(_executeHelper, outputValue as List<LocaleValue>, languageID, isUseByMerge);
                //如果取不到说明设计的语言中没有输出语言的对应值，则取界面语言的值
                if (string.IsNullOrEmpty(result) && languageID != System.Globalization.CultureInfo.CurrentCulture.LCID)
                {
                    result = GetMultiLanguageValue(outputValue as List<LocaleValue>, System.Globalization.CultureInfo.CurrentCulture.LCID, isUseByMerge);
                }
            }

            return result;
        }

        /// <summary>
        /// For each LocaleValue it collects the values for the requested languages and joins them
        /// with commas, then joins all entries with commas. Example: ID 0, isUseByMerge false, an
        /// entry holding "A" and "C" for the first and third fixed IDs gives "A,C"; with
        /// isUseByMerge true it gives "A,,C".
        /// </summary>
        internal static string GetMultiLanguageValue(List<LocaleValue> lvObjs,int languageId,bool isUseByMerge)
        {
            List<string> values = new List<string>();
            //如果语言ID为0则把所有语言全部取到否则只取指定的语言
            List<int> languageIds = new List<int>();
            // A positive ID asks for that language only; zero or less asks for the three fixed IDs
            // in this order.
            if (languageId > 0)
            {
                languageIds.Add(languageId);
            }
            else
            {
                languageIds.Add(2052);
                languageIds.Add(3076);
                languageIds.Add(1033);
            }

            foreach(var localeValue in lvObjs)
            {
                List<string> localeValues = new List<string>();
                bool useOther = false;
                for(int i = 0; i < languageIds.Count; i++)
                {
                    string cur = string.Empty;
                    localeValue.TryGetValue(languageIds[i], out cur);
                    if (isUseByMerge || !string.IsNullOrEmpty(cur))
                    {
                        if (!string.IsNullOrEmpty(cur))
                            useOther = true;
                        localeValues.Add(cur);
                    }
                }
                //如果有一种语言的值则把不同语言的值加载一起
                if (useOther)
                    values.Add(string.Join(",", localeValues.ToArray()));
                else
                    values.Add(null);
            }
            return string.Join(",", values.ToArray());
        }
        /// <summary>
        /// Blank format or blank value returns the value as text unchanged, as does a format string
        /// Formats.getFormat cannot resolve; otherwise the value is wrapped in a Variant and
        /// formatted with the ignore and zero flags.
        /// </summary>
        internal string FunctionFormatSingleValue(object functionVal,string formatStr, bool ignoreDecimal, bool ignoreZero, bool notShowZero)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(formatStr) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(functionVal)) return ObjectUtils.Object2String(functionVal);
            //异常的格式化字符串直接
            Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle.Format format = Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle.Formats.getFormat(formatStr);
            if (format == null) return ObjectUtils.Object2String(functionVal);
            // 根据格式化规则,格式化value
            Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant.Variant variant = new Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant.Variant(functionVal);
            Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle.FormatResult result = format.format(variant, true, ignoreDecimal, ignoreZero, notShowZero);
            return result.toString();
        }

        /// <summary>
        /// Copied by Copy; GetWidgetProperty uses it to read properties from that template's cached
        /// resources instead of the current model's.
        /// </summary>
        public string TemplateId { get; set; } = null;

        // 获取控件属性当前值（必须通过此方法，否则将返回获取不到的动态控件的属性默认值）
        internal object GetWidgetProperty(IWidgetExecuteHelper helper, AbstractPrintWidget widget, AbstractElementProperty property)
        {
            if (helper == null || widget == null || property == null) return null;
            R1PrintEngine curEngine = helper != null ? helper.GetCurPrintEngine() : null;
            if (curEngine == null) return null;
            StaticResource staticRes = curEngine.CurrentRuntimeModel != null ? curEngine.CurrentRuntimeModel.StaticRes : null;
            if (staticRes == null) return null;

            StaticResource targetRes = staticRes;
            if (curEngine.CurrentRuntimeModel.PrintCacheManager != null && !string.IsNullOrEmpty(widget.TemplateId))
            {
                targetRes = curEngine.CurrentRuntimeModel.PrintCacheManager.GetResourceByTemplateId(widget.TemplateId);
            }

            object result = null;
            property.TryGetProp(widget, targetRes, out result);
            return result;
        }

        public bool WhiteSpaceIgnoreCellCode { get; set; } = false;
        public bool WhiteSpaceIgnoreBarCode { get; set; } = false;
	}
}
