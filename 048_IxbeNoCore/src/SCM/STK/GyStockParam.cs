namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// 供应商库存参数
    /// </summary>
    public class GyStockParam
    {
        /// <summary>
        /// 库存编码
        /// </summary>
        public string Code
        {
            // Plain carrier for a supplier stock record; nothing here validates or trims any
            // field.
            get;set;
        }
        /// <summary>
        /// 库存名称
        /// </summary>
        public string Name
        {
            get;set;
        }
        /// <summary>
        /// 库存地址
        /// </summary>
        public string Address
        {
            get;set;
        }
        /// <summary>
        /// 库存备注
        /// </summary>
        public string Note
        {
            get;set;
        }

        /// <summary>
        /// 联系人
        /// </summary>
        public string ContactName
        {
            get;set;
        }

        /// <summary>
        /// 座机
        /// </summary>
        public string ContactPhone
        {
            get;set;
        }

        /// <summary>
        /// 手机号
        /// </summary>
        public string ContactMobile
        {
            get;set;
        }

        /// <summary>
        /// 供应商库存类型名称
        /// </summary>
        public string TypeName
        {
            // Type and area are carried by name, not by id.
            get;set;
        }

        /// <summary>
        /// 供应商库存区域名称
        /// </summary>
        public string AreaName
        {
            get;set;
        }

        /// <summary>
        /// 供应商库存映射关系云端主键
        /// </summary>
        public long CloudStockId
        {
            // CloudStockId holds the cloud-side key of the supplier stock mapping, kept apart from
            // the local code and name.
            get;set;
        }
    }
}
