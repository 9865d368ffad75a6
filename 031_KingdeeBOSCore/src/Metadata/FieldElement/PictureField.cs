/*
 * Defines the picture field, a file-server field whose stored value identifies an uploaded image
 * and whose upload addresses carry the configured thumbnail size. Incoming values are reduced to a
 * file id or to trimmed text before being stored through the base field. The data-scope getters
 * turn the base scope text into numbers bounded by Editlen and cache them in _maxScope and
 * _minScope, which hold "-1" until first computed. Check runs the base checks and then adds
 * warnings for a non-positive Editlen or a malformed ThumbNailSizeNew. GetValidators appends a
 * text-scope validator for this field.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.FormValidationElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [System.Serializable]
    public class PictureField : FileServerField
    {
        /// <summary>
        /// Backing store for Editlen. The scope getters use it as the fallback maximum and as the
        /// upper bound of the minimum.
        /// </summary>
        private int editlen;

        public PictureField()
            : this("")
        {
        }

        public PictureField(string key)
            : base(key)
        {
            // ThumbNailSize starts at 0 and ThumbNailSizeNew at "16*16". Only ThumbNailSizeNew
            // feeds the upload addresses at the end of the class.
            ElementType = 82473;
            Editlen = 500;
            FieldType = 231;
            ThumbNailSize = 0;
            ThumbNailSizeNew = "16*16";
        }

        /// <summary>
        /// 编辑长度
        /// </summary>
        [SimpleProperty]
        [DefaultValue(500)]
        public int Editlen
        {
            get
            {
                return this.editlen;
            }
            set
            {
                this.editlen = value;
            }
        }

        /// <summary>
        /// 元素类型
        /// </summary>
        [DefaultValue(82473)]
        [SimpleProperty]
        public override int ElementType
        {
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
        /// 缩略图的大小,默认不开启(配合文件服务器使用.新增开发时，采用新的字段)
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int ThumbNailSize { get; set; }

        /// <summary>
        /// 新的缩略图的大小配置
        /// </summary>
        [SimpleProperty]
        [DefaultValue("16*16")]
        public string ThumbNailSizeNew { get; set; }

        /// <summary>
        /// Removes the function-control flags listed here from the mask and keeps every other bit.
        /// Each flag is subtracted only after checking that all of its bits are set, so the
        /// subtraction clears exactly those bits and never borrows from others. For example, a mask
        /// holding FUNCONTROL_MULTI plus one unrelated flag comes back with only the unrelated
        /// flag.
        /// </summary>
        protected override int FilterFunControl(int funControl)
        {
            if ((funControl & FUNCONTROL_MULTI) == FUNCONTROL_MULTI)
            {
                funControl -= FUNCONTROL_MULTI;
            }
            if ((funControl & FUNCONTROL_IMPORT_FIELD) == FUNCONTROL_IMPORT_FIELD)
            {
                funControl -= FUNCONTROL_IMPORT_FIELD;
            }
            if ((funControl & FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE) == FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE)
            {
                funControl -= FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE;
            }
            if ((funControl & FUNCONTROL_CROSS_REPORT) == FUNCONTROL_CROSS_REPORT)
            {
                funControl -= FUNCONTROL_CROSS_REPORT;
            }
            if ((funControl & FUNCONTROL_SERIES_NEW_TOTE) == FUNCONTROL_SERIES_NEW_TOTE)
            {
                funControl -= FUNCONTROL_SERIES_NEW_TOTE;
            }
            if ((funControl & FUNCONTROL_BULK_EDIT) == FUNCONTROL_BULK_EDIT)
            {
                funControl -= FUNCONTROL_BULK_EDIT;
            }
            if ((funControl & FUNCONTROL_BATCHFILL) == FUNCONTROL_BATCHFILL) {
                funControl -= FUNCONTROL_BATCHFILL;
            }
            return funControl;
        }

        [SimpleProperty]
        public string BillCodeRule { get; set; }

        /// <summary>
        /// 条件类型
        /// </summary>
        [SimpleProperty]
        public override string ConditionType
        {
            // The condition type is fixed: the getter always returns "0", and the setter ignores
            // the incoming value and stores "0" in the base.
            get
            {
                return "0";
            }
            set
            {
                base.ConditionType = "0";
            }
        }

        /// <summary>
        /// 数据库类型
        /// </summary>
        [DefaultValue(231)]
        [SimpleProperty]
        public override int FieldType
        {
            get
            {
                return base.FieldType;
            }
            set
            {
                base.FieldType = value;
            }
        }

        internal override void SetFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            // Values that are not strings, null included, reach the base unchanged.
            object param = value;
            if (value is string && value != null)
            {
                string val = value.ToString();
                // Text containing "FileID" is read as a JSON upload response, and the FileID of
                // the first entry in its Data array becomes the stored value. For example,
                // {"Data":[{"FileID":"abc"}]} stores "abc". If parsing or any cast fails, the
                // exception is swallowed and the raw, untrimmed text is stored.
                if (val.Contains("FileID"))
                {
                    try
                    {
                        JSONObject data = JSONObject.Parse(val);
                        JSONArray array = (JSONArray)data.Get("Data");
                        param = ((JSONObject)array[0]).GetString("FileID");
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // Any other text is trimmed before it is stored.
                    param = val.Trim();
                }
            }

            base.SetFieldValue(model, activeRow, param);
        }

        public override string GetMaxDataScope()
        {
            // A value other than "-1" is the cached result of an earlier call.
            if (this._maxScope != "-1")
            {
                return this._maxScope;
            }
            string str = base.GetMaxDataScope();
            // When the base scope is blank or equals the generic maximum and Editlen is positive,
            // Editlen itself is returned, and this result is not cached.
            if (((string.IsNullOrWhiteSpace(str) || StringUtils.EqualsIgnoreCase(str, Field.DATASCOPE_MAX)) && (this.Editlen > 0)))
            {
                return this.Editlen.ToString();
            }
            int num = 0;
            // A string containing "]" has its last character dropped, so "100]" becomes "100".
            if (str.Contains("]"))
            {
                str = str.Remove(str.Length - 1);
            }
            // TryParse leaves num at 0 for text that is not an integer. A zero result falls back
            // to 50 below, and the number is then cached as text.
            int.TryParse(str, out num);
            if ((num == 0) && (num > this.Editlen))
            {
                num = this.Editlen;
            }
            if (num == 0)
            {
                num = 50;
            }
            this._maxScope = num.ToString();
            return this._maxScope;
        }

        public override string GetMinDataScope()
        {
            // A value other than "-1" is the cached result of an earlier call.
            if (this._minScope != "-1")
            {
                return this._minScope;
            }
            string str = base.GetMinDataScope();
            // A blank base scope or the generic minimum is read as 0.
            if ((string.IsNullOrWhiteSpace(str) || StringUtils.EqualsIgnoreCase(str, Field.DATASCOPE_MIN)))
            {
                str = "0";
            }
            int num = 0;
            // A string containing "[" loses its first character, so "[10" becomes "10".
            if (str.Contains("["))
            {
                str = str.Remove(0, 1);
            }
            int.TryParse(str, out num);
            // Values outside 0..Editlen reset to 0. With Editlen 500, "[10" gives "10", while
            // "[600" or "[-5" gives "0".
            if ((num > this.Editlen) || (num < 0))
            {
                num = 0;
            }
            this._minScope = num.ToString();
            return this._minScope;
        }

        public override System.Collections.Generic.List<BOS.Core.Validation.AbstractValidator> GetValidators()
        {
            System.Collections.Generic.List<BOS.Core.Validation.AbstractValidator> list = base.GetValidators();
            // The text-scope validator is added after the base validators and is tied to this
            // field's key and entity key.
            TextScopeValidation validation = new TextScopeValidation {
                FieldKey = this.Key
            };
            BOS.Core.Validation.AbstractValidator validator = validation.CreateValidator();
            validator.EntityKey = this.EntityKey;
            list.Add(validator);
            return list;
        }

        public override string GetFieldLengthDescription()
        {
            // The reported length is the edit length, for example "500" for a newly created field.
            return this.Editlen.ToString();
        }

        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, System.Collections.Generic.List<ElementProperty> propertys, ISV isv)
        {
            // The base checks run first, and the two extra checks only append Warning rows to the
            // same result.
            PropertyCheckResult result = base.Check(metadata, currentLocaleId, propertys, isv);
            this.CheckEditlen(metadata, propertys, result);
            this.CheckThumbNailSizeNew(metadata, propertys, result);
            return result;
        }

        private void CheckThumbNailSizeNew(AbstractBusinessMetadata metadata, System.Collections.Generic.List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            ElementProperty property = null;
            string propertyName = "ThumbNailSizeNew";
            // This check runs only when ThumbNailSizeNew is among the property definitions passed
            // in.
            if (TryGetPropertyDefine(propertys, propertyName, out property))
            {
                if (!CheckThumbNailSizeFormat(this.ThumbNailSizeNew))
                {
                    string format = ResManager.LoadKDString("缩略图大小设置的格式不正确，请修改为“数字*数字”！", "002024030031002", SubSystemType.BASE);
                    checkResult.Add(format, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(), property.PropertyName, property.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
                }
            }
        }

        private bool CheckThumbNailSizeFormat(string thumbNailSize)
        {
            bool result;
            try
            {
                // Only the first two '*'-separated parts are tested with StringUtils.IsInt. "16"
                // throws on the missing second part, a null value throws on Split, and every
                // exception is caught and returned as false. A third part, as in "16*16*2", is not
                // looked at.
                if (StringUtils.IsInt(thumbNailSize.Split('*')[0]) && StringUtils.IsInt(thumbNailSize.Split('*')[1])) {
                    result = true;
                } else {
                    result = false;
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }

        private void CheckEditlen(AbstractBusinessMetadata metadata, System.Collections.Generic.List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            ElementProperty property = null;
            string propertyName = "Editlen";
            // Editlen is checked only when its property definition is present, and zero or a
            // negative value adds a warning.
            if (TryGetPropertyDefine(propertys, propertyName, out property))
            {
                if (this.Editlen <= 0)
                {
                    string format = ResManager.LoadKDString("编辑长度必须大于0！", "002024030022591", SubSystemType.BASE);
                    checkResult.Add(format, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(), property.PropertyName, property.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
                }
            }
        }

        /// <summary>
        /// Both upload addresses append ThumbNailSizeNew unchanged as the nailsize parameter, so
        /// the default yields nailsize=16*16. ExtandUrl points at the .svc service and UpUrl at the
        /// .ashx handler.
        /// </summary>
        public override string ExtandUrl
        {
            get
            {
                return ("FileUpLoadServices/FileService.svc/uploadimage/?nailsize=" + this.ThumbNailSizeNew);
            }
        }

        public override string UpUrl
        {
            get
            {
                return ("FileUpLoadServices/FileServiceHandler.ashx?method=uploadimage&nailsize=" + this.ThumbNailSizeNew);
            }
        }
    }
}
