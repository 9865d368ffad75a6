using Kingdee.BOS;

namespace IxbeNo.Core.MFG.PRD.SrcOrderSchedule
{
    /// <summary>
    /// Holds the key strings for a hidden daily production-schedule detail form, grouped by header
    /// entity, custom controls and detail entity. Each value must match the key configured on the
    /// form, so renaming a value here without changing the form breaks every lookup that uses the
    /// constant.
    /// </summary>
    public static class CONST_PRD_DailyScheduleDetail
    {
        /// <summary>
        /// Keys for the header entity. ENTITY_FBillHead is the form key, while the ORM value is the
        /// separate name used in the data model, so the two are not interchangeable.
        /// </summary>
        public static class CONST_FBillHead
        {
            #region 实体Key
            /// <summary>
            /// Form-level key of the header. Code that reads header values through the form model
            /// uses this key rather than the ORM entity name below.
            /// </summary>
            public const string ENTITY_FBillHead = "FBillHead";

            /// <summary>
            /// 隐藏日排产明细单据头（自由获取排产明细）实体
            /// </summary>
            public const string ENTITY_ORM_Ka6659ec9f28647cc = "Ka6659ec9f28647cc";      

            #endregion
        }

        /// <summary>
        /// Keys of the custom controls on the form. They are compared against the control key
        /// raised by a click, so each value must match the designed control's key exactly,
        /// including case.
        /// </summary>
        public static class CONST_FControl
        {         
            #region 自定义控件Key
            /// <summary>
            /// _Bill
            /// </summary>
            public const string KEY__Bill = "_Bill";
            /// <summary>
            /// 确认
            /// </summary>
            public const string KEY_FbtnOk = "FbtnOk";
            /// <summary>
            /// 取消
            /// </summary>
            public const string KEY_FbtnCancel = "FbtnCancel";
            #endregion
        }

        /// <summary>
        /// 常数
        /// </summary>
        public static class CONST_FEntity
        {
            #region 实体Key
            /// <summary>
            /// Form key of the detail entity. The ORM_Entity value below names the same rows in the
            /// data model, so which of the two to use depends on whether access goes through the
            /// form or through the data object.
            /// </summary>
            public const string ENTITY_FEntity = "FEntity";

            /// <summary>
            /// 隐藏日排产明细单据体（排产明细）（自由获取排产明细）实体
            /// </summary>
            public const string ENTITY_ORM_Entity = "Entity";
            #endregion
            #region 隐藏日排产明细单据体（排产明细）（自由获取排产明细）相关字段Key
            #region 用于界面参数化取值显示字段Key
            /// <summary>
            /// 生产组织
            /// </summary>
            public const string KEY_FPrdOrgId = "FPrdOrgId";


            /// <summary>
            /// 生产组织
            /// </summary>
            public const string ORM_PrdOrgId = "PrdOrgId";
            /// <summary>
            /// 生产组织
            /// </summary>
            public const string ORM_PrdOrgId_Id = "PrdOrgId_Id";

            /// <summary>
            /// 生产任务单
            /// </summary>
            public const string KEY_FMoBillNo = "FMoBillNo";


            /// <summary>
            /// 生产任务单
            /// </summary>
            public const string ORM_MoBillNo = "MoBillNo";

            /// <summary>
            /// 产品分录行号
            /// </summary>
            public const string KEY_FMoSeq = "FMoSeq";


            /// <summary>
            /// 产品分录行号
            /// </summary>
            public const string ORM_MoSeq = "MoSeq";

            /// <summary>
            /// 车间
            /// </summary>
            public const string KEY_FWorkshopID = "FWorkshopID";


            /// <summary>
            /// 车间
            /// </summary>
            public const string ORM_WorkshopID = "WorkshopID";
            /// <summary>
            /// 车间
            /// </summary>
            public const string ORM_WorkshopID_Id = "WorkshopID_Id";

            /// <summary>
            /// 产线
            /// </summary>
            public const string KEY_FLineId = "FLineId";


            /// <summary>
            /// 产线
            /// </summary>
            public const string ORM_LineId = "LineId";
            /// <summary>
            /// 产线
            /// </summary>
            public const string ORM_LineId_Id = "LineId_Id";

            /// <summary>
            /// 物料
            /// </summary>
            public const string KEY_FMaterialId = "FMaterialId";


            /// <summary>
            /// 物料
            /// </summary>
            public const string ORM_MaterialId = "MaterialId";
            /// <summary>
            /// 物料
            /// </summary>
            public const string ORM_MaterialId_Id = "MaterialId_Id";

            /// <summary>
            /// 物料名称
            /// </summary>
            public const string KEY_FMaterialName = "FMaterialName";


            /// <summary>
            /// 物料名称
            /// </summary>
            public const string ORM_MaterialName = "MaterialName";

            /// <summary>
            /// 基本计量单位
            /// </summary>
            public const string KEY_FBaseUnitID = "FBaseUnitID";


            /// <summary>
            /// 基本计量单位
            /// </summary>
            public const string ORM_BaseUnitID = "BaseUnitID";
            /// <summary>
            /// 基本计量单位
            /// </summary>
            public const string ORM_BaseUnitID_Id = "BaseUnitID_Id";

