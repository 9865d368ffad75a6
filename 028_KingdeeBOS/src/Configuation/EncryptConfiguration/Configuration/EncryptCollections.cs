namespace Kingdee.BOS.Configuation.EncryptConfiguration.Configuration
{
    /// <summary>
    /// 加密配置项（appParameterSetting节的eitems元素，每项为key/value）
    /// </summary>
    public class EncryptItemCollection : KeyValueCollection
    {
    }

    /// <summary>
    /// 参数项（appParameterSetting节的parameters元素，每项为key/value）
    /// </summary>
    public class EncryptParameterCollection : KeyValueCollection
    {
    }
}
