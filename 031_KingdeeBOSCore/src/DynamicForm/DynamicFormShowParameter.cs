/*
 * Collects the settings for opening a dynamic form and turns them into the JSON sent to the web
 * client. The constructor creates the collections and sets defaults, callers then adjust
 * properties, and CreateWebParams writes everything into one JSONObject. Many keys are written
 * only when they differ from a default, while others are always sent. When FluidSettings is set,
 * GetFluidFormParams converts that DynamicObject's element rows into nested layout JSON. Derived
 * classes can override CreateWebParams, call the base and add keys. BuildUrlEncodeParam is a
 * separate static helper that appends a JSONObject's keys to a URL as a query string.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.SqlBuilder;
using System.Linq;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 显示动态表单插件参数
    /// </summary>
    [Serializable]
    public class DynamicFormShowParameter
    {
        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 显示的表单ID
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 扩展的表单ID
        /// </summary>
        public string FormIdExt { get; set; }

        /// <summary>
        /// 表单布局ID
        /// </summary>
        public string LayoutId { get; set; }

        /// <summary>
        /// 插件窗口打开时的高度
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// MaxHeight
        /// </summary>
        public int MaxHeight { get; set; }

        /// <summary>
        /// 插件窗口打开时的宽度
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 垂直偏移
        /// </summary>
        public int VOffset { get; set; }

        /// <summary>
        /// 水平偏移
        /// </summary>
        public int HOffset { get; set; }

        /// <summary>
        /// 上级页面的ID
        /// </summary>
        public string ParentPageId { get; set; }

        /// <summary>
        /// 详情展示所在容器ID
        /// </summary>
        public string ConsoleDetailId { get; set; }

        /// <summary>
        /// 当前页面的PageId
        /// </summary>
        public string PageId { get; set; }

        /// <summary>
        /// 浏览器跟踪页面ID
        /// </summary>
        public string TraceId { get; set; }

        /// <summary>
        /// 显示插件集合
        /// </summary>
        public List<Metadata.FormElement.PlugIn> DynamicPlugins { get; private set; }

        /// <summary>
        /// 客户端自定义参数
        /// </summary>
        public Dictionary<string, string> CustomParams { get; private set; }

        /// <summary>
        /// 客户端自定义复杂参数
        /// </summary>
        public Dictionary<string, object> CustomComplexParams { get; private set; }

        /// <summary>
        /// 权限项目ID
        /// </summary>
        public string PermissionItemId { get; set; }

        /// <summary>
        /// 【唯一标识】子系统SubSystemId
        /// </summary>
        public string SubSystemId { get; set; }

        /// <summary>
        /// 顶级分类ID
        /// </summary>
        public string TopClassId { get; set; }

        /// <summary>
        /// 【唯一标识】ObjectTypeId，用于区分同一张表单单据类型的显示控制
        /// </summary>
        public string ObjectTypeId { get; set; }

        /// <summary>
        /// 是否等待回调完成才关闭当前表单
        /// </summary>
        public bool SyncCallBackAction { get; set; }

        /// <summary>
        /// 窗体标题名称
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// The delegate is excluded from serialization. After deserialization, CustomUIMetaData
        /// reads as null until it is set again.
        /// </summary>
        [NonSerialized]
        private Action<Kingdee.BOS.Core.DynamicForm.CustomUIMetaDataArgs> _customUIMetaData;

        /// <summary>
        /// 完成UI初始化之后，同步调用插件自定义覆盖控制方法
        /// </summary>
        public Action<Kingdee.BOS.Core.DynamicForm.CustomUIMetaDataArgs> CustomUIMetaData
        {
            get { return _customUIMetaData; }
            set { _customUIMetaData = value; }
        }

        /// <summary>
        /// 初始化界面控件
        /// </summary>
        public ControlStateCollection InitControlStates { get; private set; }

        /// <summary>
        /// 隐藏最小化按钮
        /// </summary>
        public bool HiddenMinButton { get; set; }

        /// <summary>
        /// 显示最大化按钮
        /// </summary>
        public bool ShowMaxButton { get; set; }

        /// <summary>
        /// 隐藏折叠按钮
        /// </summary>
        public bool HiddenCollapseButton { get; set; }

        /// <summary>
        /// 隐藏关闭按钮
        /// </summary>
        public bool HiddenCloseButton { get; set; }

        /// <summary>
        /// 打开的表单是否按组织隔离
        /// </summary>
        public bool IsIsolationOrg { get; set; }

        /// <summary>
        /// 激活“核心业务未处理完成”提示横幅
        /// </summary>
        public bool ActiveVerifyBannerTip { get; set; }

        /// <summary>
        /// 允许缩放大小
        /// </summary>
        public bool Resizable { get; set; }

        /// <summary>
        /// 是否显示表单的标题条（默认为显示）
        /// </summary>
        public bool TitleVisible { get; set; }

        /// <summary>
        /// 隐藏主表标题字段（默认为显示）
        /// </summary>
        public bool IsGrandTitle { get; set; }

        /// <summary>
        /// 手机界面：是否启动loading转圈的方式来等待完成界面加载
        /// </summary>
        public bool NoBusy { get; set; }

        /// <summary>
        /// 默认的窗口尺寸样式
        /// </summary>
        public DefaultFormSizeStyle DefaultFormSizeStyle { get; set; }

        /// <summary>
        /// 流式布局配置
        /// </summary>
        public DynamicObject FluidSettings { get; set; }

        /// <summary>
        /// 禁用前端对象模型对于绑定关联数据包实体的限制
        /// </summary>
        public bool NetCtrlDisable { get; set; }

        /// <summary>
        /// DMS对象模型加载时，按内容调整表单尺寸
        /// </summary>
        public int SizeToContent { get; set; }

        /// <summary>
        /// DMS对象模型加载时，表单兼容版本
        /// </summary>
        public int CompatibilityMode { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public DynamicFormShowParameter()
        {
            // Both parameter dictionaries ignore key case, so "Width" and "width" share one entry
            // and a later assignment replaces the earlier value.
            this.CustomParams = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            this.CustomComplexParams = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            // These collections are created only here and have private setters. They are never
            // null, and callers add to them rather than replace them.
            this.DynamicPlugins = new List<Metadata.FormElement.PlugIn>();
            this.OpenStyle = new OpenStyle();
            this.InitControlStates = new ControlStateCollection();
            // MultiSelect starts true, so CreateWebParams sends multiSelect only when a caller
            // turns it off.
            this.MultiSelect = true;
            this.VOffset = 0;
            this.HOffset = 0;
            this.ShowMaxButton = true;
            this.HiddenCloseButton = false;
            // The collapse button starts hidden. CreateWebParams writes hiddencollapsebutton only
            // when this is changed to false.
            this.HiddenCollapseButton = true;
            this.ActiveVerifyBannerTip = false;
            //默认可放大
            this.Resizable = true;
            //默认显示标题栏
            this.TitleVisible = true;

            this.SyncCallBackAction = true;
            // DspDefine is the starting size style. CreateWebParams does not write this property.
            this.DefaultFormSizeStyle = DefaultFormSizeStyle.DspDefine;
        }

        /// <summary>
        /// 打开方式参数
        /// </summary>
        public OpenStyle OpenStyle { get; private set; }

        /// <summary>
        /// 创建WebParams
        /// </summary>
        /// <returns></returns>
        public virtual JSONObject CreateWebParams()
        {
            // The keys below fall into three groups: always written, written only when set or
            // non-default, and forwarded from the two custom dictionaries.
            JSONObject initeParam = new JSONObject();
            // Whatever GetControlStates returns is always included, even for an empty collection.
            initeParam.Put("initcontrolstates", this.InitControlStates.GetControlStates());
            initeParam.Put(FormConst.FORM_ID, this.FormId);
            // A blank or whitespace-only LayoutId or FormIdExt is left out rather than sent as an
            // empty string.
            if (!string.IsNullOrWhiteSpace(this.LayoutId))
            {
                initeParam.Put(FormConst.LAYOUT_ID, this.LayoutId);
            }
            if (!string.IsNullOrWhiteSpace(this.FormIdExt))
            {
                initeParam.Put(FormConst.FORM_IdExt, this.FormIdExt);
            }
            // Sizes of 0 or less are simply absent. For example, Width 0 with Height 400 sends
            // only "height": 400.
            if (this.Width > 0)
                initeParam.Put("width", this.Width);
            if (this.Height > 0)
                initeParam.Put("height", this.Height);
            if (this.MaxHeight > 0)
                initeParam.Put("maxHeight", this.MaxHeight);
            if (this.SizeToContent > 0)
                initeParam.Put("sizetocontent", this.SizeToContent);
            if (this.CompatibilityMode > 0)
                initeParam.Put("compatibilitymode", this.CompatibilityMode);
            // Offsets are sent only when non-zero, so negative values do go out.
            if (VOffset != 0)
            {
                initeParam.Put("VOffset", VOffset);
            }
            if (HOffset != 0)
            {
                initeParam.Put("HOffset", HOffset);
            }
            // The close, verify-banner and min-button flags are sent only when true. Their
            // defaults are false, so an unchanged instance omits them.
            if (HiddenCloseButton)
            {
                initeParam.Put("hiddenclosebutton", HiddenCloseButton);
            }
            // This test is inverted. The collapse flag defaults to true and is only sent, as
            // false, when a caller shows the button.
            if (!HiddenCollapseButton)
            {
                initeParam.Put("hiddencollapsebutton", HiddenCollapseButton);
            }
            if (ActiveVerifyBannerTip)
            {
                initeParam.Put("activeVerifyBannerTip", ActiveVerifyBannerTip);
            }
            // These keys are written every time, even when the property is still null.
            initeParam.Put("parentPageId", this.ParentPageId);
            initeParam.Put("consoledetailid", this.ConsoleDetailId);
            initeParam.Put(FormConst.SubSystemId, this.SubSystemId);
            initeParam.Put("TopClassId", this.TopClassId);
            initeParam.Put("showmaxbutton", ShowMaxButton);
            initeParam.Put("resizable", Resizable);
            initeParam.Put("titlevisible", TitleVisible);
            initeParam.Put("IsGrandTitle", IsGrandTitle);
            if (HiddenMinButton)
            {
                initeParam.Put("hiddenminbutton", HiddenMinButton);
            }

            // Upper-cases the target key in place on the OpenStyle object before it is written
            // below. A second call leaves it as it is.
            if (this.OpenStyle.TagetKey != null)
            {
                this.OpenStyle.TagetKey = this.OpenStyle.TagetKey.ToUpperInvariant();
            }

            //把参数转发到前端
            foreach (string key in CustomParams.Keys)
            {
                // Each custom string parameter becomes a top-level key after the fixed keys above,
                // using the casing it was first stored under.
                initeParam.Put(key, CustomParams[key]);
            }
            //复杂类型参数转发到前端
            foreach (string key in CustomComplexParams.Keys)
            {
                // Complex values are put as objects rather than converted to strings.
                initeParam.Put(key, CustomComplexParams[key]);
            }

            // The plugin list and OpenStyle are always written, even when the list is empty.
            initeParam.Put("dynamicplugins", DynamicPlugins);
            initeParam.Put("openstyle", this.OpenStyle);
            // PageId uses a blank check. The three ids below test only for null, so an empty
            // PermissionItemId is still sent.
            if (!string.IsNullOrWhiteSpace(this.PageId))
            {
                initeParam.Put(FormConst.PAGE_ID, this.PageId);
            }
            if (PermissionItemId != null)
            {
                initeParam.Put(FormConst.PermissionItemId, PermissionItemId);
            }
            if (SubSystemId != null)
            {
                initeParam.Put(FormConst.SubSystemId, SubSystemId);
            }
            if (ObjectTypeId != null)
            {
                initeParam.Put(FormConst.ObjectTypeId, ObjectTypeId);
            }
            // Caption is always written, null included.
            initeParam.Put("Caption", Caption);

            // This key is written as the string "false" rather than a boolean, and only when
            // multi-select is off. isSaveFormSize likewise goes out as the string "true".
            if (!MultiSelect)
            {
                initeParam.Put("multiSelect", "false");
            } 
            
            if (IsSaveFormSize)
            {
                initeParam.Put("isSaveFormSize", "true");
            }

            // The F8 list minimums go out under the names metaHeight and metaWidth, and only when
            // positive.
            if (F8ListMinHeight > 0)
            {
                initeParam.Put("metaHeight", F8ListMinHeight);
            }

            if (F8ListMinWidth > 0)
            {
                initeParam.Put("metaWidth", F8ListMinWidth);
            }

            // noBusy is sent only when true.
            if (NoBusy)
            {
                initeParam.Put("noBusy", NoBusy);
            }

            // With ENABLE false, GetFluidFormParams returns null and no fluidSettings key is
            // added. An exception inside it propagates out of CreateWebParams.
            if (FluidSettings != null)
            {
                JSONObject fluidObj = this.GetFluidFormParams();
                if (fluidObj != null)
                {
                    initeParam.Put("fluidSettings", fluidObj);
                }
            }

            //禁用前端针对对象模型获取关联包的限制
            initeParam.Put("netCtrlDisable", this.NetCtrlDisable);
            return initeParam;

        }

        /// <summary>
        /// 拼接URL参数
        /// </summary>
        /// <param name="url"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static string BuildUrlEncodeParam(string url, JSONObject param)
        {
            // Appends each key as key=value in the JSONObject's key order, joined by "&". For
            // example, url "page" with keys a=1 and b=2 yields "page?a=1&b=2". A null param, or
            // one with no keys, returns the url unchanged.
            StringBuilder encodeUrlsb = new StringBuilder();
            encodeUrlsb.Append(url);
            if (param != null)
            {
                if (param.Keys.Count > 0)
                {
                    encodeUrlsb.Append("?");
                }
                // i counts the pairs written so far, so "&" goes between pairs but not after the
                // last. With three keys, separators follow only the first and the second.
                int i = 1;
                foreach (string key in param.Keys)
                {
                    // The value is joined through string concatenation, so it contributes its
                    // ToString text and a null value gives "key=".
                    encodeUrlsb.Append(key + "=" + param[key]);
                    if (i < param.Keys.Count)
                    {
                        encodeUrlsb.Append("&");
                    }
                    i++;
                }
            }

            return encodeUrlsb.ToString();
        }


        /// <summary>
        /// 多选
        /// </summary>
        public bool MultiSelect { get; set; }

        /// <summary>
        /// Sent as metaHeight only when positive; 0 leaves it out.
        /// </summary>
        public int F8ListMinHeight { get; set; }

        /// <summary>
        /// Sent as metaWidth only when positive.
        /// </summary>
        public int F8ListMinWidth { get; set; }

        /// <summary>
        /// 是否保存表单尺寸
        /// </summary>
        public bool IsSaveFormSize { get; set; }

        /// <summary>
        /// 获取布局相关设定
        /// format:{metaSetting:{},specSpliter:true,useSeq:true,ignoreFirstVis:true,bizBlocks:["fieldset1",...],bizFields:["F_001",...]}
        /// </summary>
        /// <returns></returns>
        public JSONObject GetFluidFormParams()
        {
            // res stays null unless settings exist and ENABLE is true. isOk is set once the
            // top-level object is built, and the finally block clears res when isOk is still
            // false.
            JSONObject res = null;
            bool isOk = false;
            try
            {
                DynamicObject fluidSettings = this.FluidSettings;
                // The cast needs ENABLE to hold a bool. A null or non-bool value throws and goes
                // to the catch below.
                if (fluidSettings == null || !((bool)fluidSettings["ENABLE"]))
                {
                    return res;
                }
                // In the output, metaSetting maps each upper-cased element key to its settings,
                // and bizBlocks and bizFields list keys by role. useSeq and ignoreFirstVis are
                // copied unchanged.
                res = new JSONObject();
                JSONObject matesetting = new JSONObject();
                JSONArray blocksArr = new JSONArray();
                JSONArray fieldArr = new JSONArray();
                res.Put("metaSetting", matesetting);
                res.Put("bizBlocks", blocksArr);
                res.Put("bizFields", fieldArr);
                res.Put("useSeq", fluidSettings["UseSeq"]);
                res.Put("ignoreFirstVis", fluidSettings["IgnoreFirstVis"]);
                // This is set once the top-level object exists. The row loop can still throw after
                // this point.
                isOk = true;
                bool hasSpliter = false;

                // A missing or non-collection Bas_FluidElSets leaves metaSetting, bizBlocks and
                // bizFields empty.
                DynamicObjectCollection entryColl = fluidSettings["Bas_FluidElSets"] as DynamicObjectCollection;
                if (entryColl != null)
                {
                    foreach (DynamicObject entry in entryColl)
                    {
                        bool isDashBoard = false;
                        // Keys are upper-cased so all three outputs use one casing. A null
                        // FieldKey throws here, and a blank key skips the whole row.
                        string key = entry["FieldKey"].ToString().ToUpperInvariant();
                        if (string.IsNullOrWhiteSpace(key))
                            continue;
                        JSONObject entrySetting = new JSONObject();
                        string title = entry["Title"].ToString();
                        bool useTitle = false;
                        // Flags and numbers are parsed from their string forms, and anything
                        // unparsable counts as false or 0. The title is sent only when UseTitle
                        // parses as true.
                        bool.TryParse(entry["UseTitle"].ToString(), out useTitle);
                        if (useTitle)
                        {
                            entrySetting.Put("title", title);
                        }
                        entrySetting.Put("visible", entry["Visible"]);
                        bool spliter = false;
                        bool.TryParse(entry["Spliter"].ToString(), out spliter);
                        if (spliter)
                        {
                            // A single row with Spliter true is enough to add specSpliter to the
                            // result after the loop.
                            hasSpliter = true;
                            entrySetting.Put("spliter", spliter);
                        }
                        int seq = 0;
                        int.TryParse(entry["SEQ"].ToString(), out seq);
                        // A missing, zero or negative SEQ is replaced by 10000 rather than left
                        // out, so every written row carries a seq.
                        if (seq > 0)
                        {
                            entrySetting.Put("seq", seq);
                        }
                        else
                        {
                            entrySetting.Put("seq", 10000);
                        }
                        // height, width, y, x, absOrType and fluidType are sent only when
                        // positive.
                        int height = 0;
                        int.TryParse(entry["Height"].ToString(), out height);
                        if (height > 0)
                        {
                            entrySetting.Put("height", height);
                        }
                        int minHeight = 0;
                        int.TryParse(entry["MinHeight"].ToString(), out minHeight);
                        // minHeight and minWidth are sent for any non-zero value, negatives
                        // included, unlike height and width.
                        if (minHeight != 0)
                        {
                            entrySetting.Put("minHeight", minHeight);
                        }
                        int width = 0;
                        int.TryParse(entry["Width"].ToString(), out width);
                        if (width > 0)
                        {
                            entrySetting.Put("width", width);
                        }
                        int minWidth = 0;
                        int.TryParse(entry["MinWidth"].ToString(), out minWidth);
                        if (minWidth != 0)
                        {
                            entrySetting.Put("minWidth", minWidth);
                        }
                        int y = 0;
                        int.TryParse(entry["Top"].ToString(), out y);
                        if (y > 0)
                        {
                            entrySetting.Put("y", y);
                        }
                        int x = 0;
                        int.TryParse(entry["Left"].ToString(), out x);
                        if (x > 0)
                        {
                            entrySetting.Put("x", x);
                        }
                        int ABSOrType = 0;
                        int.TryParse(entry["ABSOrType"].ToString(), out ABSOrType);
                        if (ABSOrType > 0)
                        {
                            entrySetting.Put("absOrType", ABSOrType);
                        }
                        int fluidType = 0;
                        int.TryParse(entry["FluidType"].ToString(), out fluidType);
                        if (fluidType > 0)
                        {
                            entrySetting.Put("fluidType", fluidType);
                        }

                        // A Field row goes to bizFields and is never a block. FieldSet and
                        // FixedFieldSet rows always go to bizBlocks. Any other fluid type joins
                        // bizBlocks only when its DashBoard flag is true, and that flag must hold
                        // a bool or the cast throws.
                        FluidCtrlType fluidCtrlType = (FluidCtrlType)fluidType;
                        switch (fluidCtrlType)
                        {
                            case FluidCtrlType.Field:
                                fieldArr.Add(key);
                                break;
                            case FluidCtrlType.FieldSet:
                            case FluidCtrlType.FixedFieldSet:
                                isDashBoard = true;
                                blocksArr.Add(key);
                                break;
                            default:
                                fluidCtrlType = FluidCtrlType.Default;
                                isDashBoard = (bool)entry["DashBoard"];
                                if (isDashBoard)
                                {
                                    blocksArr.Add(key);
                                }
                                break;
                        }
                        // The dashboard object is written only when DashBoard is true and the row
                        // counts as a block; otherwise "dashboard" is false. For example, a Field
                        // row with DashBoard true and a FieldSet row with DashBoard false both get
                        // "dashboard": false.
                        bool dashBoard = (bool)entry["DashBoard"];
                        if (dashBoard)
                        {
                            if (isDashBoard)
                            {
                                JSONObject dashSetting = new JSONObject();
                                entrySetting.Put("dashboard", dashSetting);
                                dashSetting.Put("expand", entry["DashboardExpand"]);
                                dashSetting.Put("locked", entry["DashboardLock"]);
                                dashSetting.Put("enabled", entry["DashboardEnable"]);
                            }
                            else
                            {
                                entrySetting.Put("dashboard", false);
                            }
                        }
                        else
                        {
                            entrySetting.Put("dashboard", false);
                        }

                        //子项设置字段，以element key作为属性名
                        matesetting.Put(key, entrySetting);
                    }
                    // specSpliter is added only when at least one row set Spliter, so otherwise it
                    // is absent rather than false.
                    if (hasSpliter)
                    {
                        res.Put("specSpliter", hasSpliter);
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors are logged with the context and rethrown, so CreateWebParams sees the
                // exception rather than a null result.
                isOk = false;
                LoggerWithContext.Error(this.Context, "BOS", ex.Message, ex);
                throw ex;
            }
            finally
            {
                // On the failure path res is cleared, while the exception still propagates from
                // the catch.
                if (!isOk)
                {
                    res = null;
                }
            }
            // Returns null when fluid layout is off, otherwise the filled layout object.
            return res;
        }
    }



}