            /// <summary>
            /// 计量单位
            /// </summary>
            public const string KEY_FPrdunitId = "FPrdunitId";


            /// <summary>
            /// 计量单位
            /// </summary>
            public const string ORM_PrdunitId = "PrdunitId";
            /// <summary>
            /// 计量单位
            /// </summary>
            public const string ORM_PrdunitId_Id = "PrdunitId_Id";

            /// <summary>
            /// 基本日产量
            /// </summary>
            public const string KEY_FBaseDailyOutQty = "FBaseDailyOutQty";


            /// <summary>
            /// 基本日产量
            /// </summary>
            public const string ORM_BaseDailyOutQty = "BaseDailyOutQty";

            /// <summary>
            /// 日产量
            /// </summary>
            public const string KEY_FDailyOutQty = "FDailyOutQty";


            /// <summary>
            /// 日产量
            /// </summary>
            public const string ORM_DailyOutQty = "DailyOutQty";

            /// <summary>
            /// 计划开工时间
            /// </summary>
            public const string KEY_FScheduleStartDate = "FScheduleStartDate";


            /// <summary>
            /// 计划开工时间
            /// </summary>
            public const string ORM_ScheduleStartDate = "ScheduleStartDate";

            /// <summary>
            /// 计划完工时间
            /// </summary>
            public const string KEY_FScheduleEndDate = "FScheduleEndDate";


            /// <summary>
            /// 计划完工时间
            /// </summary>
            public const string ORM_ScheduleEndDate = "ScheduleEndDate";

            /// <summary>
            /// 基本计划数量
            /// </summary>
            public const string KEY_FBaseScheduleQty = "FBaseScheduleQty";


            /// <summary>
            /// 基本计划数量
            /// </summary>
            public const string ORM_BaseScheduleQty = "BaseScheduleQty";

            /// <summary>
            /// 计划数量
            /// </summary>
            public const string KEY_FScheduleQty = "FScheduleQty";


            /// <summary>
            /// 计划数量
            /// </summary>
            public const string ORM_ScheduleQty = "ScheduleQty";

            /// <summary>
            /// 生产任务单内码
            /// </summary>
            public const string KEY_FMoId = "FMoId";


            /// <summary>
            /// 生产任务单内码
            /// </summary>
            public const string ORM_MoId = "MoId";

            /// <summary>
            /// 产品分录内码
            /// </summary>
            public const string KEY_FMOEntryId = "FMOEntryId";


            /// <summary>
            /// 产品分录内码
            /// </summary>
            public const string ORM_MOEntryId = "MOEntryId";

            /// <summary>
            /// 来源ID
            /// </summary>
            public const string KEY_FRowId1 = "FRowId1";


            /// <summary>
            /// 来源ID
            /// </summary>
            public const string ORM_RowId1 = "RowId1";

            /// <summary>
            /// 是否锁定
            /// </summary>
            public const string KEY_FIsLock = "FIsLock";


            /// <summary>
            /// 是否锁定
            /// </summary>
            public const string ORM_IsLock = "IsLock";

            /// <summary>
            /// 任务单日产量
            /// </summary>
            public const string KEY_FMoDailyOutQty = "FMoDailyOutQty";


            /// <summary>
            /// 任务单日产量
            /// </summary>
            public const string ORM_MoDailyOutQty = "MoDailyOutQty";

            /// <summary>
            /// 任务单单位
            /// </summary>
            public const string KEY_FMoUnitId = "FMoUnitId";


            /// <summary>
            /// 任务单单位
            /// </summary>
            public const string ORM_MoUnitId = "MoUnitId";
            /// <summary>
            /// 任务单单位
            /// </summary>
            public const string ORM_MoUnitId_Id = "MoUnitId_Id";

            /// <summary>
            /// 计划数量（任务单单位）
            /// </summary>
            public const string KEY_FScheduleMoUnitQty = "FScheduleMoUnitQty";


            /// <summary>
            /// 计划数量（任务单单位）
            /// </summary>
            public const string ORM_ScheduleMoUnitQty = "ScheduleMoUnitQty";

            /// <summary>
            /// 任务单数量
            /// </summary>
            public const string KEY_FMoPlanQty = "FMoPlanQty";


            /// <summary>
            /// 任务单数量
            /// </summary>
            public const string ORM_MoPlanQty = "MoPlanQty";

            /// <summary>
            /// 任务单基本数量
            /// </summary>
            public const string KEY_FMoBasePlanQty = "FMoBasePlanQty";


            /// <summary>
            /// 任务单基本数量
            /// </summary>
            public const string ORM_MoBasePlanQty = "MoBasePlanQty";

            /// <summary>
            /// 新公式计算引用来源ID
            /// </summary>
            public const string KEY_FNewScheduleRowId = "FNewScheduleRowId";


            /// <summary>
            /// 新公式计算引用来源ID
            /// </summary>
            public const string ORM_NewScheduleRowId = "NewScheduleRowId";

            #endregion

            #endregion 
        }
    }
}
