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
            return this.AlleTraProductInstanceID ?? string.Empty;
        }
    }
}
