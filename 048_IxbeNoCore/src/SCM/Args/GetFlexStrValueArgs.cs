/*
 * Serializable working state for turning flex field values into text: field info maps, metadata,
 * cached base-data objects, a value format and a splitter. Every collection starts null, and
 * Initilized is only stored. The class neither fills the maps nor checks the flag.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;

namespace IxbeNo.Core.SCM.Args
{
    [Serializable]
    public class GetFlexStrValueArgs
    {
        /// <summary>
        /// Chains to this(0), so a default instance has FlexType 0.
        /// </summary>
        public GetFlexStrValueArgs() : this(0) { }

        /// <summary>
        /// Each constructor overwrites this initial value, so FlexType always equals the
        /// constructor argument. With no setter, it cannot change after construction.
        /// </summary>
        private int _type = 999;
        public GetFlexStrValueArgs(int flexType)
        {
            this._type = flexType;
        }

        public int FlexType
        {
            get
            {
                return _type;
            }
        }

        /// <summary>
        /// 对象是否已被初始化，每个实例只需要初始化一次
        /// </summary>
        public bool Initilized { get; set; }
        /// <summary>
        /// 自由项字段信息集合
        /// Key：自由项字段的字段Key
        /// Value-Key：自由项自段的数据Key
        /// Value-Value：自由项字段的名称
        /// </summary>
        public Dictionary<string, KeyValuePair<string, string>> FlexFieldInfo { get; set; }
        /// <summary>
        /// 自由项字段的数据Key集合
        /// </summary>
        public List<string> FlexFieldKeys { get; set; }
        /// <summary>
        /// 自由项动态对象DataValue属性值与自由项字段信息的映射关系
        /// Key：自由项动态对象DataValue属性值
        /// Value-Key：自由项自段的数据Key
        /// Value-Value：自由项字段的名称
        /// </summary>
        public Dictionary<string, KeyValuePair<string, string>> FlexValueToFiled { get; set; }
        /// <summary>
        /// 自由项的元数据
        /// </summary>
        public FormMetadata FlexMetadata { get; set; }
        /// <summary>
        /// 基础资料型自由项动态对象集合
        /// </summary>
        public Dictionary<long, DynamicObject> DynamicDatas { get; set; }
        /// <summary>
        /// 基础资料型采项关联出来的所有字段
        /// </summary>
        public Dictionary<long, List<string>> BaseDataFlexItems { get; set; }
        /// <summary>
        /// 格式化自由项属性值
        /// </summary>
        public string ValueFormatter { get; set; }
        /// <summary>
        /// 自由项列表指明的分隔符
        /// </summary>
        public string Splitter { get; set; }
    }
}
