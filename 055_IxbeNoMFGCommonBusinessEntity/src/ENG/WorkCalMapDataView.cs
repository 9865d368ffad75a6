/*
 * Gives typed access to manufacturing calendar data held in DynamicObject instances: a calendar
 * mapping keyed by organization, department, work centre, resource and device, a work-hour rule
 * header, and its priority rule rows. Only WorkCalMapDataView builds its own DynamicObjectType,
 * binding table T_ENG_WorkCalMap and each property to a column alias such as FORGID. The other two
 * views read whatever keys the wrapped object already carries. Every accessor reads and writes
 * DataEntity by string key, and the numeric getters turn a null value into 0.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using Kingdee.BOS.Resource;
using System.Data;
using Kingdee.BOS.Orm;

namespace IxbeNo.MFG.Common.BusinessEntity.ENG
{
    #region 特性日历配置数据
    public class WorkCalMapDataView : DynamicObjectView
    {
        #region 绑定动态对象类型

        /// <summary>
        /// DynamicObject类型信息
        /// </summary>
        public static readonly DynamicObjectType DynamicObjectType = new DynamicObjectType("WorkCalMap", null, null, default(DataEntityTypeFlag),
            new DataEntityTypeAttribute
            {
                Alias = "T_ENG_WorkCalMap",
                Description = ResManager.LoadKDString("特性日历配置数据的实体类型", "015066000001384", SubSystemType.MFG, new object[0]),
                DisplayName = ResManager.LoadKDString("日历配置映射实体类型", "015066000001387", SubSystemType.MFG, new object[0])
            });

        #endregion 绑定动态对象类型

        #region 单据体属性

        /// <summary>
        /// Id
        /// </summary>
        public static DynamicProperty PrimaryKey = DynamicObjectType.RegisterSimpleProperty("Id", typeof(int), null, false,
            new SimplePropertyAttribute(true) { Alias = "FID", DbType = DbType.Int32 });

        
        #endregion

        public WorkCalMapDataView(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// Each conversion builds a new wrapper, so two views converted from the same DynamicObject
        /// are different instances and reference comparison between them says nothing.
        /// </summary>
        public static implicit operator WorkCalMapDataView(DynamicObject obj)
        {
            return new WorkCalMapDataView(obj);
        }

        // 唯一标识
        public long Id
        {
            // A null Id reads as 0, so callers cannot tell an unset Id from a stored 0; the int
            // registered above is widened by Convert.ToInt64, so a stored 42 reads as 42L.
            get { return Convert.ToInt64(DataEntity["Id"] == null ? 0 : DataEntity["Id"]); }
            set { DataEntity["Id"] = value; }
        }

        // 组织ID
        public static DynamicProperty OrgIdProperty = DynamicObjectType.RegisterSimpleProperty("OrgId", typeof(int), null, false,
            new SimplePropertyAttribute(false) { Alias = "FORGID" });
        public long OrgId
        {
            get { return Convert.ToInt64(DataEntity["OrgId"] == null ? 0 : DataEntity["OrgId"]); }
            set { DataEntity["OrgId"] = value; }
        }

        // 部门ID
        public static DynamicProperty DeptProperty = DynamicObjectType.RegisterSimpleProperty("DeptId", typeof(int), null, false,
           new SimplePropertyAttribute(false) { Alias = "FDEPTID" });
        public long DeptId
        {
            get { return Convert.ToInt64(DataEntity["DeptId"] == null ? 0 : DataEntity["DeptId"]); }
            set { DataEntity["DeptId"] = value; }
        }

        // 工作中心ID
        public static DynamicProperty WorkCenterProperty = DynamicObjectType.RegisterSimpleProperty("WorkCenterId", typeof(int), null, false,
            new SimplePropertyAttribute(false) { Alias = "FWORKCENTERID" });
        public long WorkCenterId
        {
            get { return Convert.ToInt64(DataEntity["WorkCenterId"] == null ? 0 : DataEntity["WorkCenterId"]); }
            set { DataEntity["WorkCenterId"] = value; }
        }

        //  资源ID
        public static DynamicProperty ResProperty = DynamicObjectType.RegisterSimpleProperty("ResId", typeof(int), null, false,
           new SimplePropertyAttribute(false) { Alias = "FRESID" });
        public long ResId
        {
            get { return Convert.ToInt64(DataEntity["ResId"] == null ? 0 : DataEntity["ResId"]); }
            set { DataEntity["ResId"] = value; }
        }

        // 设备ID
        public static DynamicProperty DeviceProperty = DynamicObjectType.RegisterSimpleProperty("DeviceId", typeof(int), null, false,
           new SimplePropertyAttribute(false) { Alias = "FDEVICEID" });
        public long DeviceId
        {
            get { return Convert.ToInt64(DataEntity["DeviceId"] == null ? 0 : DataEntity["DeviceId"]); }
            set { DataEntity["DeviceId"] = value; }
        }

        // 日历ID
        public static DynamicProperty CalProperty = DynamicObjectType.RegisterSimpleProperty("CalId", typeof(int), null, false,
           new SimplePropertyAttribute(false) { Alias = "FCALID" });
        public long CalId
        {
            get { return Convert.ToInt64(DataEntity["CalId"] == null ? 0 : DataEntity["CalId"]); }
            set { DataEntity["CalId"] = value; }
        }
    }
    #endregion

    #region 工作中心工时计算规则
    /// <summary>
    /// Registers no type or properties of its own, so the wrapped object's type must already carry
    /// the Id, Number and Name keys.
    /// </summary>
    public class WorkCalRuleDataView : DynamicObjectView
    {
        public WorkCalRuleDataView(DynamicObject obj) : base(obj) { }

        public static implicit operator WorkCalRuleDataView(DynamicObject obj)
        {
            return new WorkCalRuleDataView(obj);
        }

        // 唯一标识
        public long Id
        {
            get { return Convert.ToInt64(DataEntity["Id"] == null ? 0 : DataEntity["Id"]); }
            set { DataEntity["Id"] = value; }
        }
        // 编码
        public string Number
        {
            // Convert.ToString turns a null object into String.Empty, so an unset Number reads as
            // an empty string, not null.
            get { return Convert.ToString(DataEntity["Number"]); }
            set { DataEntity["Number"] = value; }
        }
        // 名称
        public string Name
        {
            get { return Convert.ToString(DataEntity["Name"]); }
            set { DataEntity["Name"] = value; }
        }

    }
    #endregion

    #region 优先级规则
    /// <summary>
    /// Like the rule header view, registers nothing, so PriorityId, RuleType, TeamTimeID,
    /// TeamTimeID_Id and DateStyle must exist on the wrapped row's type.
    /// </summary>
    public class WorkCalRuleDataRowView : DynamicObjectView
    {
        public WorkCalRuleDataRowView(DynamicObject obj) : base(obj) { }

        public static implicit operator WorkCalRuleDataRowView(DynamicObject obj)
        {
            return new WorkCalRuleDataRowView(obj);
        }
        // 优先级
        public int PriorityId
        {
            get { return Convert.ToInt32(DataEntity["PriorityId"] == null ? 0 : DataEntity["PriorityId"]); }
            set { DataEntity["PriorityId"] = value; }
        }
        // 规则类型
        public int RuleType
        {
            get { return Convert.ToInt32(DataEntity["RuleType"] == null ? 0 : DataEntity["RuleType"]); }
            set { DataEntity["RuleType"] = value; }
        }
        // 班制
        public DynamicObject TeamTimeID
        {
            // Returns null when unset; a stored value that is not a DynamicObject makes the cast
            // throw InvalidCastException.
            get { return (DynamicObject)(DataEntity["TeamTimeID"] == null ? null : DataEntity["TeamTimeID"]); }
            set
            {
                // Keeps the reference and its TeamTimeID_Id key in step: assigning an object whose
                // Id is 7 stores 7 there, and assigning null resets it to 0, so code reading only
                // the id key sees the same choice.
                DataEntity["TeamTimeID"] = value;
                if (value != null)
                    DataEntity["TeamTimeID_Id"] = value["Id"];
                else
                    DataEntity["TeamTimeID_Id"] = 0;
            }
        }
        // 日期类型
        public int DateStyle
        {
            // The value passes through Convert.ToInt16 before widening to int, so a stored 40000
            // throws OverflowException; stored values must fit between -32768 and 32767.
            get { return Convert.ToInt16(DataEntity["DateStyle"] == null ? 0 : DataEntity["DateStyle"]); }
            set { DataEntity["DateStyle"] = value; }
        }
    }
    #endregion
}
