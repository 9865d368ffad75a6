/*
 * Carries one product's licence data, passed through unchanged. The encryption units, application
 * groups and passport table are created with the object. They are exposed only through getter-only
 * properties, so callers fill them in place and never replace them. FindApplicationGroup and
 * GetKdPassportId read these collections and turn a missing entry into null or an empty string.
 */
using System;

namespace Kingdee.BOS.ProductModel
{
    /// <summary>
    /// 产品型号（许可、用户等信息）（管理中心代理原样收发；成员由使用它的上层部件补齐）
    /// </summary>
    [Serializable]
    public class KDProduct
    {
        /// <summary>
        /// 产品实例编码（发给云服务的本产品实例标识）
        /// </summary>
        public string AlleTraProductInstanceID { get; set; }

        /// <summary>
        /// 用户所用的产品实例编码；未取得许可（无实例编码）时为空串
        /// </summary>
        public string GetProductInstanceID(string userName)
        {
            // userName is not read: every user gets the same id, and a null id becomes an empty
            // string.
            return this.AlleTraProductInstanceID ?? string.Empty;
        }

        private readonly ProductEncryptionUnits _encryptionUnit = new ProductEncryptionUnits();

        /// <summary>各产品的加密单元（许可数量等）</summary>
        public ProductEncryptionUnits EncryptionUnit
        {
            get { return this._encryptionUnit; }
        }

        /// <summary>平台（BOS）应用的许可信息</summary>
        public KDApplication BOS { get; set; }

        /// <summary>许可类型</summary>
        public ProductLicType ProductType { get; set; }

        /// <summary>产品主版本号（如 "8.1"）</summary>
        public string ProductMainVersion { get; set; }

        private readonly System.Collections.Generic.List<KDApplicationGroup> _applicationGroups = new System.Collections.Generic.List<KDApplicationGroup>();

        /// <summary>
        /// Keys compare ignoring case, so "Admin" and "admin" are the same entry.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, string> _kdPassportIds = new System.Collections.Generic.Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>许可中的应用组</summary>
        public System.Collections.Generic.List<KDApplicationGroup> ApplicationGroups
        {
            get { return this._applicationGroups; }
        }

        /// <summary>许可中登记的用户及其通行证号</summary>
        public System.Collections.Generic.Dictionary<string, string> KdPassportIds
        {
            get { return this._kdPassportIds; }
        }

        /// <summary>许可中标识为groupId的应用组（不分大小写）；没有时为null</summary>
        public KDApplicationGroup FindApplicationGroup(string groupId)
        {
            // Null entries are passed over and the first match in list order wins; a null groupId
            // matches only a group whose Id is also null.
            return this._applicationGroups.Find(g => g != null && string.Equals(g.Id, groupId, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>用户在许可中登记的通行证号；未登记时为空串</summary>
        public string GetKdPassportId(string userName)
        {
            string id;
            // The null check comes first because Dictionary.TryGetValue throws on a null key; a
            // stored null value also comes back as an empty string.
            return userName != null && this._kdPassportIds.TryGetValue(userName, out id) ? (id ?? string.Empty) : string.Empty;
        }
    }
}
