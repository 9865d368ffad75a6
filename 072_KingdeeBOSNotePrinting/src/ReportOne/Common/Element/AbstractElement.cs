/*
 * Base class for printable elements. It holds the id, hide and print-data flags, scripts, export
 * and barcode flags, and a concurrent map of dynamic properties. Style is kept as StyleAttributes,
 * the source, plus a cached Style derived from it; GetStyle rebuilds the cache when the attributes
 * are dirty. Property-change events go to a lazily created listener list. The pre/suffix cell-code
 * accessors are empty defaults that cells override. The two currency methods read the style's
 * number format and report a binding to the currency symbol field through a callback, in the old
 * or the new parameter form.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.Util;
using CommonUtil = Kingdee.BOS.NotePrinting.Util.CommonUtil;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element;

/// <summary>
///     可打印元素的抽象基类
/// </summary>
public abstract class AbstractElement : IElement
{
    internal ConcurrentDictionary<string, object> PropMap = new(); //保存控件动态属性

    /// <summary>
    /// GetStylePanelKeys hands out this same static array, so a caller that changes an entry
    /// changes it for every element.
    /// </summary>
    public static string[] ALL_STYLE_PANELS =
    {
        "digitFormat", "alignment", "padding", "font", "border", "interior"
    };

    private string _id;

    private bool _isHide;

    private bool _isPrintDataOnly;
    private string _preScript;

    /// <summary>
    /// _sa is the source of style data; _style is a cache built from it by Styles.getStyle, or
    /// replaced directly through SetStyle.
    /// </summary>
    private Style _style;
    private StyleAttributes _sa;
    private string _script;
    protected ArrayList _listenerList;

    /// <summary>
    /// 导出pdf时是否拉伸此控件
    /// </summary>
    private bool useStretchInExport = false;

    /// <summary>
    /// 单元格换行方式
    /// </summary>
    private int wrapWordVersion;

    /// <summary>
    ///     数据模板绑定id
    /// </summary>
    private string dbTemplateId;

    /// <summary>
    /// 是否为新建
    /// </summary>
    private bool isNewCreate = false;
    /// <summary>
    /// 是否忽略单元格条码值空格字符
    /// </summary>
    private bool whiteSpaceIgnoreCellCode = false;
    /// <summary>
    /// 是否忽略条码值空格字符
    /// </summary>
    private bool whiteSpaceIgnoreBarCode = false;

    public abstract int ElementType { get; }

    public virtual bool IsPrintDataOnly
    {
        get => _isPrintDataOnly;
        set => _isPrintDataOnly = value;
    }

    /// <summary>
    ///     得到控件编号
    /// </summary>
    /// <returns>控件编号,如R1</returns>
    public string GetId()
    {
        return _id;
    }

    /// <summary>
    ///     设置元素编号
    /// </summary>
    public void SetId(string strID)
    {
        _id = strID;
    }

    public void SetHide(bool isHide)
    {
        _isHide = isHide;
    }

    public bool IsHide()
    {
        return _isHide;
    }

    /// <summary>
    /// Lazily assigns an empty attribute set without touching _style; after this, GetStyle no
    /// longer returns null early but returns the old cached style unless the attributes are dirty.
    /// </summary>
    public StyleAttributes GetNotNullSA()
    {
        if (_sa == null)
        {
            _sa = Styles.getEmptySA();
        }

        return _sa;
    }

    public StyleAttributes GetStyleAttribute()
    {
        return _sa;
    }

    /// <summary>
    /// Rebuilds the cached style at once, so GetStyle gives a matching result even before any dirty
    /// flag is set; null clears both fields.
    /// </summary>
    public void SetStyleAttribute(StyleAttributes sa)
    {
        _sa = sa;
        if (sa == null)
        {
            _style = null;
        }
        else
        {
            _style = Styles.getStyle(_sa);
        }
    }

    public Style GetStyle()
    {
        // With no attributes the result is null, even if SetStyle stored a style.
        if (_sa == null) return null;
        // The cache is rebuilt only when the attributes report changes, and the flag is cleared so
        // that later calls reuse it.
        if (_sa.isDirty())
        {
            _style = Styles.getStyle(_sa);
            _sa.clearDirtyFlag();
        }

        return _style;
    }

    /// <summary>
    ///     设置样式
    /// </summary>
    public void SetStyle(Style style)
    {
        // Replaces only the cache; the next dirty attribute change overwrites it, and it is never
        // returned while _sa is null.
        _style = style;
    }

    /// <summary>
    /// Created on first use, so elements with no listeners allocate nothing.
    /// </summary>
    private ArrayList getEventListenerList()
    {
        if (_listenerList == null)
        {
            _listenerList = new ArrayList();
        }

        return _listenerList;
    }

    public void addPropertyChangeListener(PropertyChangeListener l)
    {
        getEventListenerList().Add(l);
    }

    public void removePropertyChangeListener(PropertyChangeListener l)
    {
        getEventListenerList().Remove(l);
    }

    /// <summary>
    /// Both value overloads wrap the change with this element as source and pass it to the args
    /// overload.
    /// </summary>
    protected void firePropertyChange(string propertyName, int oldValue, int newValue)
    {
        firePropertyChange(new PropertyChangeEventArgs(
            this,
            propertyName,
            oldValue,
            newValue
        ));
    }

    protected void firePropertyChange(string propertyName, object oldValue, object newValue)
    {
        firePropertyChange(new PropertyChangeEventArgs(
            this,
            propertyName,
            oldValue,
            newValue
        ));
    }

    protected void firePropertyChange(PropertyChangeEventArgs e)
    {
        // Copies the list into an array first, so listeners that add or remove listeners during
        // notification do not disturb the loop; the most recently added listener is notified first
        // and null entries are skipped.
        var listeners = (PropertyChangeListener[])getEventListenerList().ToArray(typeof(PropertyChangeListener));
        for (var i = listeners.Length - 1; i >= 0; i--)
            if (listeners[i] != null)
                listeners[i].PropertyChange(e);
    }

    public string[] GetStylePanelKeys()
    {
        return ALL_STYLE_PANELS;
    }

    /// <summary>
    ///     控件运行时需要解释执行的脚本
    /// </summary>
    /// <returns>脚本</returns>
    public string GetScript()
    {
        return _script;
    }

    /// <summary>
    ///     设置控件运行时需要解释执行的脚本
    /// </summary>
    /// <param name="str"> 控件运行时需要解释执行的脚本</param>
    public void SetScript(string str)
    {
        _script = str;
    }

    /// <summary>
    ///     控件渲染前需要解释执行的脚本
    /// </summary>
    /// <returns>脚本</returns>
    public string GetPreScript()
    {
        return _preScript;
    }

    /// <summary>
    ///     设置控件渲染前需要解释执行的脚本
    /// </summary>
    /// <param name="str"> 脚本</param>
    public void SetPreScript(string str)
    {
        _preScript = str;
    }

    /// <summary>
    /// 获取菜单Key
    /// </summary>
    /// <returns>菜单key,默认是对象类型</returns>
    public string GetPopupMenuKey()
    {
        // Uses the runtime type's full name, so each concrete subclass gets its own menu key
        // without overriding.
        return GetType().FullName;
    }

    /// <summary>
    /// 设置元素前导编码
    /// </summary>
    /// <param name="preCode">前导编码</param>
    public virtual void setPreCellCode(string preCode)
    {
        //do-nothing，具体的由单元格来实现
    }

    /// <summary>
    /// 获取元素的前导编码
    /// </summary>
    /// <returns>元素的前导编码</returns>
    public virtual string getPreCellCode()
    {
        //do-nothing,具体的由单元格来实现
        return "";
    }

    /// <summary>
    /// 设置元素的后续编码
    /// </summary>
    /// <param name="sufCode">后续编码</param>
    public virtual void setSufCellCode(string sufCode)
    {
        //do-nothing,具体的由单元格来实现
    }

    /// <summary>
    /// 获取元素的后续编码
    /// </summary>
    /// <returns>后续编码</returns>
    public virtual string getSufCellCode()
    {
        //do-nothing，具体的有单元格来实现
        return "";
    }

    /// <summary>
    /// Concrete elements supply their id prefix, for example "cell" for grid cells and "column" for
    /// grid columns.
    /// </summary>
    public abstract string GetIdPrefix();

    public abstract string GetTypePrompt();

    /// <summary>
    /// Default null means no extra property panels; subclasses override this to list them.
    /// </summary>
    public virtual string[] GetPropertyPanelKeys(ICompositeObject co)
    {
        return null;
    }

    public virtual IPropertyPanel getExtendPropertyPanel(string key)
    {
        return null;
    }

    /// <summary>
    /// 导出pdf时是否拉伸此控件 [二开接口]
    /// </summary>
    /// <param name="value">是否拉伸</param>
    public void SetUseStretchInPdfExport(bool value)
    {
        useStretchInExport = value;
    }

    /// <summary>
    /// 获得导出pdf时是否拉伸此控件
    /// </summary>
    /// <returns>是否拉伸</returns>
    public bool GetUseStretchInPdfExport()
    {
        return useStretchInExport;
    }

    /// <summary>
    /// 绑定字段
    /// </summary>
    internal virtual void ActionControlBindData(IElement parent,
        Action<string, string, Field, bool> FieldAction)
    {
    }
    
    /// <summary>
    /// 绑定字段 新版本的绑定方法，参数统一封装在 ActionParams 中
    /// </summary>
    internal virtual void NewActionControlBindData(IElement parent, Action<ActionParams> FieldAction)
    {       
    }

    /// <summary>
    /// Set Or Get 自动换行方式
    /// </summary>
    public int WrapWordVersion
    { get => wrapWordVersion; set => wrapWordVersion = value; }

    /// <summary>
    /// 绑定数据模板对象
    /// </summary>
    public string DBTemplateId
    { get => dbTemplateId; set => dbTemplateId = value; }

    /// <summary>
    /// 是否是新拖放创建的
    /// </summary>
    public bool IsNewCreate { get => isNewCreate; set => isNewCreate = value; }

    /// <summary>
    /// Set Or Get  是否忽略单元格条码值空格字符
    /// </summary>
    public bool WhiteSpaceIgnoreCellCode { get => whiteSpaceIgnoreCellCode; set => whiteSpaceIgnoreCellCode = value; }

    /// <summary>
    /// Set Or Get 是否忽略条码值空格字符
    /// </summary>
    public bool WhiteSpaceIgnoreBarCode { get => whiteSpaceIgnoreBarCode; set => whiteSpaceIgnoreBarCode = value; }

    /// <summary>
    ///     如果表达式里有数值类型格式设置货币类型，需要把后台数据源绑定到此对象里
    /// </summary>
    internal void AddCurrencyDataSource(Action<string, string, Field, bool> FieldAction)
    {
        // A binding is reported only when there is a callback, a style, a non-empty number format,
        // and both a source and a field parsed from it; any missing piece ends the call with no
        // binding.
        if (FieldAction == null) return;
        var style = GetStyle();
        if (style == null) return;
        var format = style.getNumberFormat();
        if (StringUtils.IsEmpty(format)) return;
        var src = string.Empty;
        var field = string.Empty;
        // Parses the format into the source and the field; both start empty, so an unparsed format
        // leaves them empty and the next check returns.
        CommonUtil.GetCurrenCyBindData(format, ref src, ref field);
        if (StringUtils.IsEmpty(src) || StringUtils.IsEmpty(field)) return;
        // Binds the symbol sub-field of the parsed field; if the field is F1, the call receives
        // source, "F1.FSYSMBOL", null and false.
        field += ".FSYSMBOL";
        FieldAction(src, field, null, false);
    }
    
    /// <summary>
    ///     如果表达式里有数值类型格式设置货币类型，需要把后台数据源绑定到此对象里
    /// </summary>
    internal void NewAddCurrencyDataSource(Action<ActionParams> FieldAction)
    {
        // Same steps as AddCurrencyDataSource, but the binding is packed into ActionParams;
        // IsStatOnceField keeps its default false.
        if (FieldAction == null) return;
        var style = GetStyle();
        if (style == null) return;
        var format = style.getNumberFormat();
        if (StringUtils.IsEmpty(format)) return;
        var src = string.Empty;
        var field = string.Empty;
        CommonUtil.GetCurrenCyBindData(format, ref src, ref field);
        if (StringUtils.IsEmpty(src) || StringUtils.IsEmpty(field)) return;
        field += ".FSYSMBOL";
        var actionParams = new ActionParams()
        {
            DataSource = src,
            FieldName = field,
            BindField = null,
            UniqueInsert = false,
        };
        FieldAction(actionParams);
    }
}
