using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Newtonsoft.Json;

namespace Kingdee.BOS.AppServer
{
    /// <summary>
    /// AppServer对象的标识类
    /// 在服件件对象中继承此类，对于客户端可见的属性、方法，添加标记 JsonPropertyAttribute，JsonMethodAttribute
    /// 支持子类可使用 JsonPropertyAttribute,JsonMethodAttribute修饰标记，但不支持重载
    /// </summary>
    [Kingdee.BOS.JSON.JsonWithInstClassName]
    public abstract class AppServerObject
    {
        /// <summary>
        /// 上下文标识
        /// </summary>
        [JsonProperty]
        protected Context Context
        {
            // The JsonProperty attribute makes Json.NET serialize this non-public property. Only
            // the constructor sets it.
            get;
            private set;
        }

        /// <summary>
        /// AppServer
        /// </summary>
        /// <param name="ctx">上下文标识</param>
        public AppServerObject(Context ctx)
        {
            // The context is stored as given; null is not rejected.
            this.Context = ctx;
        }
    }
}
