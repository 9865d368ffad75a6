using System;

namespace Kingdee.BOS.Performance.Common
{
    /// <summary>
    /// 说明：事务对象的相关属性的定义
    /// </summary>
    public interface IPerfData
    {

        /// <summary>
        /// 记录事件或者事务的唯一ID
        /// </summary>
        String Id { get; set; }
        
        /// <summary>
        /// 记录事件和父对象的事务ID
        /// </summary>
        String ParentId { get; set; }

        /// <summary>
        /// 记录事件和事务的名字
        /// </summary>
        String Name { get; set; }

        /// <summary>
        /// 记录一个交互式事务的ID，反应当前的页面请求
        /// </summary>
        String UserTransId { get; set; }

        /// <summary>
        /// 记录事件或者事务的存储服务器的主机名和IP
        /// 默认取程序的主机名
        /// </summary>
        String ServerName { get; }

        /// <summary>
        /// 事务和事件的当前运行上下文环境
        /// </summary>
        PerformanceContext CurrentContext { get; set; }
    }


}
