using System;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// 客户物料绑定参数
    /// </summary>
    [Serializable]
    public class CustomerMaterialMappingArgs
    {
        /// <summary>
        /// 客户物料对应的数据ID
        /// </summary>
        public string CustMatId { get; set; }

        //用于返回"绑定客户物料"字段名，如可以是T_CB_SALEORDER.CUST_PRODUCT_CODE
        public string MapIdKey { get; set; }

        //主组织id
        public long MainOrgId { get; set; }
        
        //客户
        public long CustId { get; set; }
        
        //物料简称
        public string MaterialIdKey { get; set; }

        //物料简称物料ID
        public long MaterialId { get; set; }

        //属性ID
        public long AuxpropId { get; set; }
        /// <summary>
        /// 属性名简称
        /// </summary>
        public string AuxpropIdKey { get; set; }

        //当前行号
        public int Row { get; set; }

        /// <summary>
        /// 是否需要引用组织控制
        /// </summary>
        public bool NeedOrgCtrl { get; set; }
    }
}
