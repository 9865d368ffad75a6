using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa.Interface
{
    /// <summary>
    /// 管控台系统参数设置接口
    /// </summary>
    public interface IMCSysParameterProxy
    {
        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="parameterName">参数唯一编码</param>
        /// <param name="parameterRegion">参数段名称</param>
        /// <returns></returns>
        string GetParamter(string parameterName, string parameterRegion = "");

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="parameterName">参数唯一编码</param>
        /// <param name="valueText">参数值</param>
        /// <param name="parameterRegion">参数段名称</param>
        /// <returns></returns>
        ResultInfo SetParamter(string parameterName, string valueText, string parameterRegion = "");
    }
}
