namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>
    /// 未知。(PRD_MoSchedulDetailRpt)生产订单安排进度跟踪表业务常量定义类。
    /// 动态表达式类型：1、ORM字段名（区分大小写）；2、ENTITY(实体)、SUB_ENTITY(子实体)、TABLE(表)；3、KEY_(Key值)
    /// 注意：完全按照实际的字段宿主去定义。
    /// </summary>
    public static class CONST_PRD_MoSchedulDetailRpt
    {
        #region 实体:单据头
        /// <summary>
        /// 实体:单据头
        /// </summary>
        public static class CONST_FBillHead
        {
            /// <summary>
            /// 动态表达式类型:ENTITY
            /// 实体:单据头
            /// 表标识1
            /// </summary>
            public const string ENTITY_FBillHead = "FBillHead";
            /// <summary>
            /// 动态表达式类型:ORM表名称
            /// 
            /// </summary>
            public const string ENTITY_ORM_K22a5673fabfa014a = "K22a5673fabfa014a";

            /// <summary>
            /// Form key of the production organization filter on the report header. ORM_PrdOrgId
            /// reads the object and ORM_PrdOrgId_Id reads its id.
            /// </summary>
            public const string KEY_FPrdOrgId = "FPrdOrgId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 生产组织
            /// </summary>
            public const string ORM_PrdOrgId = "PrdOrgId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// (PRDORGID)_(ID)
            /// </summary>
            public const string ORM_PrdOrgId_Id = "PrdOrgId_Id";
            /// <summary>
            /// Form key of the header workshop filter. It is separate from the entry's FWorkshopID
            /// column.
            /// </summary>
            public const string KEY_FHeadWorkShopID = "FHeadWorkShopID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 生产车间
            /// </summary>
            public const string ORM_HeadWorkShopID = "HeadWorkShopID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// (HEADWORKSHOPID)_(ID)
            /// </summary>
            public const string ORM_HeadWorkShopID_Id = "HeadWorkShopID_Id";
            /// <summary>
            /// Form key of the header production line filter. It is separate from the entry's
            /// FPrdLineId column.
            /// </summary>
            public const string KEY_FHeadPrdLine = "FHeadPrdLine";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 生产线
            /// </summary>
            public const string ORM_HeadPrdLine = "HeadPrdLine";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// (HEADPRDLINE)_(ID)
            /// </summary>
            public const string ORM_HeadPrdLine_Id = "HeadPrdLine_Id";
            /// <summary>
            /// Form key of the bill number filter on the header; its ORM property is ORM_BillNo.
            /// </summary>
            public const string KEY_FBillNo = "FBillNo";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 单据编码
            /// </summary>
            public const string ORM_BillNo = "BillNo";
            /// <summary>
            /// Form key of the header product filter. It is separate from the entry's
            /// FPrdMaterialId column.
            /// </summary>
            public const string KEY_FHeadMaterialId = "FHeadMaterialId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 产品
            /// </summary>
            public const string ORM_HeadMaterialId = "HeadMaterialId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// (HEADMATERIALID)_(ID)
            /// </summary>
            public const string ORM_HeadMaterialId_Id = "HeadMaterialId_Id";
            /// <summary>
            /// Form key of the latest scheduling date on the header; its ORM property is
            /// ORM_ScheduleDeadLine.
            /// </summary>
            public const string KEY_FScheduleDeadLine = "FScheduleDeadLine";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 安排最晚日期
            /// </summary>
            public const string ORM_ScheduleDeadLine = "ScheduleDeadLine";
            /// <summary>
            /// Form key of the header option that sets which value the in-stock quantity is taken
            /// from; its ORM property is ORM_InstockQtyBasisOfValue.
            /// </summary>
            public const string KEY_FInstockQtyBasisOfValue = "FInstockQtyBasisOfValue";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 入库数量取值
            /// </summary>
            public const string ORM_InstockQtyBasisOfValue = "InstockQtyBasisOfValue";
        }
        #endregion

        #region 表单控件:暂无
        /// <summary>
        /// 表单控件:暂无
        /// </summary>
        public static class CONST_FControl
        {

            /// <summary>
            /// 动态表达式类型:Key值
            /// 容器:背景图控件
            /// </summary>
            public const string KEY__Bill = "_Bill";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 容器:分割容器
            /// </summary>
            public const string KEY_FSpliteContainer = "FSpliteContainer";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 容器:标签页
            /// </summary>
            public const string KEY_FTab = "FTab";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 容器:标签页
            /// </summary>
            public const string KEY_FTab_P0 = "FTab_P0";
        }
        #endregion
        #region 实体:分录
        /// <summary>
        /// 实体:分录
        /// </summary>
        public static class CONST_FEntity
        {
            /// <summary>
            /// 动态表达式类型:ENTITY
            /// 实体:分录
            /// 实体标识
            /// </summary>
            public const string ENTITY_FEntity = "FEntity";
            /// <summary>
            /// 动态表达式类型:ORM表名称
            /// 
            /// </summary>
            public const string ENTITY_ORM_Entity = "Entity";

            /// <summary>
            /// Form key of the work center workshop on each report row. ORM_WorkshopID reads the
            /// object and ORM_WorkshopID_Id reads its id.
            /// </summary>
            public const string KEY_FWorkshopID = "FWorkshopID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 工作中心:车间
            /// </summary>
            public const string ORM_WorkshopID = "WorkshopID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// (WORKSHOPID)_(ID)
            /// </summary>
            public const string ORM_WorkshopID_Id = "WorkshopID_Id";
            /// <summary>
            /// Form key of the work center production line on each row. ORM_PrdLineId reads the
            /// object and ORM_PrdLineId_Id reads its id.
            /// </summary>
            public const string KEY_FPrdLineId = "FPrdLineId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 工作中心:生产线
            /// </summary>
            public const string ORM_PrdLineId = "PrdLineId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// (PRDLINEID)_(ID)
            /// </summary>
            public const string ORM_PrdLineId_Id = "PrdLineId_Id";
            /// <summary>
            /// Form key of the adjusted planned start time. It sits beside FPlanStartDateOld so the
            /// original and adjusted plans can both be read.
            /// </summary>
            public const string KEY_FPlanStartDateNew = "FPlanStartDateNew";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 本次调整:计划开工时间
            /// </summary>
            public const string ORM_PlanStartDateNew = "PlanStartDateNew";
            /// <summary>
            /// Form key of the adjusted planned finish time, paired with FPlanFinishDateOld.
            /// </summary>
            public const string KEY_FPlanFinishDateNew = "FPlanFinishDateNew";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 本次调整:计划完工时间
            /// </summary>
            public const string ORM_PlanFinishDateNew = "PlanFinishDateNew";
            /// <summary>
            /// Form key of the sales order number on each row; its ORM property is ORM_SaleOrderNo.
            /// </summary>
            public const string KEY_FSaleOrderNo = "FSaleOrderNo";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 销售订单:订单编号
            /// </summary>
            public const string ORM_SaleOrderNo = "SaleOrderNo";
            /// <summary>
            /// Form key of the sales order customer. ORM_CustId reads the object and ORM_CustId_Id
            /// reads its id.
            /// </summary>
            public const string KEY_FCustId = "FCustId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 销售订单:客户
            /// </summary>
            public const string ORM_CustId = "CustId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// (CUSTID)_(ID)
            /// </summary>
            public const string ORM_CustId_Id = "CustId_Id";
            /// <summary>
            /// Form key of the sales order delivery date; its ORM property is ORM_DeliveryDate.
            /// </summary>
            public const string KEY_FDeliveryDate = "FDeliveryDate";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 销售订单:交货日期
            /// </summary>
            public const string ORM_DeliveryDate = "DeliveryDate";
            /// <summary>
            /// Form key of the production order type. ORM_BillTypeId reads the object and
            /// ORM_BillTypeId_Id reads its id.
            /// </summary>
            public const string KEY_FBillTypeId = "FBillTypeId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 生产订单:订单类型
            /// </summary>
            public const string ORM_BillTypeId = "BillTypeId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// (BILLTYPEID)_(ID)
            /// </summary>
            public const string ORM_BillTypeId_Id = "BillTypeId_Id";
            /// <summary>
            /// Form key of the production order number; its ORM property is ORM_MOBillNo.
            /// </summary>
            public const string KEY_FMOBillNo = "FMOBillNo";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 生产订单:编号
            /// </summary>
            public const string ORM_MOBillNo = "MOBillNo";
            /// <summary>
            /// Form key of the production order line sequence; its ORM property is ORM_MOSeq.
            /// </summary>
            public const string KEY_FMOSeq = "FMOSeq";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 生产订单:序号
            /// </summary>
            public const string ORM_MOSeq = "MOSeq";
            /// <summary>
            /// Form key of the production order date; its ORM property is ORM_BillDate.
            /// </summary>
            public const string KEY_FBillDate = "FBillDate";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 生产订单:日期
            /// </summary>
            public const string ORM_BillDate = "BillDate";
            /// <summary>
            /// Form key of the production order status; its ORM property is ORM_Status.
            /// </summary>
            public const string KEY_FStatus = "FStatus";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 生产订单:状态
            /// </summary>
            public const string ORM_Status = "Status";
            /// <summary>
            /// Form key of the production order product. ORM_PrdMaterialId reads the object and
            /// ORM_PrdMaterialId_Id reads its id.
            /// </summary>
            public const string KEY_FPrdMaterialId = "FPrdMaterialId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 生产订单:产品
            /// </summary>
            public const string ORM_PrdMaterialId = "PrdMaterialId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// (PRDMATERIALID)_(ID)
            /// </summary>
            public const string ORM_PrdMaterialId_Id = "PrdMaterialId_Id";
            /// <summary>
            /// Form key of the product name; its ORM property is ORM_PrdMaterialName.
            /// </summary>
            public const string KEY_FPrdMaterialName = "FPrdMaterialName";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 生产订单:产品名称
            /// </summary>
            public const string ORM_PrdMaterialName = "PrdMaterialName";
            /// <summary>
            /// Form key of the specification; its ORM property is ORM_Specification.
            /// </summary>
            public const string KEY_FSpecification = "FSpecification";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 生产订单:规格型号
            /// </summary>
            public const string ORM_Specification = "Specification";
            /// <summary>
            /// Form key of the production unit. Quantities without the Base prefix on this entity
            /// are measured in this unit.
            /// </summary>
            public const string KEY_FPrdUnitID = "FPrdUnitID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 生产订单:生产单位
            /// </summary>
            public const string ORM_PrdUnitID = "PrdUnitID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// (UNIT)_(ID)
            /// </summary>
            public const string ORM_PrdUnitID_Id = "PrdUnitID_Id";
            /// <summary>
            /// Form key of the product base unit. Base-prefixed quantities on this entity are
            /// measured in this unit.
            /// </summary>
            public const string KEY_FPrdBaseUnitID = "FPrdBaseUnitID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 生产订单:产品基本单位
            /// </summary>
            public const string ORM_PrdBaseUnitID = "PrdBaseUnitID";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// (UNIT)_(ID)
            /// </summary>
            public const string ORM_PrdBaseUnitID_Id = "PrdBaseUnitID_Id";
            /// <summary>
            /// Form key of the daily output in the base unit, the counterpart of FDailyOutQty.
            /// </summary>
            public const string KEY_FBaseDailyOutQty = "FBaseDailyOutQty";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 基本日产量
            /// </summary>
            public const string ORM_BaseDailyOutQty = "BaseDailyOutQty";
            /// <summary>
            /// Form key of the daily output in the production unit; its ORM property is
            /// ORM_DailyOutQty.
            /// </summary>
            public const string KEY_FDailyOutQty = "FDailyOutQty";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 日产量
            /// </summary>
            public const string ORM_DailyOutQty = "DailyOutQty";
            /// <summary>
            /// Form key of the production quantity in the production unit; its ORM property is
            /// ORM_PrdQty.
            /// </summary>
            public const string KEY_FPrdQty = "FPrdQty";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 生产数量
            /// </summary>
            public const string ORM_PrdQty = "PrdQty";
            /// <summary>
            /// Form key of the production quantity in the base unit; its ORM property is
            /// ORM_BasePrdQty.
            /// </summary>
            public const string KEY_FBasePrdQty = "FBasePrdQty";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 基本生产数量
            /// </summary>
            public const string ORM_BasePrdQty = "BasePrdQty";
            /// <summary>
            /// Form key of the original planned start time, paired with FPlanStartDateNew.
            /// </summary>
            public const string KEY_FPlanStartDateOld = "FPlanStartDateOld";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 原计划:计划开工时间
            /// </summary>
            public const string ORM_PlanStartDateOld = "PlanStartDateOld";
            /// <summary>
            /// Form key of the original planned finish time, paired with FPlanFinishDateNew.
            /// </summary>
            public const string KEY_FPlanFinishDateOld = "FPlanFinishDateOld";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 原计划:计划完工时间
            /// </summary>
            public const string ORM_PlanFinishDateOld = "PlanFinishDateOld";
            /// <summary>
            /// Form key of the quantity still to be scheduled, in the base unit. FNoScheduleQty
            /// holds the same measure in the production unit.
            /// </summary>
            public const string KEY_FBaseNoScheduleQty = "FBaseNoScheduleQty";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 待排作业--基本数量
            /// </summary>
            public const string ORM_BaseNoScheduleQty = "BaseNoScheduleQty";
            /// <summary>
            /// Form key of the quantity still to be scheduled, in the production unit; its ORM
            /// property is ORM_NoScheduleQty.
            /// </summary>
            public const string KEY_FNoScheduleQty = "FNoScheduleQty";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 待排作业--数量
            /// </summary>
            public const string ORM_NoScheduleQty = "NoScheduleQty";
            /// <summary>
            /// Form key of the scheduled quantity in the base unit. FScheduledQty holds the
            /// production-unit counterpart.
            /// </summary>
            public const string KEY_FBaseScheduledQty = "FBaseScheduledQty";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 已排作业--基本数量
            /// </summary>
            public const string ORM_BaseScheduledQty = "BaseScheduledQty";
            /// <summary>
            /// Form key of the scheduled quantity in the production unit; its ORM property is
            /// ORM_ScheduledQty.
            /// </summary>
            public const string KEY_FScheduledQty = "FScheduledQty";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 已排作业--数量
            /// </summary>
            public const string ORM_ScheduledQty = "ScheduledQty";
            /// <summary>
            /// Form key of the in-stock quantity in the base unit. FInstockQty holds the
            /// production-unit counterpart.
            /// </summary>
            public const string KEY_FBaseInstockQty = "FBaseInstockQty";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 已入数量--基本数量
            /// </summary>
            public const string ORM_BaseInstockQty = "BaseInstockQty";
            /// <summary>
            /// Form key of the in-stock quantity in the production unit; its ORM property is
            /// ORM_InstockQty.
            /// </summary>
            public const string KEY_FInstockQty = "FInstockQty";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 已入数量--数量
            /// </summary>
            public const string ORM_InstockQty = "InstockQty";
            /// <summary>
            /// Form key of the production order internal id; its ORM property is ORM_MoId.
            /// </summary>
            public const string KEY_FMoId = "FMoId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 生产订单内码
            /// </summary>
            public const string ORM_MoId = "MoId";
            /// <summary>
            /// Form key of the production order entry internal id. With FMoId, it identifies the
            /// order line behind each row.
            /// </summary>
            public const string KEY_FMoEntryId = "FMoEntryId";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 生产订单分录内码
            /// </summary>
            public const string ORM_MoEntryId = "MoEntryId";
            /// <summary>
            /// Form key of the row identifier on the report entry. Its ORM property is RowId1, with
            /// a trailing digit.
            /// </summary>
            public const string KEY_FRowId1 = "FRowId1";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 行标识
            /// </summary>
            public const string ORM_RowId1 = "RowId1";
            /// <summary>
            /// Form key of the selection flag for the current adjustment; its ORM property is
            /// ORM_IsSelect.
            /// </summary>
            public const string KEY_FIsSelect = "FIsSelect";
            /// <summary>
            /// 动态表达式类型:ORM字段名（区分大小写）
            /// 本次调整:是否选择
            /// </summary>
            public const string ORM_IsSelect = "IsSelect";
        }
        #endregion

        #region 单据工具栏 (FMenuBill)
        /// <summary>
        /// 动态表达式类型:Key值
        /// 单据工具栏 (FMenuBill)
        /// </summary>
        public static class CONST_FMenuBill
        {

            /// <summary>
            /// 动态表达式类型:Key值
            /// 界面公共工具栏
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 刷新
            /// </summary>
            public const string KEY_tbRefresh = "tbRefresh";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分组按钮-导出
            /// </summary>
            public const string KEY_tbSplitButton = "tbSplitButton";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 退出
            /// </summary>
            public const string KEY_tbExit = "tbExit";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 打印
            /// </summary>
            public const string KEY_tbPrint = "tbPrint";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 打印预览
            /// </summary>
            public const string KEY_tbPreView = "tbPreView";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 模版设置
            /// </summary>
            public const string KEY_tbTempletSet = "tbTempletSet";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 导出
            /// </summary>
            public const string KEY_tbExport = "tbExport";
        }
        #endregion

        #region 子实体菜单 (FMenu_FEntity)
        /// <summary>
        /// 动态表达式类型:Key值
        /// 子实体菜单 (FMenu_FEntity)
        /// </summary>
        public static class CONST_FMenu_FEntity
        {

            /// <summary>
            /// 动态表达式类型:Key值
            /// 分录工具条
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";

            /// <summary>
            /// 动态表达式类型:Key值
            /// 取消安排
            /// </summary>
            public const string KEY_tbCancleSchedule = "tbCancleSchedule";
        }
        #endregion
    }
}
