using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.SFC.Print;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// 移动打印服务接口
    /// </summary>
    [ServiceContract]
    public interface IPDAPrintService
    {
        /// <summary>
        /// Loads the data needed by the mobile printing service.
        /// </summary>
        DynamicObject LoadAllDatas(Context ctx);

        /// <summary>
        /// 移动打印GETWEBSERVICE (标签）
        /// </summary>
        /// <param name="ctx">登录上下文</param>
        /// <param name="macAddress">MAC地址</param>
        /// <param name="count">打印的最大张数</param>
        /// <returns>返回一个字典集，Key为PRINTID,值得是打印JSON集对象数组</returns>
        Dictionary<string, List<HmiPrintDataInfos>> GetPrintingData(Context ctx, string macAddress, int count);
    }
}
