using System;

namespace Kingdee.BOS.ProductModel
{
    /// <summary>
    /// 轻应用（云之家接入的应用信息）
    /// </summary>
    [Serializable]
    public class LightApp
    {
    }
}
