using System;
using System.Collections.Generic;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.PRD.MoDirectSending
{
    /// <summary>
    /// Inputs and outputs of the bill conversion for direct material issue; the target entity and
    /// split relation bills are filled in by the conversion.
    /// </summary>
    public class BuildBillParam
    {
        /// <summary>
        /// 转换规则Key
        /// </summary>
        public string ConvertRuleKey { get; set; }

        /// <summary>
        /// 目标FormId
        /// </summary>
        public string TargetFormId { get; set; }

        /// <summary>
        /// 组织间转换源头单据头
        /// </summary>
        public DynamicObjectCollection SourceEntity { get; set; }

        /// <summary>
        /// 选中行
        /// </summary>
        public List<ListSelectedRow> BizSelectRows { get; set; }

        /// <summary>
        /// 动态领料申请单单据体动态对象
        /// </summary>
        public DynamicObject MoSendHeadData { get; set; }
        /// <summary>
        /// 转换后生成的目标单据实体
        /// </summary>
        public ExtendedDataEntitySet TargetEntity { get; set; }
        /// <summary>
        /// 拆分后的关联类组织间转换单据
        /// </summary>
        public List<DynamicObject> RelationEntitys { get; set; }

        /// <summary>
        /// 操作名称 是生成物料需求（领料申请单）还是下推工单 0：领料申请单1：工单
        /// </summary>
        public int OptionName { get; set; }

        /// <summary>
        /// 选项
        /// </summary>
        public OperateOption Option { get; set; }
    }
   
    /// <summary>
    /// 生产订单动态领料-查询参数类
    /// </summary>
    public class MoSearchParam
    {
        /// <summary>
        /// 组织
        /// </summary>
        public long orgId { get; set; }

        /// <summary>
        /// 生产车间
        /// </summary>
        public long workShopId { get; set; }

        /// <summary>
        /// 是否自动匹配完工生产订单
        /// </summary>
        public bool matchFinishMo { get; set; }

        /// <summary>
        /// 生产订单号
        /// </summary>
        public string moBillNo { get; set; }

        /// <summary>
        /// 产品代码
        /// </summary>
        public string materialNum { get; set; }

        /// <summary>
        /// 计划跟踪号
        /// </summary>
        public string sourceBillNo { get; set; }

        /// <summary>
        /// 至过滤的业务类型
        /// </summary>
        public string sourceBillType { get; set; }

        /// <summary>
        /// 计划开工日期范围
        /// </summary>
        public DateTime startDate { get; set; }//开工起始数据区域
        /// <summary>
        /// 计划开工日期范围
        /// </summary>
        public DateTime endDate { get; set; }//开工截止数据区域

        /// <summary>
        /// 发料状态
        /// </summary>
        public string sendStatus { get; set; }

        /// <summary>
        /// 配料方式
        /// </summary>
        public string pickType { get; set; }

        /// <summary>
        /// 计算机唯一ID 编码
        /// </summary>
        public string computerId { get; set; }
    }
}
