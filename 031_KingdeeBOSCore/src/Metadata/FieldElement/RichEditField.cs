/*
 * Stores rich-edit content as a byte array and accepts Base64 text from the client. Values are
 * compared byte by byte, so identical content in a new array is not treated as a change. Both
 * constructors read the configured file server site URL and set IsFileServer from whether it is
 * blank. Only the keyed constructor also sets the element type and the database field type.
 */
using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Util;
using System.Web.UI.WebControls;
using Newtonsoft.Json;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 富文本UI编辑字段
    /// </summary>
    [Serializable]
    public class RichEditField : Field
    {
        private bool _isFileServer = false;
        string _extandUrl;
        #region 构造器
        public RichEditField()
            : base()
        {
            SetFileServerUrl();
        }

        public RichEditField(string key) : base(key)
        {
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_RICHEDITFIELD;//富文本编辑器
            FieldType = 34;//该字段的数据库类型
            SetFileServerUrl();
        }
        #endregion

        #region override provider
        public override Type GetPropertyType()
        {
            return typeof(byte[]);
        }

        /// <summary>
        /// A string is decoded from Base64 into bytes, while a null, empty or whitespace string
        /// stores null. Any other value, expected to be a byte[], is stored unchanged.
        /// </summary>
        internal override void SetFieldValue(Kingdee.BOS.Core.DynamicForm.IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            byte[] byteValue = null;
            if (value is string)
            {
                string strValue = (string)value;
                if (!string.IsNullOrWhiteSpace(strValue))
                {
                    byteValue = ((string)value).Base64ToBytes();
                }
                base.SetFieldValue(model, activeRow, byteValue);
                return;
            }
            else //byte[]
            {
                base.SetFieldValue(model, activeRow, value);
            }
        }

        /// <summary>
        /// The current value is read into oldValue first. Equal references or Equals-equal values
        /// count as equal, and so do two byte arrays with the same length and contents. A byte
        /// array compared with null or with another type is unequal.
        /// </summary>
        public override bool ValueEqual(object newValue, DynamicObject activeRow, out object oldValue)
        {
            oldValue = DynamicProperty.GetValueFast(activeRow);
            if (object.Equals(oldValue, newValue)) return true;
            if (newValue is byte[] && oldValue is byte[])
            {
                return ByteArrayEquals((byte[])newValue, (byte[])oldValue);
            }
            return false;
        }
        private bool ByteArrayEquals(byte[] b1, byte[] b2)
        {
            if (b1.Length != b2.Length) return false;
            for (int i = 0; i < b1.Length; i++)
            {
                if (b1[i] != b2[i]) return false;
            }
            return true;
        }
        #endregion

        #region Properties

        public bool IsFileServer
        {
            get { return _isFileServer; }
            set { _isFileServer = value; }
        }

        public string FileServerUrl { get; set; }

        public string ExtandUrl
        {
            get { return _extandUrl; }
            set { _extandUrl = value; }
        }

        /// <summary>
        /// A null or whitespace URL is stored as an empty string with IsFileServer false; any other
        /// value turns IsFileServer on.
        /// </summary>
        private void SetFileServerUrl()
        {
            this.FileServerUrl = KDConfiguration.Current.FileServerSiteUrl;
            if (string.IsNullOrWhiteSpace(this.FileServerUrl))
            {
                this.FileServerUrl = string.Empty;
                this._isFileServer = false;
            }
            else
            {
                this._isFileServer = true;
            }
        }

        #endregion
    }

}
