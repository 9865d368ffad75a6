/*
 * FileServerURLInfo holds relative service paths for uploads and downloads. ImageFileServerField
 * is a file-server field for images. Its FunControl setter removes eight feature flags and then
 * passes the result through MustIncludeFunControl. Its value is stored as a string, either
 * serialized from a JSONArray or taken from a string. Its upload URLs add ThumbNailSizeNew as a
 * nailsize parameter. RegisterNoteDynamicProperty adds a byte-array property named Key at most
 * once per type. The metadata check warns when ThumbNailSizeNew is not two '*'-separated integers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS;
using Kingdee.BOS.Core.Util;


namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    #region 文件路径信息类
    /// <summary>
    /// 文件服务器路径信息类
    /// </summary>
    [Serializable]
    public class FileServerURLInfo
    {
        /// <summary>
        /// Fills the extension, upload and download paths with fixed relative strings. It does not
        /// read the data entity passed in, and FileServerUrl stays unset.
        /// </summary>
        public FileServerURLInfo(DynamicObject dataEntity)
        {
            this.ExtandUrl = "FileUpLoadServices/FileService.svc/upload/";
            this.UpUrl = "FileUpLoadServices/FileUpload.ashx";
            this.ExDownLoadUrl = "FileUpLoadServices/download.aspx";
        }

        /// <summary>
        /// 文件服务器URL
        /// </summary>
        public string FileServerUrl { get; set; }

        /// <summary>
        /// 文件服务器扩展URL
        /// </summary>
        public string ExtandUrl { get; set; }

        /// <summary>
        /// 普通文件上传地址
        /// </summary>
        public string UpUrl { get; set; }

        /// <summary>
        /// 文件服务器扩展下载URL
        /// </summary>
        public string ExDownLoadUrl { get; set; }
    }
    #endregion

    #region ImageFileServerField
    /// <summary>
    /// 图片文件服务器字段
    /// </summary>
    [Serializable]
    public class ImageFileServerField : FileServerField
    {
        #region 方法
        public ImageFileServerField() : this("") { }
        /// <summary>
        /// Starts at 61518, the same as DefaultFunControl, but is assigned directly, so filtering
        /// applies only to values set later.
        /// </summary>
        int _funControl = 61518;
        /// <summary>
        /// Sets ElementType 60015, no thumbnail scaling (0), a thumbnail size of "16*16" and
        /// ConditionType "380".
        /// </summary>
        public ImageFileServerField(string key) : base(key)
        {
            this.ElementType = 60015;
            this.ThumbNailSize = 0;
            this.ThumbNailSizeNew = "16*16";
            this.ConditionType = "380";
        }

        /// <summary>
        /// 功能控制
        /// </summary>
        [DefaultValue(61518)]
        [SimpleProperty]
        public override int FunControl
        {
            get
            {
                return _funControl;
            }
            set
            {
                // Filtering runs first and MustIncludeFunControl works on the filtered value, so
                // whatever it returns is what gets stored.
                _funControl = FilterFunControl(value);
                _funControl = MustIncludeFunControl(_funControl);
            }

        }

        /// <summary>
        /// 标准控件类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(60015)]
        public override int ElementType
        {
            get
            {
                // Always returns 60015, so a value written through the setter never changes what
                // is read back.
                return 60015;
            }
            set
            {
                base.ElementType = value;
            }

        }

        protected override int DefaultFunControl
        {
            get
            {
                return 61518;
            }
        }

        protected override int FilterFunControl(int funControl)
        {
            // Each check confirms that all bits of a flag are set before subtracting it, so the
            // subtraction clears exactly that flag. A flag that is already absent leaves the value
            // unchanged. The same pattern removes MULTI, IMPORT_FIELD, both export-template flags,
            // CROSS_REPORT, SERIES_NEW_TOTE, BULK_EDIT and BATCHFILL.
            if ((funControl & Field.FUNCONTROL_MULTI) == Field.FUNCONTROL_MULTI)
            {
                funControl = funControl - Field.FUNCONTROL_MULTI;
            }

            if ((funControl & Field.FUNCONTROL_IMPORT_FIELD) == Field.FUNCONTROL_IMPORT_FIELD)
            {
                funControl = funControl - Field.FUNCONTROL_IMPORT_FIELD;
            }

            if ((funControl & Field.FUNCONTROL_EXPORT_FIELD_TEMPLATE) == Field.FUNCONTROL_EXPORT_FIELD_TEMPLATE)
            {
                funControl = funControl - Field.FUNCONTROL_EXPORT_FIELD_TEMPLATE;
            }

            if ((funControl & Field.FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE) == Field.FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE)
            {
                funControl = funControl - Field.FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE;
            }

            if ((funControl & Field.FUNCONTROL_CROSS_REPORT) == Field.FUNCONTROL_CROSS_REPORT)
            {
                funControl = funControl - Field.FUNCONTROL_CROSS_REPORT;
            }

            if ((funControl & Field.FUNCONTROL_SERIES_NEW_TOTE) == Field.FUNCONTROL_SERIES_NEW_TOTE)
            {
                funControl = funControl - Field.FUNCONTROL_SERIES_NEW_TOTE;
            }

            if ((funControl & Field.FUNCONTROL_BULK_EDIT) == Field.FUNCONTROL_BULK_EDIT)
            {
                funControl = funControl - Field.FUNCONTROL_BULK_EDIT;
            }

            if ((funControl & Field.FUNCONTROL_BATCHFILL) == Field.FUNCONTROL_BATCHFILL)
            {
                funControl = funControl - Field.FUNCONTROL_BATCHFILL;
            }

            return funControl;
        }

        /// <summary>
        /// 注册用于保存文件的字段
        /// </summary>
        /// <param name="dt"></param>
        public override void RegisterNoteDynamicProperty(DynamicObjectType dt)
        {
            // Skips registration when the type already has a property named Key, so calling it
            // twice registers only one. The property is byte[], defaults to null and uses Key as
            // its alias.
            if (dt.Properties.Contains(this.Key))
            {
                return;
            }
            dt.RegisterSimpleProperty(this.Key, typeof(Byte[]), null, false, new SimplePropertyAttribute() { Alias = this.Key });
        }
        #endregion

        #region 图片相关的属性

        /// <summary>
        /// 大小:为0时表示不缩放(缩小尺寸，但不超过图片的本身尺寸. 如图片的本身尺寸是100*100,您设的是512*512,那么还是显示100*100)
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int ThumbNailSize { get; set; }

        /// <summary>
        /// 图片缩放尺寸，格式为XXXX*YYYY
        /// </summary>
        [SimpleProperty]
        [DefaultValue("16*16")]
        public string ThumbNailSizeNew { get; set; }

        #endregion

        #region FileServerField

        /// <summary>
        /// 设置图片值
        /// 外界可能是传字符串，也可能是数组
        /// </summary>
        /// <param name="model"></param>
        /// <param name="activeRow"></param>
        /// <param name="value"></param>
        internal override void SetFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            string fileId = "";
            // A JSONArray is serialized by DbFileValueUtils, and a string goes through
            // ObjectUtils.Object2String. Any other value, including null, is stored as an empty
            // string.
            if (value != null && value is JSONArray)
            {
                fileId = DbFileValueUtils.Serialize((JSONArray)value);
            }
            else if (value is string)
            {
                fileId = ObjectUtils.Object2String(value);
            }
            base.SetFieldValue(model, activeRow, fileId);
        }

        #region ValueEqual
        /// <summary>
        /// 值是否相等
        /// </summary>
        /// <param name="newValue"></param>
        /// <param name="activeRow"></param>
        /// <param name="oldValue"></param>
        /// <returns></returns>
        public override bool ValueEqual(object newValue, DynamicObject activeRow, out object oldValue)
        {
            // Needs DynamicProperty to be registered. Unlike EditBaseDataField, there is no
            // empty-string or Id normalisation, so null and "" differ and raw values are compared
            // with object.Equals.
            oldValue = this.DynamicProperty.GetValueFast(activeRow);
            if (newValue == null && oldValue == null)
            {
                return true;
            }

            if (newValue != null && oldValue != null)
            {
                if (object.Equals(oldValue, newValue))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion
        /// <summary>
        /// 增加缩略图大小设置的格式校验（仅支持“数字*数字”的格式，例如：16*16）
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="currentLocaleId"></param>
        /// <param name="propertys"></param>
        /// <param name="isv"></param>
        /// <returns></returns>
        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
        {
            // Base checks run first, and the thumbnail-size warning is appended to the same
            // result.
            PropertyCheckResult checkResult = base.Check(metadata, currentLocaleId, propertys, isv);
            CheckThumbNailSizeNew(metadata, propertys, checkResult);
            return checkResult;
        }

        #region CheckThumbNailSizeFormat
        /// <summary>
        /// 校验缩略图格式设置的合法性
        /// </summary>
        /// <param name="propertys"></param>
        private void CheckThumbNailSizeNew(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            ElementProperty elementProperty = null;
            string thumbNailSizeNew = "ThumbNailSizeNew";
            // Runs only when "ThumbNailSizeNew" is among the property definitions. The warning
            // reports the found definition's PropertyName and display name.
            if (!TryGetPropertyDefine(propertys, thumbNailSizeNew, out elementProperty))
            {
                return;
            }
            if (!CheckThumbNailSizeFormat(this.ThumbNailSizeNew))
            {
                var message = ResManager.LoadKDString("缩略图大小设置的格式不正确，请修改为“数字*数字”！", "002024030031002", SubSystemType.BOS);
                checkResult.Add(message, metadata.Id, metadata.Name + "", this.Key, this.Name + "", elementProperty.PropertyName, elementProperty.Name + "", PropertyCheckResultRow.CheckResultType.Warning);
            }
        }

        private bool CheckThumbNailSizeFormat(string thumbNailSize)
        {
            try
            {
                // Only the first two '*'-separated parts are tested, so a third part such as the 9
                // in "16*16*9" is never checked. "16" throws IndexOutOfRangeException at index 1,
                // and a null string throws in Split. Both are caught and return false.
                if (StringUtils.IsInt(thumbNailSize.Split('*')[0]))
                {
                    if (StringUtils.IsInt(thumbNailSize.Split('*')[1]))
                    {
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #endregion

        #region 文件路径

        /// <summary>
        /// 图片上传扩展URL
        /// </summary>
        public override string ExtandUrl
        {
            get
            {
                // Appends ThumbNailSizeNew as sent, so "16*16" gives
                // "FileUpLoadServices/FileService.svc/uploadimage/?nailsize=16*16".
                return "FileUpLoadServices/FileService.svc/uploadimage/?nailsize=" + this.ThumbNailSizeNew;
            }
        }
        /// <summary>
        /// 图片上传地址
        /// </summary>
        public override string UpUrl
        {
            get
            {
                // Uses the handler with method=uploadimage and the same nailsize value, for
                // example "...&nailsize=16*16".
                return "FileUpLoadServices/FileServiceHandler.ashx?method=uploadimage&nailsize=" + this.ThumbNailSizeNew;
            }
        }
        #endregion
    }
    #endregion
}
