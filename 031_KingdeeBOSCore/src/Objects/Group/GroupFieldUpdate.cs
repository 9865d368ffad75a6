using System;

namespace Kingdee.BOS.Core.Objects.Group
{
    /// <summary>
    /// 树形数据更新
    /// </summary>
    [Serializable]
    public class GroupFieldUpdate
    {
        /// <summary>
        /// UpdateType defaults to GroupId, so callers only set it for other kinds of update.
        /// </summary>
        public GroupFieldUpdate()
        {
            this.UpdateType = UpdateDataType.GroupId;
        }
        /// <summary>
        /// 树形结构对象类型  BD_FG_DYNAMIC
        /// </summary>
        public string ObjectType { get; set; }

        /// <summary>
        /// 树形结构ID  1
        /// </summary>
        public string ObjectTypeId { get; set; }

        /// <summary>
        /// 树形结构Key  GroupId
        /// </summary>
        public string GroupFieldKey { get; set; }

        /// <summary>
        /// 树形结构对应的字段名(需要固定一种字段类型最好用后台系统字段) InitGroupId
        /// </summary>
        public string GroupField { get; set; }

        /// <summary>
        /// 表名 T_BD_FG_DYNAMIC
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 是否要先检查更新和查询全路径(主要是用于通过ADMIN负责人更新数据和导入BOS数据时需要先删除和更新全路径，如果只修改了全路径就只查询)
        /// </summary>
        public bool Check { get; set; }

        /// <summary>
        /// 起始的层级ID，在特殊服务器数据量特别大的情况下可以自己指定从第几级开始重新生成全路径ID
        /// </summary>
        public long StartGroupId { get; set; }

        /// <summary>
        /// 分隔符
        /// </summary>
        public string SplitChar { get; set; }

        /// <summary>
        /// 更新类型
        /// </summary>
        public UpdateDataType UpdateType { get; set; }
        /// <summary>
        /// 父层级编码名（平台内部使用，不对外提供）
        /// </summary>
        public const string FullParentPathName = "FFullParentPath";
        /// <summary>
        /// 缓存对象命名空间(平台内部使用，不对外提供)
        /// </summary>
        public const string FullPathCacheRegion = "BOS_FullPathCacheRegion";
        /// <summary>
        /// 缓存对象KEY(平台内部使用，不对外提供)
        /// </summary>
        public const string FullPathCacheKey = "BOS_FullPathCacheKey";
    }
}
