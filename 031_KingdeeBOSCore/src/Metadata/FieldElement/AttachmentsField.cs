/*
 * Defines a file-server text field whose stored value is a JSON array of attachment records, kept
 * in a SQL text column. SetFieldValue normalizes each incoming value before passing it to
 * TextField.SetFieldValue, which trims trailing whitespace from strings. A bare file identifier is
 * resolved through the model's LoadFileInfos into a one-element attachment array. The field also
 * removes several function-control bits and drops the text-length validator that TextField adds.
 * It compares old and new values with plain object equality.
 */
using Kingdee.BOS.Core.DynamicForm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.FormValidationElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// FileServerField's constructor assigns FunControl through its setter. Because
    /// FilterFunControl is virtual, the override in this class already runs during that base
    /// constructor.
    /// </summary>
    [Serializable]
    public class AttachmentsField : FileServerField
    {

        public AttachmentsField()
            : this("")
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public AttachmentsField(string key)
            : base(key)
        {
            // Switches storage from the nvarchar set by TextField to SqlText and turns legality
            // checking off. These values match the DefaultValue attributes on the overriding
            // properties below.
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_ATTACHMENTS;
            this.FieldType = (int)SqlStorageType.SqlText;
            this.IgnoreTextLegalityValidate = true;
        }

        /// <summary>
        /// 设置字段元素类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_ATTACHMENTS)]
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
        /// 是否不进行文本合法性校验（默认true，不进行校验），如文件字段进行文本合法性校验
        /// 会出现解析Json异常的情况
        /// </summary>
        [SimpleProperty]
        [DefaultValue(true)]
        public override bool IgnoreTextLegalityValidate { get; set; }
        /// <summary>
        /// 字段类型
        /// </summary>
        [DefaultValue((int)SqlStorageType.SqlText)]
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

        /// <summary>
        /// Removes each listed capability flag from the mask. A flag is subtracted only when all of
        /// its bits are present, so for a present flag F the subtraction equals clearing F. A flag
        /// that is absent or only partly present leaves the value unchanged. The body matches
        /// FileServerField.FilterFunControl, and the FunControl setter then applies
        /// MustIncludeFunControl to the result.
        /// </summary>
        protected override int FilterFunControl(int funControl)
        {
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
        /// 设置值
        /// </summary>
        /// <remarks>
        /// 1、支持LoadData的值格式
        /// 2、支持数据插件的值设置
        /// 3、根据前端差异，支持图片文件服务
        /// </remarks>
        internal override void SetFieldValue(IDynamicFormModel model, Orm.DataEntity.DynamicObject activeRow, object value)
        {
            // 格式已经是 atttachmentObj格式，直接赋值
            if (value is Kingdee.BOS.JSON.JSONArray || value is object[])
            {
                // An already-parsed array, either a JSON array or an object array, is serialized
                // to a string and stored without looking at its elements.
                var json = Kingdee.BOS.JSON.KDObjectConverter.SerializeObject(value);
                base.SetFieldValue(model, activeRow, json);
                return;
            }
            // 文件服务单个文件以\r\n方式返回
            if (value is string)
            {
                // 从缓存中取数据的话，如果是图片这里值取出来是与前端一致的，但多文件处理方式和当前规则不一致
                var valueString = ObjectUtils.GetString(value);
                // A string that contains ServerFileName, compared case-insensitively, is taken as
                // attachment JSON and stored as is. This check runs before the file-identifier
                // lookup, so such text is never sent to LoadFileInfos.
                if (valueString.IndexOf("ServerFileName", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    base.SetFieldValue(model, activeRow, value);
                    return;
                }

                // 文件服务可能返回的是：fileServiceID，这种情况加载文件信息，然后处理成新的值
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(valueString))
                {
                    // Any other non-blank string is treated as one file identifier. Only the first
                    // returned record is used, and its FFileSize fills both FileLength and
                    // FileBytesLength. Empty or whitespace strings skip this block and fall
                    // through to the base call unchanged.
                    var files = model.LoadFileInfos(new[] { valueString });
                    if (files != null && files.Length > 0)
                    {
                        // 格式已经是 atttachmentObj格式，直接赋值
                        var attachmentObj = new JSONObject()
                        {
                            ["ServerFileName"] = files[0]["FFileId"],
                            ["FileName"] = files[0]["FFileName"],
                            ["FileLength"] = files[0]["FFileSize"],
                            ["FileBytesLength"] = files[0]["FFileSize"]
                        };
                        var jsonObj = new JSONArray() { attachmentObj };
                        var json = Kingdee.BOS.JSON.KDObjectConverter.SerializeObject(jsonObj);
                        base.SetFieldValue(model, activeRow, json);
                        return;
                    }
                    else
                    {
                        // 防止文件服务给后台缓存传了Guid，但没有在后台存储文件信息，客户可能写sql语句
                        LoggerWithContext.Error(model.Context, "BOS", string.Format("附件（文件服务）字段设置字段值时有误，已忽略：FieldName：{0}、TableName：{1}、FieldValue：{2}", FieldName, TableName, value), null);
                        // When no file record is found, the failure is logged and a single space
                        // is passed down. TextField.SetFieldValue trims trailing whitespace, so
                        // the stored value ends up as an empty string.
                        base.SetFieldValue(model, activeRow, " ");
                        return;
                    }
                }
            }

            // 非文件服务，不对格式做限制
            base.SetFieldValue(model, activeRow, value);
        }

        public override List<AbstractValidator> GetValidators()
        {
            // Takes TextField's validator list and removes every validator whose Validation is a
            // TextScopeValidation, which drops the length check. The TextLegalityValidation entry
            // stays in the list.
            var list = base.GetValidators();
            //附件回来的字段，不需要验证文本长度
            list.RemoveAll(x => x.Validation is TextScopeValidation);
            return list;
        }

        /// <summary>
        /// 附件值判断相等性
        /// </summary>
        public override bool ValueEqual(object newValue, DynamicObject activeRow, out object oldValue)
        {
            // Reads the stored value directly from the row property. Two nulls count as equal and
            // exactly one null as unequal; otherwise object.Equals decides. Two strings therefore
            // match only when their text is identical, so JSON that differs only in key order or
            // trailing spaces counts as a change.
            oldValue = DynamicProperty.GetValueFast(activeRow);
            if (newValue == null && oldValue == null)
            {
                return true;
            }
            else if (newValue != null && oldValue != null)
            {
                if (object.Equals(oldValue, newValue))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
