/*
 * Shows another field's appearance (SourceFieldAppearance) on a mobile bill form, translating its
 * control config, bound value and state for the mobile client. CreateControl starts from the
 * source's config, rewrites the editor type inside its "item" entry for multi-select combos,
 * attachments and pictures, then overlays this proxy's own layout, caption, colors and fonts.
 * GetBindValue reads the value through the source against the wrapped BillView and a BillModel
 * row, packs file and image values into a serialized AccessoryData list and adds symbol display
 * settings for decimal fields. GetBindStateCore adjusts the source's state in the same way. The
 * "item" config is cached in _itemConfig, shared between these calls.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.Bill;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{
    /// <summary>
    /// Without a SourceFieldAppearance the proxy renders as a plain text field with an empty value
    /// and the base class's state.
    /// </summary>
    [Serializable]
    public class MobileProxyFieldAppearance : FieldAppearance
    {
        /// <summary>
        /// Holds the source's "item" config found by CreateControl or, if still null, by
        /// GetBindValue; SysmbolFormart writes symbol keys into this same object, so those writes
        /// also show in the advConfig that still holds it.
        /// </summary>
        private JSONObject _itemConfig;

        /// <summary>
        /// 是否自动计算高度
        /// </summary>
        public override bool AutoHeight
        {
            // Always false; CreateControl sends its own "autoheight" and "mobileAutoHeight" flags
            // instead.
            get
            {
                return false;
            }
        }

        #region Constructors

        /// <summary>
        /// Delegates with an empty key so both constructors share the same defaults.
        /// </summary>
        public MobileProxyFieldAppearance() :
            this("")
        {
        }

        public MobileProxyFieldAppearance(string key) :
            base(key)
        {
            // ElementType 1063 matches the DefaultValue on the override below; the edit flag and
            // index start at 0, as their DefaultValue attributes declare.
            ElementType = 1063;
            EntryEditFlag = 0;
            EntryEditIndex = 0;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 内部控件锁类型
        /// </summary>
        [SimpleProperty]
        [System.ComponentModel.DefaultValue(1063)]
        public override int ElementType
        {
            // Re-declared only to attach SimpleProperty and DefaultValue(1063); the value is
            // stored in the base property.
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }

        /// <summary>
        /// Placeholder text; CreateControl sends it under KeyConst.EMPTYTIP only when it is not
        /// null, empty or whitespace.
        /// </summary>
        [SimpleProperty]
        public LocaleValue EmptyText
        {
            get;
            set;
        }

        /// <summary>
        /// Sent as "titleFont" only when non-blank and its size from CommonFunctionUtil.GetFontSize
        /// is not 20.25.
        /// </summary>
        [SimpleProperty]
        public string TitleFont
        {
            get;
            set;
        }

        /// <summary>
        /// 表格编辑状态
        /// </summary>
        [SimpleProperty]
        [System.ComponentModel.DefaultValue(0)]
        public int EntryEditFlag
        {
            get;
            set;
        }

        /// <summary>
        /// 表格编辑焦点
        /// </summary>
        [SimpleProperty]
        [System.ComponentModel.DefaultValue(0)]
        public int EntryEditIndex
        {
            get;
            set;
        }

        /// <summary>
        /// 源字段外观
        /// </summary>
        public FieldAppearance SourceFieldAppearance
        {
            // The wrapped appearance; when null, CreateControl, GetBindValue and GetBindStateCore
            // fall back to text-field or base-class output.
            get;
            set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The base config is used only as the source of "visible" and "margin"; the object
        /// returned is advConfig, built from the source's config or a bare textfield, with this
        /// proxy's layout, caption, alignment, style, colors and fonts written over it.
        /// </summary>
        public override JSONObject CreateControl()
        {
            JSONObject config = base.CreateControl();
            JSONObject advConfig = null;

            if (this.SourceFieldAppearance != null)
            {
                // For radio groups the generic config is discarded and CreateMobileControl's
                // output is used instead.
                advConfig = this.SourceFieldAppearance.CreateControl();
                if (this.SourceFieldAppearance is RadioGroupFieldAppearance)
                {
                    advConfig = (this.SourceFieldAppearance as RadioGroupFieldAppearance).CreateMobileControl();
                }

                #region item属性处理

                object item;
                JSONObject itemConfig;
                // Only the nested "item" entry is rewritten; _itemConfig becomes null when "item"
                // exists but is not a JSONObject, and is left unchanged when "item" is absent.
                if (advConfig.TryGetValue("item", out item))
                {
                    itemConfig = item as JSONObject;
                    _itemConfig = itemConfig;
                    if (itemConfig != null)
                    {
                        // A "kdcombo" with isMulti true becomes "kdmulist", and the outer config
                        // gets mobileAutoHeight true.
                        if (itemConfig.ContainsKey("xtype") && Convert.ToString(itemConfig["xtype"]) == "kdcombo" && itemConfig.ContainsKey("isMulti") && Convert.ToBoolean(itemConfig["isMulti"]))
                        {//多选下拉
                            itemConfig.Remove("xtype");
                            itemConfig.Put("xtype", "kdmulist");
                            advConfig.Put("mobileAutoHeight", true);
                        }
                        // Read after the combo rewrite, so a multi-select combo appears here as
                        // "kdmulist" and matches neither branch below.
                        string xtype = itemConfig.ContainsKey("xtype") ? Convert.ToString(itemConfig["xtype"]).ToString() : string.Empty;//控件类型
                        if (!StringUtils.IsEmpty(xtype))
                        {//特殊照片和附件处理
                            // Both attachment types end up as "kdfileupload"; xtypeSource keeps
                            // the original type name.
                            if (xtype == "kdfileupload" || xtype == "attachmentfield")
                            {//附件控件覆盖
                                itemConfig.Remove("xtype");
                                itemConfig.Put("xtype", "kdfileupload");
                                itemConfig.Put("xtypeSource", xtype);
                                itemConfig.Put("isShowZoom", true);//是否在附件中显示图片和文档的预览图标
                                itemConfig.Put("uploadtype", 1);//0照相机/图库；1附件;2PC端移动附件上传
                                itemConfig.Put("canupload", 1);//本地上传
                                itemConfig.Put("canAutoUpload", 1);
                                itemConfig.Put("fileStyle", 1);//上传格式FileUploadStyle.UploadOne
                            }

                        }
                        // The three picture types become "kdpicture" with uploadtype 0 instead of
                        // the attachment settings above; the two branches cannot both match
                        // because xtype holds one value.
                        if (!StringUtils.IsEmpty(xtype)
                        && (xtype == "kdpicfield" || xtype == "kdpic2field" || xtype == "kdurlpicfield"))
                        {
                            itemConfig.Remove("xtype");
                            itemConfig.Put("xtype", "kdpicture");
                            itemConfig.Put("xtypeSource", xtype);
                            itemConfig.Put("isShowZoom", true);
                            itemConfig.Put("uploadtype", 0);
                            itemConfig.Put("canupload", 1);
                            itemConfig.Put("canAutoUpload", 1);
                        }
                    }
                }
                #endregion
            }
            else
            {
                // Without a source only xtype "textfield" is set before the shared overrides
                // below.
                advConfig = new JSONObject();
                advConfig.Put("xtype", "textfield");
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.EmptyText))
            {
                advConfig.Put(KeyConst.EMPTYTIP, this.EmptyText.ToString());
            }

            // "visible" comes only from this proxy's base config: the source's value is removed
            // and replaced only if config has one, so the key is absent when config lacks it.
            if (advConfig.ContainsKey("visible"))
            {
                advConfig.Remove("visible");
            }
            if (config.ContainsKey("visible"))
            {
                advConfig.Put("visible", config["visible"]);
            }
            //boss值覆盖显示
            if (config.ContainsKey("margin"))
            {
                advConfig.Put("margin", config["margin"]);
            }

            // With Dock 5 the position and size keys are left out; any other dock sends Left, Top,
            // Width and Height as x, y, width and height and turns autoheight off.
            if (this.Dock != 5)
            {
                advConfig.Put("x", (int)this.Left);
                advConfig.Put("y", (int)this.Top);
                advConfig.Put("width", (int)this.Width);
                advConfig.Put("height", (int)this.Height);
                advConfig.Put("autoheight", false);
            }

            // The id is the key in upper case, e.g. "f_qty" gives "F_QTY".
            advConfig.Put("id", this.Key.ToUpper());
            advConfig.Put("zindex", this.ZOrderIndex);
            advConfig.Put("dock", (int)this.Dock);
            // Caption is read with StringUtils.GetString using 2 and "+"; if that gives an empty
            // string the call is repeated with 1.
            string label = StringUtils.GetString(this.Caption, 2, "+");
            if (label.Length == 0)
            {
                label = StringUtils.GetString(this.Caption, 1, "+");
            }
            advConfig.Put("labelText", label);
            advConfig.Put("labelWidth", (int)this.LabelWidth);
            // labelAlign and titleAlign are sent only when nonzero, so a 0 leaves the key out.
            if (this.TextAlign != 0)
            {
                advConfig.Put("labelAlign", (int)this.TextAlign);
            }
            #region Mobile用标题布局
            if (this.TitleAlign != 0)
            {
                advConfig.Put("titleAlign", (int)this.TitleAlign);
            }

            #endregion

            advConfig.Put("style", this.Style);
            //需与移动端客户端相同，手机上Mobile页面调用
            if (advConfig.ContainsKey("font"))
            {
                advConfig.Remove("font");
            }
            if (!string.IsNullOrWhiteSpace(this.Font) && CommonFunctionUtil.GetFontSize(this.Font) != 20.25f)
            {
                advConfig.Put("font", this.Font);
            }
            // Each color is sent only when non-empty, overwriting a key of the same name from the
            // source.
            if (!StringUtils.IsEmpty(this.TextColor))
            {
                advConfig.Put("forecolor", this.TextColor);
            }
            if (!StringUtils.IsEmpty(this.BackColor))
            {
                advConfig.Put("backcolor", this.BackColor);
            }
            if (!StringUtils.IsEmpty(this.LabelColor))
            {
                advConfig.Put("labelColor", this.LabelColor);
            }

            //需与移动端客户端相同，手机上Mobile页面调用
            if (!string.IsNullOrWhiteSpace(this.TitleFont) && CommonFunctionUtil.GetFontSize(this.TitleFont) != 20.25f)
            {
                advConfig.Put("titleFont", this.TitleFont);
            }
            return advConfig;
        }

        /// <summary>
        /// Reads the value through the source appearance against the wrapped BillView, using the
        /// BillModel data object of the source field's entity at arg.RowIndex, then patches it for
        /// sequence fields, files, images and decimal symbols. Without a source it returns the base
        /// bind value with "value" forced to "".
        /// </summary>
        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            IMobileBillView view = (IMobileBillView)arg.View;
            if (this.SourceFieldAppearance != null)
            {
                Entity entity = view.BillBusinessInfo.GetEntity(SourceFieldAppearance.Field.Entity.Key);
                var accessoryArg = new ControlBindValueArgs(view.BillView, arg.RowIndex, view.BillModel.GetEntityDataObject(entity, arg.RowIndex));
                JSONObject bindValue = this.SourceFieldAppearance.GetBindValue(accessoryArg);
                // When this proxy's field is controlled by the entity's sequence key and the row
                // has that property, the value comes from arg.RowData instead of the source.
                if (this.Field.ControlFieldKey == entity.SeqFieldKey && arg.RowData.Contains(entity.SeqDynamicProperty.Name))
                {
                    bindValue["value"] = arg.RowData[entity.SeqDynamicProperty.Name];
                }
                //附件/附件区/照相控件
                if (this.SourceFieldAppearance is FileUpdateFieldAppearance
                    || this.SourceFieldAppearance is AttachmentFieldAppearance
                    || this.SourceFieldAppearance is ImageFieldAppearance
                    || this.SourceFieldAppearance is ImageFileServerFieldAppearance
                    || this.SourceFieldAppearance is PictureFieldAppearance
                    )
                {
                    #region 照相
                    // Each file or image becomes a File entry; the list is then wrapped in
                    // AccessoryData and serialized into "value".
                    var fileList = new System.Collections.Generic.List<Metadata.ControlDataEntity.File>();
                    if (this.SourceFieldAppearance is FileUpdateFieldAppearance
                        || this.SourceFieldAppearance is AttachmentFieldAppearance
                        )
                    {
                        // A value that is not an array returns the source's bind value as is,
                        // which also skips the symbol formatting at the end.
                        var fl = bindValue["value"] as Kingdee.BOS.JSON.JSONArray;
                        if (fl == null)
                        {
                            return bindValue;
                        }
                        foreach (Kingdee.BOS.JSON.JSONObject json in fl)
                        {
                            var guid = string.Empty;
                            var fileExtName = string.Empty;

                            var extName = string.Empty;

                            // For FileUpdate fields the content bytes are written with
                            // view.CreateFile under ServerFileName and FileID stays empty;
                            // attachment fields use ServerFileName as FileID and FileName as both
                            // name and alias.
                            if (this.SourceFieldAppearance is FileUpdateFieldAppearance)
                            {
                                guid = string.Empty;
                                fileExtName = json.GetString("ServerFileName");
                                extName = json.GetString("FileName");
                                view.CreateFile(DictionaryUtils.GetValue<byte[]>(json, "FileContent"), fileExtName);
                            }
                            if (this.SourceFieldAppearance is AttachmentFieldAppearance)
                            {
                                guid = json.GetString("ServerFileName");
                                fileExtName = json.GetString("FileName");
                                extName = json.GetString("FileName");
                            }
                            // Type is the part of the file name after its last dot.
                            string name1 = fileExtName.Substring(fileExtName.LastIndexOf(".") + 1);
                            // For "a.b.pdf" Type is "pdf"; a name without a dot gives LastIndexOf
                            // -1, so Type is the whole name.
                            fileList.Add(new Metadata.ControlDataEntity.File()
                            {
                                FileID = guid,
                                Name = fileExtName,
                                AliasName = extName,
                                Type = name1,
                                IsFieldFile=true
                            });

                        }
                    }
                    #endregion
                    #region 图片
                    if (this.SourceFieldAppearance is ImageFieldAppearance
                        || this.SourceFieldAppearance is ImageFileServerFieldAppearance
                        || this.SourceFieldAppearance is PictureFieldAppearance
                        )
                    {
                        // Image values are strings; an empty one returns early, without
                        // formatting.
                        var bytes = bindValue["value"] as string;
                        if (StringUtils.IsEmpty(bytes))
                        {
                            return bindValue;
                        }
                        string guid = this.Key;
                        var fileExtName = ".jpg";
                        // The name joins the current date as yyyyMMdd, this proxy's key, the
                        // string's length and ".jpg"; e.g. key "F1" with a 40-character value
                        // gives the date followed by "F140.jpg".
                        var fileName = string.Format("{0}{1}{2}{3}", DateTime.Now.ToString("yyyyMMdd"), guid, bytes.Length, fileExtName);
                        if (this.SourceFieldAppearance is ImageFieldAppearance)
                        {
                            // Base64 content is decoded and written as a file, so FileID is empty;
                            // server and picture fields keep the string itself as FileID. fileName
                            // is already built, so changing guid here does not alter it.
                            guid = string.Empty;
                            view.CreateFile(Convert.FromBase64String(bytes), fileName);
                        }
                        if (this.SourceFieldAppearance is ImageFileServerFieldAppearance
                            || this.SourceFieldAppearance is PictureFieldAppearance
                            )
                        {
                            guid = bytes;
                        }
                        fileList.Add(new Metadata.ControlDataEntity.File()
                        {
                            FileID = guid,
                            Name = fileName,
                            Type = fileExtName,
                            IsFieldFile = true
                        });
                    }
                    #endregion

                    // FormId comes from the view; BillId is the fixed "kd001".
                    var obj = new AccessoryData()
                         {
                             FormId = ViewUtils.GetFormId(view),
                             BillId = "kd001",
                             Data = fileList
                         };
                    bindValue["value"] = obj.ToJsonString();
                }
                
               
                #region 格式化
                    JSONObject advConfig;
                    object item;
                  
                    //处理数值的显示格式
                    if (this._itemConfig == null)
                    {
                        // If CreateControl has not cached an item config, it is rebuilt from the
                        // source here the same way, with the radio-group case, and cached.
                        advConfig = this.SourceFieldAppearance.CreateControl();
                        if (this.SourceFieldAppearance is RadioGroupFieldAppearance)
                        {
                            advConfig = (this.SourceFieldAppearance as RadioGroupFieldAppearance).CreateMobileControl();
                        }
                        if (advConfig.TryGetValue("item", out item))
                        {
                            JSONObject itemConfig = item as JSONObject;
                            this._itemConfig = itemConfig;
                        }
                    }
                    // Runs for every source type; SysmbolFormart returns at once unless the source
                    // field is a DecimalField.
                    SysmbolFormart(arg, this._itemConfig, bindValue, this.SourceFieldAppearance);

               
                #endregion
                return bindValue;
            }
            // Without a source only the base state is kept and the value is blanked.
            JSONObject jSONObject = base.GetBindValue(arg);
            jSONObject["value"] = "";
            return jSONObject;
        }


        /// <summary>
        /// Copies the symbol settings of the decimal field's control-field object into both the
        /// cached item config and the bind value, then merges the source's bind state into the bind
        /// value, overwriting keys of the same name. It does nothing if the view, appearance, model
        /// or item config is missing, if the field is not a DecimalField, or if the control field,
        /// its entity or its object is not found.
        /// </summary>
        private static void SysmbolFormart(ControlBindValueArgs arg, JSONObject itemConfig, JSONObject propertyStates, FieldAppearance fieldAppearance)
        {
            IMobileBillView view = (IMobileBillView)arg.View;
            if (view == null || fieldAppearance == null || !(fieldAppearance.Field is DecimalField) || view.BillModel == null || itemConfig == null)
            {
                return;
            }
            DecimalField decimalField = (DecimalField)fieldAppearance.Field;
            if (decimalField.ControlField == null || decimalField.ControlField.Entity == null)
            {
                return;
            }
            DynamicObject decimalObj = GetDynamicObjectByControlField(decimalField, view, arg.RowIndex);
            if (decimalObj == null)
            {
                return;
            }
            // Missing properties fall back to false for IsShowCSymbol and "" for the other two;
            // FormatOrder is sent as "sysmbolOrder".
            SetConfigItem(itemConfig, "isShowCSymbol", decimalObj, "IsShowCSymbol", false);
            SetConfigItem(itemConfig, "sysmbol", decimalObj, "Sysmbol", "");
            SetConfigItem(itemConfig, "sysmbolOrder", decimalObj, "FormatOrder", "");
            SetConfigItem(propertyStates, "isShowCSymbol", decimalObj, "IsShowCSymbol", false);
            SetConfigItem(propertyStates, "sysmbol", decimalObj, "Sysmbol", "");
            SetConfigItem(propertyStates, "sysmbolOrder", decimalObj, "FormatOrder", "");
            JSONObject bindState = fieldAppearance.GetBindState(view.BillView);
            foreach (string key in bindState.Keys)
            {
                propertyStates[key] = bindState[key];
            }
        }

        /// <summary>
        /// Unlike SetJsonItem, a property that exists but holds null is written as null.
        /// </summary>
        private static void SetConfigItem(JSONObject itemConfig, string configKey, DynamicObject decimalObj, string key, object defaultVal)
        {
            itemConfig[configKey] = (decimalObj.Contains(key) ? decimalObj[key] : defaultVal);
        }

        /// <summary>
        /// Takes the source's state computed against the wrapped BillView, then sets disabled,
        /// decimal precision, symbol settings and this proxy's own visibility. The view must be an
        /// IMobileBillView, or the cast throws.
        /// </summary>
        public override JSONObject GetBindStateCore(IDynamicFormView view)
        {
            var arg = (IMobileBillView)view;
            if (this.SourceFieldAppearance != null)
            {
                var mobileState = this.SourceFieldAppearance.GetBindStateCore(arg.BillView);
                IStyleManager sm = view.StyleManager;
                // Disabled when the style manager reports this proxy disabled, and always for a
                // BasePropertyFieldAppearance source.
                if (!sm.GetEnabled(this) || this.SourceFieldAppearance is BasePropertyFieldAppearance)
                {//基础资料的是否启用按钮FieldAppearance绑定还有问题
                    mobileState.Put("disabled", true);
                }

                #region 小数程度
                if (this.SourceFieldAppearance is DecimalFieldAppearance)
                {
                    DynamicObject rowData;
                    int rowIndex;
                    // Precision depends on the current row of the source's entry; without one no
                    // decimalPrecision is sent, and rowIndex stays -1 for the symbol lookup below.
                    if (TryGetRealRow(arg.BillView, out rowData, out rowIndex))
                    {
                        var mobileAppearance = this.SourceFieldAppearance as DecimalFieldAppearance;
                        var scaleField = mobileAppearance.Field;
                        //数量才判断IsControlPrecision属性
                        bool checkPrecision = true;//除了数量以外,其他数字类型的字段统一的判断在该字段上打勾还是界面控件上打勾 
                        // Only a Qty field checks IsControlPrecision; all other decimal
                        // fields always apply the scale.
                        if (scaleField is QtyField)
                        {
                            checkPrecision = (scaleField as QtyField).IsControlPrecision;
                        }
                        if (checkPrecision)
                        {
                            short scale = mobileAppearance.GetScale(arg.BillView, rowIndex);
                            // A negative scale from GetScale is not sent.
                            if (scale >= 0)
                            {
                                mobileState.Put("decimalPrecision", scale);
                            }
                        }
                    }
                    //小数格式
                    DecimalField decimalField = this.SourceFieldAppearance.Field as DecimalField;
                    if (decimalField != null && decimalField.ControlField != null && decimalField.ControlField.Entity != null)
                    {
                        // Uses the row index from TryGetRealRow; for head and sub-head control
                        // fields the index is not used.
                        DynamicObject decimalObj = GetDynamicObjectByControlField(decimalField, arg, rowIndex);
                        if (decimalObj != null)
                        {
                            SetJsonItem(decimalObj, "IsShowCSymbol", mobileState, "isShowCSymbol");
                            SetJsonItem(decimalObj, "Sysmbol", mobileState, "sysmbol");
                            SetJsonItem(decimalObj, "FormatOrder", mobileState, "sysmbolOrder");
                        }
                    }
                }
                #endregion
                // Overwrites any visibility from the source with this proxy's own.
                mobileState.Put("visible", sm.GetVisible(this));
                return mobileState;
            }
            else
            {
                return base.GetBindStateCore(view);
            }
        }

        /// <summary>
        /// Writes only when the object has the property; a null value is sent as false.
        /// </summary>
        private static void SetJsonItem(DynamicObject decimalObj, string key, JSONObject value, string jsonKey)
        {
            if (decimalObj.Contains(key))
            {
                object val = decimalObj[key] ?? false;
                value.Put(jsonKey, val);
            }
        }

        /// <summary>
        /// Head and sub-head control fields are read without a row, and any other entity at
        /// rowIndex; returns null when the value is not a DynamicObject.
        /// </summary>
        private static DynamicObject GetDynamicObjectByControlField(DecimalField decimalField, IMobileBillView mbView, int rowIndex)
        {
            DynamicObject decimalObj;
            if (decimalField.ControlField.Entity is HeadEntity || decimalField.ControlField.Entity is SubHeadEntity)
            {
                decimalObj = mbView.BillModel.GetValue(decimalField.ControlField) as DynamicObject;
            }
            else
            {
                decimalObj = mbView.BillModel.GetValue(decimalField.ControlField, rowIndex) as DynamicObject;
            }
            return decimalObj;
        }

        /// <summary>
        /// Finds the current row of the source's entry through view.Model; returns false with row
        /// null and rowIndex -1 when there is no source or its EntityKey is empty.
        /// </summary>
        protected virtual bool TryGetRealRow(IDynamicFormView view, out DynamicObject row, out int rowIndex)
        {
            if (this.SourceFieldAppearance != null && !string.IsNullOrEmpty(this.SourceFieldAppearance.EntityKey))
            {
                String entityKey = this.SourceFieldAppearance.EntityKey;
                return view.Model.TryGetEntryCurrentRow(entityKey, out row, out rowIndex);
            }
            row = null;
            rowIndex = -1;
            return false;
        }
        #endregion
    }
}
