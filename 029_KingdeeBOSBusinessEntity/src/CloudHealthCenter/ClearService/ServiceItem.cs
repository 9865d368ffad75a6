using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter.ClearService
{
    /// <summary>
    /// BD_Clitem 清理项目 数据合并至 t_gc_cleaningitem 清理项
    /// 清理服务项目
    /// 与数据库清理项的对应关系
    /// 编码           实体属性
    /// clname       Name 清理名称
    /// seq             Id
    /// classname    (通过 formid  fclassid 查询服务对象)
    /// instructions   Description
    /// clinfo "{"Condition":@condition}"      ---> condition,clinfo关系
    /// 
    /// </summary>
    public class ServiceItem
    {
        /// <summary>
        /// ID ，原 BD_Clitem 表编码 id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 清理项目的标准编码
        /// </summary>
        public String Code { get; set; }

        /// <summary>
        /// 清理项目名称
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// 条件
        /// </summary>
        public JSONObject Condition { get; set; }

        // <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

    }
}
