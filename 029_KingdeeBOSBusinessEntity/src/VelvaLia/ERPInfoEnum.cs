namespace Kingdee.BOS.BusinessEntity.VelvaLia
{
    /// <summary>
    /// erp和云之家
    /// </summary>
   public static class  ERPInfoEnum
    {
        /// <summary>
        /// 数据库类型的枚举
        /// </summary>
       public enum DBType
        {
            //*****以下类型不能修改，下载部署工具对应的类型*****
            //以下类型在枚举引用一端不能修改。
            None = 0,
            /// <summary>
            /// These values are fixed to match the deployment tool, as the comment above says.
            /// </summary>
            SQLServer = 1,
            Oracle = 2,
            MySQL = 3,
            Other = 4
            //以上类型名称不能修改
            //*****以上类型不能修改*****
        }

       /// <summary>
       /// ERP的状态
       /// </summary>
       public enum Status
       {
           /// <summary>
           /// 0, so an unset Status reads as Disable.
           /// </summary>
           Disable = 0,//无效
           /// <summary>
           /// The only enabled value.
           /// </summary>
           Enable = 1//有效
       }

    }
}
