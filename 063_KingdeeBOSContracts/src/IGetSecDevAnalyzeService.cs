#region 引用命名空间

using Kingdee.BOS.Orm.DataEntity;

#endregion 引用命名空间

#region 程序

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 账号中继分析服务接口
    /// </summary>
    public interface IGetSecDevAnalyzeService
    {
        /// <summary>
        /// 获取安全设备信息
        /// </summary>
        DynamicObjectCollection AnalyzeSecDev(Context ctx);
    }
}
#endregion 程序
