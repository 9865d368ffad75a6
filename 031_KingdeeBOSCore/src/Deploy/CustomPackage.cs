using System;
using System.Xml.Serialization;
using System.ServiceModel;
namespace Kingdee.BOS.Core.Deploy
{
    /// <summary>
    /// 交付包
    /// </summary>
    [Serializable]
    public class CustomPackage
    {
        public CustomPackage()
        {
            // DeployMetadata is created here, so it is never null after construction. Name is not
            // initialised.
            DeployMetadata = new DeployMetadata();
        }
        /// <summary>
        /// 交付包ID(唯一)
        /// </summary>
        public string Id { set; get; }

        /// <summary>
        /// 交付包名称
        /// </summary>
        public LocaleValue Name { set; get; }

        /// <summary>
        /// 交付包元数据
        /// </summary>
        public  DeployMetadata DeployMetadata { set; get; }

        /// <summary>
        /// 交付许可文件路径
        /// </summary>
        public string SlnPath { set; get; }

    }
}
