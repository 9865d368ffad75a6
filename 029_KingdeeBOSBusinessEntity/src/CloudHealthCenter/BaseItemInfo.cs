using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    /// <summary>
    /// 子项资料
    /// </summary>
  [Serializable]
    public abstract class BaseItemInfo
    {
        /// <summary>
        /// 内码
        /// </summary>
        public String Id { get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        public String Code { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public String Name { get; set; }
    }
}
