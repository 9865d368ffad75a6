/*
 * Stores attachments inside the record itself. SetFieldValue takes a JSONArray or object[] of file
 * entries and fills each entry's FileContent. Content is reused from the stored value when its
 * ServerFileName matches; otherwise it is read from the uploaded file under the upload-services
 * path, and that file is then deleted. The array is serialized with DbFileValueUtils and the
 * resulting string goes to the base field. Every FunControl assignment runs FilterFunControl and
 * then MustIncludeFunControl. GetSelectFields exposes the column to queries.
 */
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.AccessControl;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 附件字段
    /// </summary> 
    [Serializable]
    public class FileUpdateField : Field
    {
        /// <summary>
        /// 附件字段
        /// </summary>
        public FileUpdateField() : this("") { }

        /// <summary>
        /// 附件字段
        /// </summary>
        /// <param name="key">字段标识</param>
        public FileUpdateField(string key) : base(key)
        {
            // Assigning FunControl here goes through the property setter, so the starting value is
            // also filtered and then passed through MustIncludeFunControl.
            this.ElementType = 84;
            this.FieldType = 99;
            this.FunControl = 62591;
        }

        /// <summary>
        /// 元素类型
        /// </summary>
        [DefaultValue(84)]
        [SimpleProperty]
        public override int ElementType { get => base.ElementType; set => base.ElementType = value; }

        /// <summary>
        /// 业务特征值
        /// </summary>
        [DefaultValue(62591)]
        [SimpleProperty]
        public override int FunControl { get => _funControl; set { this._funControl = this.FilterFunControl(value); this._funControl = this.MustIncludeFunControl(this._funControl); } }

        /// <summary>
        /// The initial value matches the DefaultValue attribute; the constructor then reassigns it
        /// through the setter.
        /// </summary>
        private int _funControl = 62591;
        /// <summary>
        /// 附件的存储字段用“|”来分隔每个附件的信息
        /// </summary>
        public string FileSpilt = "|";
        /// <summary>
        /// 每项记录用“/”区分
        /// </summary>
        public string JarraySpilt = "/";
        /// <summary>
        /// 每条属性信息用“:”区分
        /// </summary>
        public string JarrayName = ":";

        /// <summary>
        /// 获取支持的功能
        /// </summary>
        /// <param name="funControl"></param>
        /// <returns></returns>
        protected override int FilterFunControl(int funControl)
        {
            // 不支持的字段功能集
            if ((funControl & Field.FUNCONTROL_MULTI) == Field.FUNCONTROL_MULTI)
            {
                // A flag is subtracted only when all of its bits are set, so other bits are never
                // affected. For a flag of 4, a value of 7 becomes 3, while a value of 3 is left
                // unchanged.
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
            if ((funControl & Field.FUNCONTROL_BATCHFILL) == Field.FUNCONTROL_BATCHFILL)
            {
                funControl -= Field.FUNCONTROL_BATCHFILL;
            }
            return funControl;
        }


        /// <summary>
        /// 附件字段赋值
        /// </summary>
        /// <param name="model">动态表单模型</param>
        /// <param name="activeRow">待设置的实体数据对象</param>
        /// <param name="value">待设置字段栏位值</param>
        internal override void SetFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            // Stays empty when value is null, an empty array, or a type other than JSONArray,
            // object[] or string, so the base field then receives an empty string.
            string strValue = "";
            if (value != null)
            {
                if (value is JSONArray || value is object[])
                {
                    // For object[] input this cast yields null, and the next step replaces it with
                    // a converted array.
                    JSONArray jsonArray = value as JSONArray;
                    if (value is object[])
                    {
                        jsonArray = ObjArrayToJasonArray(value as object[]);
                        // Reassigned so the JSONArray cast used for serialization works for both
                        // input kinds.
                        value = jsonArray;
                    }
                    // An empty array skips all work and leaves strValue empty, which clears the
                    // stored attachments.
                    if (jsonArray.Count > 0)
                    {
                        JSONArray odlFile = new JSONArray();
                        var oldString = string.Empty;
                        // Reads what is stored before it is overwritten, so attachments already
                        // saved keep their bytes without being uploaded again.
                        if (this.GetFieldValue(activeRow) != null)
                        {
                            oldString = this.GetFieldValue(activeRow).ToString();
                        }
                        if (!string.IsNullOrWhiteSpace(oldString))
                        {
                            odlFile = DbFileValueUtils.Deserialize(oldString);
                        }
                        for (int index = 0; index < jsonArray.Count; index++)
                        {
                            string serverFileName = Convert.ToString(((JSONObject)jsonArray[index])["ServerFileName"]);
                            // Finds an earlier entry with the same ServerFileName that already
                            // carries content.
                            object lx = odlFile.Find((p) =>
                            {
                                return Convert.ToString(((JSONObject)p)["ServerFileName"]).Equals(serverFileName) && ((JSONObject)p)["FileContent"] != null;
                            });
                            if (lx == null)
                            {
                                // A new attachment must exist as a temporary file under the
                                // upload-services physical path. This is the same path the
                                // appearance sends to the client as serverpath.
                                string fileName = PathUtils.GetPhysicalPath(KeyConst.FILEUPLOADSERVICES_PATH, serverFileName);

                                if (File.Exists(fileName))
                                {
                                    // The bytes are embedded in the entry and the temporary file
                                    // is removed, so after this the record is the only holder of
                                    // the content.
                                    byte[] buffer = FileContent(fileName);
                                    ((JSONObject)jsonArray[index]).Put("FileContent", buffer);
                                    File.Delete(fileName);
                                }
                                else
                                {
                                    // A missing temporary file aborts the whole assignment before
                                    // base.SetFieldValue runs, so the stored value is left as it
                                    // was.
                                    throw new KDException("BOS", string.Format(ResManager.LoadKDString("附件上传失败，请检查文件名是否包含特殊字符，并关闭单据重新操作。ServerFileName：{0}", "00215199000006361", SubSystemType.BOS), serverFileName));
                                }
                            }
                            else
                            {
                                ((JSONObject)jsonArray[index]).Put("FileContent", ((JSONObject)lx)["FileContent"]);
                            }
                        }
                        // The serialized string includes every entry's FileContent.
                        strValue = DbFileValueUtils.Serialize((JSONArray)value);
                    }
                }
            }
            // A string value is stored as given, without array handling or content loading.
            if (value is string)
            {
                strValue = ObjectUtils.Object2String(value);
            }
            base.SetFieldValue(model, activeRow, strValue);
        }

        /// <summary>
        /// Appends every attachment as key:value/ pairs followed by "|". For example
        /// {FileName:a.txt, Size:3} gives "FileName:a.txt/Size:3/|".
        /// </summary>
        public void GetUpdateFieldString(StringBuilder sb, object value)
        {

            if (value != null)
            {
                JSONArray jsonarr = value as JSONArray;
                foreach (JSONObject jsonObj in jsonarr)
                {
                    foreach (var oj in jsonObj)
                    {
                        sb.Append(oj.Key + JarrayName + oj.Value.ToString() + JarraySpilt);
                    }
                    sb.Append(FileSpilt);
                }
            }
        }
        /// <summary>
        /// Reads the whole file into one buffer sized to the stream length. It returns null if
        /// reading throws, and the stream is closed in every case.
        /// </summary>
        private byte[] FileContent(string fileName)
        {
            FileStream pFileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            try
            {
                byte[] pReadByte = new byte[pFileStream.Length];
                pFileStream.Read(pReadByte, 0, (int)pFileStream.Length);
                return pReadByte;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (pFileStream != null)
                {
                    pFileStream.Close();
                }
            }
        }

        /// <summary>
        /// Copies the elements into a new JSONArray. Null or empty input gives an empty array,
        /// which SetFieldValue treats as clearing the field.
        /// </summary>
        private JSONArray ObjArrayToJasonArray(object[] objArray)
        {
            if (objArray != null && objArray.Any())
            {
                JSONArray newJsonArray = new JSONArray();
                for (int i = 0; i < objArray.Count(); i++)
                {
                    newJsonArray.Add(objArray[i]);
                }
                return newJsonArray;
            }

            return new JSONArray();
        }


        /// <summary>
        /// Returns one query column only when FieldName is set and a table is supplied; otherwise
        /// the list is empty. With alias t0 and FieldName FFile, FullFieldName is "t0.FFILE".
        /// </summary>
        internal override List<SelectField> GetSelectFields(QueryInfo queryInfo, EntityTable entityTable)
        {
            var resultSelectFields = new List<SelectField>();
            if (!string.IsNullOrEmpty(this.FieldName) && entityTable != null)
            {
                var result = new SelectFileUpdateField()
                {
                    EntityTable = entityTable,
                    Caption = this.Name,
                    FieldName = this.Key.ToUpperInvariant(),
                    FullFieldName = entityTable.TableNameAs + "." + (this.FieldName.ToUpperInvariant()),
                    FieldType = (SqlStorageType)this.FieldType,
                    PropertyType = this.GetPropertyType(),
                    Key = this.Key,
                    Visible = Enu_SelectFieldVisble.All,
                    DatabaseType = this.DatabaseType
                };

                resultSelectFields.Add(result);
            }

            return resultSelectFields;
        }

    }
}
