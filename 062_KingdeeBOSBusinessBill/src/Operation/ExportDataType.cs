namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 导出数据类型
    /// </summary>
    public enum ExportDataType : ushort
    {
        /// <summary>
        /// 普通数据
        /// </summary>
        CommonData = 1,
        /// <summary>
        /// 数据库图片
        /// </summary>
        DatabaseImage = 2,
        /// <summary>
        /// 文件服务器图片
        /// </summary>
        FileServerImage = 3,
    }
}
