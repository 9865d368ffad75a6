/*
 * Event arguments for list column creation that carry the column definitions as a JSONArray. The
 * one-argument constructor stores the given array, and the parameterless one leaves Columns null.
 */
using System.Collections.Generic;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.List.PlugIn.Args
{
    /// <summary>
    /// List创建列事件的参数。
    /// </summary>
    public class ListCreateColumnsEventArgs : AbstractListArgs
    {
        public ListCreateColumnsEventArgs()
        {

        }

        public JSONArray Columns { get; set; }

        /// <summary>
        /// 自定义栏位填充数据后，进行二次加载可以用这个事件；
        /// 可以添加自定义栏位
        /// </summary>
        /// <param name="cols"></param>
        public ListCreateColumnsEventArgs(JSONArray cols)
        {
            this.Columns = cols;
        }

    }
}
