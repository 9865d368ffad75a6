using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter.ClearService
{ 
     /// <summary>
     /// 清理插件资料，每个插件确定了编码和类型：FormId:BD_Clitem 和 ClassType 构能确定一个实例
     /// </summary>
    public class ServiceItemPluginInfo
    {
        /// <summary>
        /// 清理项目的FormID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 清理项目的标准编码
        /// </summary>
        public String Code { get; set; }

        /// <summary>
        ///  对象类型
        /// </summary>
        public String ClassType { get; set; }

    }
}
