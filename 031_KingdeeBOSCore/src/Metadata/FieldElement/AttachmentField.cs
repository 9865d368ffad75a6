/*
 * Models an attachment field that stores one file identifier in its own property and keeps that
 * file's id, name and size in a companion collection property named after the field with a
 * "_Files" suffix. RegisterDynamicProperty must run on the row type before values are set, because
 * SetFieldValue and its helpers reach that collection through FileInfosRefProperty. Incoming
 * values may be JSON arrays, JSON strings or plain ids; each is reduced to the stored id while the
 * companion collection is refilled from the upload JSON or, for a bare id, from the model's
 * LoadFileInfos. The field also removes several list functions and supplies its own query column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.EntityElement;
using System.Collections;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class AttachmentField : FileServerField
    {
        /// <summary>
        /// 附件字段构造方法
        /// </summary>
        public AttachmentField()
            : this("")
        {
        }
        /// <summary>
        /// 多个文件之间的分隔符
        /// </summary>
        public string FileSpilt = "|";

        /// <summary>
        /// 文件属性之间的分隔符
        /// </summary>
        public string JarraySpilt = "/";

        /// <summary>
        /// 文件属性名称与值之间的分隔符
        /// </summary>
        public string JarrayName = ":";

        /// <summary>
        /// 附件字段构造方法
        /// </summary>
        public AttachmentField(string key)
            : base(key)
        {
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_ATTACHMENT;
        }

        #region 常用属性
        /// <summary>
        /// 控件类型
        /// </summary>
        [SimpleProperty, DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_ATTACHMENT)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        /// <summary>
        /// 文件信息字段
        /// </summary>
        public DynamicProperty FileInfosRefProperty { get; set; }

        /// <summary>
        /// 文件信息对象类型
        /// </summary>
        public DynamicObjectType FileInfoObjectType { get; set; }

        /// <summary>
        /// 引用的表单元数据类型
        /// </summary>
        public DynamicObjectType RefFormDynamicObjectType { get; set; }
        #endregion

        #region 子类实现的方法
        /// <summary>
        /// 注册自定义动态类型属性
        /// </summary>
        protected internal override void RegisterDynamicProperty(DynamicObjectType dt)
        {
            base.RegisterDynamicProperty(dt);
            // The file-info type is built once and reused, so every row type registered through
            // this field shares one FileServerInfo type; its three string properties carry
            // DbIgnore, like the collection itself.
            if (FileInfoObjectType == null)
            {
                FileInfoObjectType = new DynamicObjectType("FileServerInfo", null, null, DataEntityTypeFlag.None, new DbIgnoreAttribute());
                FileInfoObjectType.RegisterSimpleProperty("FileID", typeof(string), null, false, new DbIgnoreAttribute());
                FileInfoObjectType.RegisterSimpleProperty("FileName", typeof(string), null, false, new DbIgnoreAttribute());
                FileInfoObjectType.RegisterSimpleProperty("FileSize", typeof(string), null, false, new DbIgnoreAttribute());
            }
            FileInfosRefProperty = dt.RegisterCollectionProperty(this.PropertyName + "_Files", FileInfoObjectType, null, new DbIgnoreAttribute());
        }

        /// <summary>
        /// 过滤功能控制
        /// </summary>
        /// <param name="funControl">功能控制位</param>
        /// <returns>过滤后的功能控制位</returns>
        protected override int FilterFunControl(int funControl)
        {
            // Each listed flag is subtracted only when all its bits are present, so it is cleared
            // without disturbing other bits; subtracting an absent flag would alter unrelated
            // bits. Example: a value holding MULTI and BULK_EDIT comes back with neither, while
            // flags not listed here pass through unchanged.
            if ((funControl & Field.FUNCONTROL_MULTI) == Field.FUNCONTROL_MULTI)
            {
                funControl -= Field.FUNCONTROL_MULTI;
            }

            if ((funControl & Field.FUNCONTROL_IMPORT_FIELD) == Field.FUNCONTROL_IMPORT_FIELD)
            {
                funControl -= Field.FUNCONTROL_IMPORT_FIELD;
            }

            if ((funControl & Field.FUNCONTROL_EXPORT_FIELD_TEMPLATE) == Field.FUNCONTROL_EXPORT_FIELD_TEMPLATE)
            {
                funControl -= Field.FUNCONTROL_EXPORT_FIELD_TEMPLATE;
            }

            if ((funControl & Field.FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE) == Field.FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE)
            {
                funControl -= Field.FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE;
            }

            if ((funControl & Field.FUNCONTROL_CROSS_REPORT) == Field.FUNCONTROL_CROSS_REPORT)
            {
                funControl -= Field.FUNCONTROL_CROSS_REPORT;
            }

            if ((funControl & Field.FUNCONTROL_SERIES_NEW_TOTE) == Field.FUNCONTROL_SERIES_NEW_TOTE)
            {
                funControl -= Field.FUNCONTROL_SERIES_NEW_TOTE;
            }

            if ((funControl & Field.FUNCONTROL_BULK_EDIT) == Field.FUNCONTROL_BULK_EDIT)
            {
                funControl -= Field.FUNCONTROL_BULK_EDIT;
            }

            if ((funControl & Field.FUNCONTROL_BATCHFILL) == Field.FUNCONTROL_BATCHFILL)
            {
                funControl -= Field.FUNCONTROL_BATCHFILL;
            }

            return funControl;
        }

        /// <summary>
        /// 设值方法
        /// </summary>
        /// <param name="activeRow">当前动态对象</param>
        /// <param name="value">字段值</param>
        internal override void SetFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            string newValue = "";
            JSONArray jsonArray = value as JSONArray;
            // A value that is neither a JSONArray nor a string is serialized and reparsed in case
            // it is an array in another form; if that fails, jsonArray stays null and the raw
            // value is stored further down.
            if (jsonArray == null && !(value is string))
            {
                try
                {
                    jsonArray = JSONArray.Parse(KDObjectConverter.SerializeObject(value));
                }
                catch
                {
                }
            }
            if (jsonArray != null)
            {
                // Only the first element counts, so a multi-file array stores one file. Example:
                // [{"ServerFileName":"abc","FileName":"a.txt","FileLength":10}] stores "abc" and
                // one file-info row with FileID abc, FileName a.txt and FileSize 10. An empty
                // array stores an empty string and clears the file info.
                if (jsonArray.Count > 0)
                {
                    JSONObject jsonObj = jsonArray[0] as JSONObject ?? JSONObject.Parse(KDObjectConverter.SerializeObject(jsonArray[0]));
                    newValue = ObjectUtils.Object2String(jsonObj["ServerFileName"]);
                    SetFileInfosRefValue(activeRow, jsonObj);
                }
                else
                {
                    SetFileInfosRefValue(activeRow, null);
                }
            }
            else
            {
                if (value is string)
                {
                    // A string containing FileID is read as an object whose Data array holds the
                    // id in its first entry; if parsing fails, newValue stays empty. The file info
                    // is then loaded by that id below.
                    if (value.ToString().Contains("FileID"))
                    {
                        try
                        {
                            JSONObject jsonObj = JSONObject.Parse(value.ToString());
                            JSONArray data = (JSONArray)jsonObj.Get("Data");
                            newValue = ((JSONObject)data[0]).GetString("FileID");
                        }
                        catch
                        {
                        }
                    }
                    else if (value.ToString().Contains("ServerFileName"))
                    {
                        // A string containing ServerFileName is handled like the array case and
                        // returns early; if it cannot be parsed, newValue stays empty, the id
                        // lookup below does nothing, and an empty string is stored.
                        JSONArray jsonObj = new JSONArray();
                        try
                        {
                            jsonObj = JSONArray.Parse(value.ToString());
                            JSONObject jArray = jsonObj[0] as JSONObject ?? JSONObject.Parse(KDObjectConverter.SerializeObject(jsonObj[0]));
                            newValue = jArray["ServerFileName"].ToString();
                            SetFileInfosRefValue(activeRow, jArray);
                            base.SetFieldValue(model, activeRow, newValue);
                            return;
                        }
                        catch
                        {
                        }

                    }
                    else
                    {
                        // Any other string is taken as the file id itself.
                        newValue = ObjectUtils.Object2String(value);
                    }
                    SetFileInfosByFileId(model, activeRow, newValue);
                }
                else
                {
                    // Non-string values that are not arrays are stored unchanged and leave the
                    // file info as it is.
                    base.SetFieldValue(model, activeRow, value);
                    return;
                }
            }
            base.SetFieldValue(model, activeRow, newValue);
        }

        /// <summary>
        /// Replaces the row's file-info collection with at most one entry mapped from upload JSON
        /// keys (ServerFileName to FileID, FileLength to FileSize), or empties it when value is
        /// null; rows lacking the collection are left alone.
        /// </summary>
        private void SetFileInfosRefValue(DynamicObject activeRow, JSONObject value)
        {
            object fileInfos = this.FileInfosRefProperty.GetValue(activeRow);
            if (fileInfos == null)
            {
                return;
            }
            IList fileInfoList = (IList)fileInfos;
            fileInfoList.Clear();
            if (value != null)
            {
                DynamicObject dynamicObject = new DynamicObject(this.FileInfoObjectType);
                dynamicObject["FileID"] = value["ServerFileName"];
                dynamicObject["FileName"] = value["FileName"];
                dynamicObject["FileSize"] = value["FileLength"];
                fileInfoList.Add(dynamicObject);
            }
        }

        /// <summary>
        /// Refills the file info from the model by id. A blank id, a row without the collection or
        /// an empty lookup leaves the existing entries in place. Matching on FFileId ignores case,
        /// and if the lookup returns rows but none match, the collection ends up empty.
        /// </summary>
        private void SetFileInfosByFileId(IDynamicFormModel model, DynamicObject activeRow, String fileId)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileId))
            {
                return;
            }

            object fileInfos = this.FileInfosRefProperty.GetValue(activeRow);
            if (fileInfos == null)
            {
                return;
            }
            
            // Load file info
            DynamicObject[] newFileInfos = model.LoadFileInfos(new string[] { fileId });
            if (newFileInfos == null || newFileInfos.Length < 1)
            {
                return;
            }
            IList fileInfoList = (IList)fileInfos;
            fileInfoList.Clear();

            // Get the file info
            DynamicObject fileInfo = newFileInfos.FirstOrDefault(a => StringUtils.EqualsIgnoreCase(ObjectUtils.GetString(a["FFileId"]), fileId));
            if (fileInfo != null)
            {
                DynamicObject dynamicObject = new DynamicObject(this.FileInfoObjectType);
                dynamicObject["FileID"] = fileInfo["FFileId"];
                dynamicObject["FileName"] = fileInfo["FFileName"];
                dynamicObject["FileSize"] = fileInfo["FFileSize"];
                fileInfoList.Add(dynamicObject);
            }
        }

        /// <summary>
        /// 获取更新字段值
        /// </summary>
        /// <param name="sb">拼接结果</param>
        /// <param name="value">文件集合</param>
        public void GetUpdateFieldString(StringBuilder sb, object value)
        {
            // Writes each file as key:value/ pairs followed by |, using the separator fields
            // above. Example: [{"FileName":"a","Size":1}] appends FileName:a/Size:1/|, and a null
            // value appends nothing.
            if (value != null)
            {
                JSONArray fileList = value as JSONArray;
                foreach (JSONObject jd in (List<object>)fileList)
                {
                    foreach (KeyValuePair<string, object> a in (Dictionary<string, object>)jd)
                    {
                        sb.Append(a.Key + JarrayName + a.Value.ToString() + JarraySpilt);
                    }
                    sb.Append(FileSpilt);
                }
            }
        }

        /// <summary>
        /// 数据是否相等，决定字段是否修改
        /// </summary>
        public override bool ValueEqual(object newValue, DynamicObject activeRow, out object oldValue)
        {
            // Equality uses Object.Equals on the stored value, so two nulls are equal and null
            // against any value counts as a change.
            oldValue = DynamicProperty.GetValueFast(activeRow);
            if (newValue == null && oldValue == null)
            {
                return true;
            }

            if (newValue != null && oldValue != null && Object.Equals(oldValue, newValue))
            {
                return true;
            }
            return false;
        }

        internal override List<SelectField> GetSelectFields(QueryInfo queryInfo, EntityTable entityTable)
        {
            List<SelectField> selectItems = new List<SelectField>();
            // Without a column name, a table name and an entity table, the field contributes no
            // query column. Otherwise one attachment select field is built, whose FieldName is the
            // upper-cased Key and whose full name is the table alias plus the upper-cased column
            // name.
            if (!string.IsNullOrWhiteSpace(FieldName) && entityTable != null && !string.IsNullOrWhiteSpace(TableName))
            {
                var selectField = new SelectAttachmentField
                {
                    EntityTable = entityTable,
                    Caption = Name,
                    FieldName = this.Key.ToUpperInvariant(),
                    FullFieldName = entityTable.TableNameAs + "." + FieldName.ToUpperInvariant(),
                    FieldType = (SqlStorageType)this.FieldType,
                    PropertyType = this.GetPropertyType(),
                    Key = this.Key,
                    Visible = Enu_SelectFieldVisble.All,
                    DatabaseType = this.DatabaseType
                };
                selectItems.Add(selectField);
            }
            return selectItems;
        }
        #endregion
    }
}
