using Kingdee.BOS;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 所有业务元数据,包括单据元数据、基础资料元数据、单据类型类元数据的统一接口  
    /// </summary>
    public interface IBusinessMetadata
    {
        /// <summary>
        /// 业务元数据ID
        /// </summary>
        string Id { get; }

        /// <summary>
        /// 业务元数据名称
        /// </summary>
        LocaleValue Name { get; }

        /// <summary>
        /// 业务元数据的模型类型ID
        /// </summary>
        int ModelTypeId { get; }

        /// <summary>
        /// 业务元数据的子系统标识
        /// </summary>
        string SubSystemId { get; }

        /// <summary>
        /// 业务元数据的模型类型子类ID
        /// </summary>
        int ModelTypeSubId { get; }
    }

    /// <summary>
    /// 菜单支持接口
    /// </summary>
    public interface IMenuSurport
    {
        /// <summary>
        /// 统一菜单管理器对象
        /// </summary>
        Kingdee.BOS.Core.Metadata.BarElement.BarDataManager Menu { get; set; }
    }
}
