/*
 * Describes how an image or attachment field is shown on the mobile client. The keyed constructor
 * sets the defaults: element type 1211, a maximum size of 4000 and a selectable count of 1.
 * CreateEditorControl takes the base editor JSON and adds the upload settings under lower-case
 * keys. GetBindValue adds the current row's field value to the base bind JSON.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.ComponentModel;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{
    /// <summary>
    /// 图片/附件字段外观
    /// </summary>
    [System.Serializable]
    public class AccessoryFieldAppearance : FieldAppearance
    {
        /// <summary>
        /// Chains to the keyed constructor with an empty key, so a parameterless instance gets the
        /// same defaults.
        /// </summary>
        public AccessoryFieldAppearance() : this("")
        {
        }

        /// <summary>
        /// 创建字段外观
        /// </summary>
        /// <param name="key">字段Key</param>
        public AccessoryFieldAppearance(string key) : base(key)
        {
            //控件类型
            ElementType = 1211;
            //图片附件大小
            MaxSize = 4000;
            //可选个数
            CanMulSelect = 1;
        }

        /// <summary>
        /// 控件类型
        /// </summary>
        [DefaultValue(1211)]
        [SimpleProperty]
        public override int ElementType { get => base.ElementType; set => base.ElementType = value; }

        /// <summary>
        /// 类型过滤
        /// </summary>
        [SimpleProperty]
        public string Filter { get; set; }

        /// <summary>
        /// 最大限制大小
        /// </summary>
        [SimpleProperty]
        public int MaxSize { get; set; }

        /// <summary>
        /// 可选个数
        /// </summary>
        [SimpleProperty]
        public int CanMulSelect { get; set; }

        /// <summary>
        /// 文件夹
        /// </summary>
        [SimpleProperty]
        public string FileFolder { get; set; }

        [SimpleProperty]
        public int FileType { get; set; }

        /// <summary>
        /// Overwrites the base editor's xtype and adds the upload settings. Filter, maxsize and
        /// canmulselect are written even when they are null or zero.
        /// </summary>
        public override JSONObject CreateEditorControl()
        {
            var field = Field;

            var editor = base.CreateEditorControl();
            // Must match the value returned by GetEditorXType, so change both together.
            editor.Put("xtype", "kdfileupload");
            editor.Put("name", Caption.ToString());
            editor.Put("filter", Filter);
            editor.Put("maxsize", this.MaxSize);
            editor.Put("canmulselect", this.CanMulSelect);
            // The upload service path is resolved again on every call from the KeyConst path
            // constant.
            editor.Put("serverpath", PathUtils.GetServerPath(KeyConst.FILEUPLOADSERVICES_PATH));
            // An empty or null folder leaves the key out entirely, so the client never receives an
            // empty string for it.
            if (!string.IsNullOrEmpty(this.FileFolder))
                editor.Put("filefolder", this.FileFolder);
            // Always written; an unset FileType is sent as 0.
            editor.Put("filetype", (int)this.FileType);
            return editor;
        }

        public override string GetEditorXType()
        {
            return "kdfileupload";
        }


        /// <summary>
        /// 获取绑定的数据
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            var field = Field;

            //绑定数据的格式： {'key1':'value1','key2':'value2'}
            var json = base.GetBindValue(arg);

                // Reads the value from the row being bound and replaces any "value" entry the base
                // JSON already held.
                var valueObj = field.GetFieldValue(arg.RowData);
                json["value"] = valueObj;
       

            return json;
        }
        
    }
}
