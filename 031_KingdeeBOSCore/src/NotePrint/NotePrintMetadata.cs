/*
 * Print-template metadata. Xml and FormID are marked as simple ORM properties, while ExtID,
 * LocaleID, Status, Disabled and NewVersionId live in backing fields and travel through the
 * extend-properties JSON instead. SerExtendProperties adds those five keys to the JSON the base
 * class produces. DeserExtendProperties reads the same keys back after the base has restored its
 * own state, so the key names in both methods must stay in step. GetAreaCacheKey builds a cache
 * partition string from the context and a locale.
 */
using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// 单据打印模板元数据
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class NotePrintMetadata : AbstractBusinessMetadata
    {

        #region 元数据属性

        /// <summary>
        /// 存储模板内容
        /// </summary>
        [SimpleProperty]
        public String Xml { get; set; }

        /// <summary>
        /// 所属功能
        /// </summary>
        [SimpleProperty]
        public string FormID { get; set; }

        /// <summary>
        /// These backing fields carry no SimpleProperty attribute; they are saved and restored only
        /// through SerExtendProperties and DeserExtendProperties.
        /// </summary>
        private String extID;
        /// <summary>
        /// 第三方标识
        /// </summary>
        public String ExtID
        {
            get { return extID; }
            set { this.extID = value; }
        }


        private int localeID;
        /// <summary>
        /// 适用的语言ID
        /// </summary>
        public int LocaleID
        {
            get { return localeID; }
            set { this.localeID = value; }
        }
        /// <summary>
        /// New templates start at 1, which the property comment lists as not published.
        /// </summary>
        private int status = 1;
        /// <summary>
        /// 状态:1不发布，2发布，3变更，4编译
        /// </summary>
        public int Status
        {
            get { return status; }
            set { this.status = value; }
        }

        /// <summary>
        /// Starts at 0, which the property comment lists as enabled.
        /// </summary>
        private int disabled = 0;
        /// <summary>
        /// 0 启用 1禁用
        /// </summary>
        public int Disabled
        {
            get { return disabled; }
            set { this.disabled = value; }
        }

        /// <summary>
        /// Zero means no newer version id has been set.
        /// </summary>
        private long newVersionId = 0L;
        /// <summary>
        /// 描述 新版本的元数据内码
        /// </summary>
        public long NewVersionId
        {
            get { return newVersionId; }
            set { this.newVersionId = value; }
        }

        /// <summary>
        /// 取得对象缓存区分key
        /// </summary>
        public string GetAreaCacheKey(Context context, int localeID)
        {
            // Uses the localeID parameter, not this object's LocaleID. string.Concat joins the
            // three values with no separator; for example, DBId "A1", IsMultiOrg true and locale
            // 2052 give "A1True2052".
            return string.Concat(context.DBId, context.IsMultiOrg, localeID);
        }

        #endregion

        #region 扩展属性的序列化

        /// <summary>
        /// 序列化扩展属性
        /// </summary>
        /// <returns></returns>
        public override JSONObject SerExtendProperties()
        {
            // The five keys are added to the object the base returns rather than to a new one, so
            // both sets travel together.
            var extProps = base.SerExtendProperties();
            extProps["ExtID"] = ExtID;
            extProps["LocaleID"] = LocaleID;
            extProps["Status"] = Status;
            extProps["Disabled"] = Disabled;
            extProps["NewVersionId"] = NewVersionId;
            return extProps;
        }

        /// <summary>
        /// 反序列化扩展属性
        /// </summary>
        /// <param name="props"></param>
        public override void DeserExtendProperties(JSONObject props)
        {
            // Base state is restored first; then each key written by SerExtendProperties is read
            // back under the same name.
            base.DeserExtendProperties(props);
            this.ExtID = props.GetString("ExtID");
            this.LocaleID = props.GetInt("LocaleID");
            this.Status = props.GetInt("Status");
            this.Disabled = props.GetInt("Disabled");
            this.NewVersionId = props.GetLong("NewVersionId");
        }
        #endregion

    }
}
