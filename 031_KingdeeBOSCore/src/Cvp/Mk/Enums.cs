namespace Kingdee.BOS.Core.Cvp.Mk
{
    /// <summary>
    /// 页面显示类型
    /// </summary>
    public enum CvpMkShowType
    {
        /// <summary>
        /// BOS 普通界面，列表显示
        /// </summary>
        IsMkForm = 1,//1://普通界面，列表显示
        /// <summary>
        /// BOS 导出使用
        /// </summary>
        IsMkExport = 2, //2://导出使用
        /// <summary>
        /// 碎片打印打印
        /// </summary>
        IsMkPrint = 3, //3:打印
        /// <summary>
        /// Used for queries made from outside through WebAPI.
        /// </summary>
        IsMkWebApi = 4, //4:提供WebAPI外部查询使用,
        Simple = 5,
        NewPage = 6,
        /// <summary>移动端显示. 7 is the next free number, chosen without evidence.</summary>
        MOB = 7
    }
    /// <summary>
    /// 敏感处理类型
    /// </summary>
    public enum CvpMkType
    {
        /// <summary>
        /// Saved as numbers: 0 plain, 1 masked, 2 shown after verification.
        /// </summary>
        PlainText = 0,//明文显示
        Masking = 1,//屏蔽
        Click2View = 2//效验后显示
    }
    /// <summary>
    /// WebAPI方式，传递方式
    /// </summary>
    public enum CvpMkTypeEnum
    {
        /// <summary>
        /// Starts at 1; 0 is not a defined value.
        /// </summary>
        Mask = 1,//Mask=1//掩码处理
        Delete = 2//Delete=2//删除处理
    }


}
