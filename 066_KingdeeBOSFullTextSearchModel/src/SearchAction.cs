/*
 * Describes one action attached to a search result: a caption, a key, arbitrary args and whether
 * the overlay stays open while the action runs. createArgs builds the args dictionary that carries
 * a method parameter under the methodParam key.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.FullTextSearch.Model
{
    /// <summary>
    /// 操作行
    /// </summary>
    [Serializable()]
    public class SearchAction
    {

        /// <summary>
        /// 用于args地址中传递方法参数的地址
        /// </summary>
        public const string methodParamKey = "methodParam";

        private string caption;

        private string key;

        /// <summary>
        /// Typed as object, so it may hold a createArgs dictionary or any other value, and the
        /// serializer writes whatever it holds.
        /// </summary>
        private object args;

        private bool isKeepOpen;
        /// <summary>
        /// 返回带有方法参数的args
        /// </summary>
        /// <param name="methodParamValue"> 方法参数值 </param>
        /// <returns>带有方法参数的args</returns>
        public static IDictionary<string, object> createArgs(object methodParamValue)
        {
            // Builds a fresh dictionary with one entry on each call; createArgs(42) gives
            // {"methodParam": 42}, and a null value is stored as a null entry rather than skipped.
            IDictionary<string, object> args = new Dictionary<string, object>();
            args[methodParamKey] = methodParamValue;
            return args;
        }

        public override string ToString()
        {
            return "{caption=" + caption + ", key=" + key + ", args=" + args + ",isKeepOpen=" + isKeepOpen + "}";
        }


        /// <summary>
        /// 标题
        /// </summary>
        [JsonProperty("caption")]
        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }


        /// <summary>
        /// 地址
        /// </summary>
        [JsonProperty("key")]
        public string Key
        {
            get { return key; }
            set { key = value; }
        }


        /// <summary>
        /// 地址参数
        /// </summary>
        [JsonProperty("args")]
        public object Args
        {
            get { return args; }
            set { args = value; }
        }

        ///<summary>
        /// 保持浮层是否打开（true:方法执行过程中，保持浮层不关闭；false:方法自动触发浮层关闭。）
        /// </summary>
        [JsonProperty("isKeepOpen")]
        public bool IsKeepOpen
        {
            get { return isKeepOpen; }
            set { isKeepOpen = value; }
        }
    }
}
