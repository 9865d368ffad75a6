namespace Kingdee.BOS.DataEntity.KDPrint
{
    /// <summary>
    /// 列表打印的页面设置
    /// </summary>
    public interface IKDListPageSetting
    {
    }

    /// <summary>
    /// 页面设置界面的模型
    /// </summary>
    public interface IKDPageSetupModel
    {
    }

    /// <summary>
    /// 页面设置参数
    /// </summary>
    public interface IKDPageSetupPara
    {
    }
}
