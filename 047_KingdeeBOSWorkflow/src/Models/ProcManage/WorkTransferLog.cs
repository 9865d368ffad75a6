/*
 * Wraps a DynamicObject of a runtime-built entity type so log rows can be read and written through
 * typed properties. A static constructor builds that type once and registers sixteen simple
 * properties, each with a column alias and a default value. The static descriptor fields keep
 * those registrations, and every property getter and setter goes through them against DataEntity.
 * The two implicit conversions let code pass a log wherever a DynamicObject is taken, and turn a
 * loaded DynamicObject back into a log.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Workflow.Models
{
    /// <summary>
    /// A log row of a workflow work transfer (participants of a process definition handed from one
    /// user to another): what was changed, by whom, and whether it succeeded (Status "0" ok, "1"
    /// failed, with FailureMessage). Typed view over a DynamicObject of the log table. The table and
    /// column names are chosen here after the log's list form WF_WorkTransferLog (no file names them).
    /// </summary>
    [Serializable]
    public class WorkTransferLog : DynamicObjectView
    {
        /// <summary>
        /// Runtime entity type shared by every log; the parameterless constructor creates its data
        /// objects from it.
        /// </summary>
        public static readonly DynamicObjectType WorkTransferLogType;

        /// <summary>
        /// Descriptors registered on WorkTransferLogType in the static constructor; each typed
        /// property below reads and writes its column through one of them.
        /// </summary>
        public static readonly DynamicProperty IdProperty;
        public static readonly DynamicProperty ObjectTypeIdProperty;
        public static readonly DynamicProperty ProcDefIdProperty;
        public static readonly DynamicProperty ProcInstIdProperty;
        public static readonly DynamicProperty VersionIdProperty;
        public static readonly DynamicProperty OldUserIdProperty;
        public static readonly DynamicProperty NewUserIdProperty;
        public static readonly DynamicProperty ActivityNameProperty;
        public static readonly DynamicProperty ActionEventNameProperty;
        public static readonly DynamicProperty SchemeNameProperty;
        public static readonly DynamicProperty OldXmlProperty;
        public static readonly DynamicProperty NewXmlProperty;
        public static readonly DynamicProperty StatusProperty;
        public static readonly DynamicProperty FailureMessageProperty;
        public static readonly DynamicProperty CreatorIdProperty;
        public static readonly DynamicProperty CreateDateProperty;

        /// <summary>
        /// Creates a new data object of WorkTransferLogType, so each property starts at the default
        /// registered in the static constructor: 0 for ids, an empty string for text and
        /// DateTime.MinValue for CreateDate.
        /// </summary>
        public WorkTransferLog()
            : this(new DynamicObject(WorkTransferLog.WorkTransferLogType))
        {
        }

        public WorkTransferLog(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// Wraps an existing data object, such as a loaded row, so it can be used through the typed
        /// properties.
        /// </summary>
        public static implicit operator WorkTransferLog(DynamicObject obj)
        {
            return new WorkTransferLog(obj);
        }

        /// <summary>
        /// The log's data object, so a log can be saved where a DynamicObject is taken.
        /// </summary>
        public static implicit operator DynamicObject(WorkTransferLog log)
        {
            // A null log converts to null instead of throwing.
            return log == null ? null : log.DataEntity;
        }

        /// <summary>
        /// Getters unbox the stored value with a direct cast, so the data object must hold a value
        /// of the registered type; the registered defaults cover fields that were never set.
        /// </summary>
        public long Id
        {
            get { return (long)WorkTransferLog.IdProperty.GetValue(this.DataEntity); }
            set { WorkTransferLog.IdProperty.SetValue(this.DataEntity, value); }
        }

        public string ObjectTypeId
        {
            get { return (string)WorkTransferLog.ObjectTypeIdProperty.GetValue(this.DataEntity); }
            set { WorkTransferLog.ObjectTypeIdProperty.SetValue(this.DataEntity, value); }
        }

        public string ProcDefId
        {
            get { return (string)WorkTransferLog.ProcDefIdProperty.GetValue(this.DataEntity); }
            set { WorkTransferLog.ProcDefIdProperty.SetValue(this.DataEntity, value); }
        }

        public string ProcInstId
        {
            get { return (string)WorkTransferLog.ProcInstIdProperty.GetValue(this.DataEntity); }
            set { WorkTransferLog.ProcInstIdProperty.SetValue(this.DataEntity, value); }
        }

        public string VersionId
        {
            get { return (string)WorkTransferLog.VersionIdProperty.GetValue(this.DataEntity); }
            set { WorkTransferLog.VersionIdProperty.SetValue(this.DataEntity, value); }
        }

        public long OldUserId
        {
            get { return (long)WorkTransferLog.OldUserIdProperty.GetValue(this.DataEntity); }
            set { WorkTransferLog.OldUserIdProperty.SetValue(this.DataEntity, value); }
        }

        public long NewUserId
        {
            get { return (long)WorkTransferLog.NewUserIdProperty.GetValue(this.DataEntity); }
            set { WorkTransferLog.NewUserIdProperty.SetValue(this.DataEntity, value); }
        }

        public string ActivityName
        {
            get { return (string)WorkTransferLog.ActivityNameProperty.GetValue(this.DataEntity); }
            set { WorkTransferLog.ActivityNameProperty.SetValue(this.DataEntity, value); }
        }

        public string ActionEventName
        {
            get { return (string)WorkTransferLog.ActionEventNameProperty.GetValue(this.DataEntity); }
            set { WorkTransferLog.ActionEventNameProperty.SetValue(this.DataEntity, value); }
        }

        public string SchemeName
        {
            get { return (string)WorkTransferLog.SchemeNameProperty.GetValue(this.DataEntity); }
            set { WorkTransferLog.SchemeNameProperty.SetValue(this.DataEntity, value); }
        }

        public string OldXml
        {
            get { return (string)WorkTransferLog.OldXmlProperty.GetValue(this.DataEntity); }
            set { WorkTransferLog.OldXmlProperty.SetValue(this.DataEntity, value); }
        }

        public string NewXml
        {
            get { return (string)WorkTransferLog.NewXmlProperty.GetValue(this.DataEntity); }
            set { WorkTransferLog.NewXmlProperty.SetValue(this.DataEntity, value); }
        }

        public string Status
        {
            get { return (string)WorkTransferLog.StatusProperty.GetValue(this.DataEntity); }
            set { WorkTransferLog.StatusProperty.SetValue(this.DataEntity, value); }
        }

        public string FailureMessage
        {
            get { return (string)WorkTransferLog.FailureMessageProperty.GetValue(this.DataEntity); }
            set { WorkTransferLog.FailureMessageProperty.SetValue(this.DataEntity, value); }
        }

        public long CreatorId
        {
            get { return (long)WorkTransferLog.CreatorIdProperty.GetValue(this.DataEntity); }
            set { WorkTransferLog.CreatorIdProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// An unset creation date reads as DateTime.MinValue, its registered default.
        /// </summary>
        public DateTime CreateDate
        {
            get { return (DateTime)WorkTransferLog.CreateDateProperty.GetValue(this.DataEntity); }
            set { WorkTransferLog.CreateDateProperty.SetValue(this.DataEntity, value); }
        }

        /// <summary>
        /// Runs once, before the type is first used, so every descriptor is assigned before any
        /// constructor or property reads it.
        /// </summary>
        static WorkTransferLog()
        {
            // The entity type is named WorkTransferLog and is mapped through the attribute's Alias
            // to table T_WF_WORKTRANSFERLOG.
            WorkTransferLog.WorkTransferLogType = new DynamicObjectType("WorkTransferLog", null, null, default(DataEntityTypeFlag),
                new DataEntityTypeAttribute { Alias = "T_WF_WORKTRANSFERLOG" });
            // Id is registered as the primary key on column FID. Each other property maps to the
            // column of its own name in upper case with an F prefix, e.g. ProcDefId to FPROCDEFID.
            WorkTransferLog.IdProperty = WorkTransferLog.WorkTransferLogType.RegisterSimpleProperty("Id", typeof(long), 0L, false, new SimplePropertyAttribute(true) { PrimaryKey = true, Alias = "FID" });
            WorkTransferLog.ObjectTypeIdProperty = WorkTransferLog.WorkTransferLogType.RegisterSimpleProperty("ObjectTypeId", typeof(string), "", false, new SimplePropertyAttribute { Alias = "FOBJECTTYPEID" });
            WorkTransferLog.ProcDefIdProperty = WorkTransferLog.WorkTransferLogType.RegisterSimpleProperty("ProcDefId", typeof(string), "", false, new SimplePropertyAttribute { Alias = "FPROCDEFID" });
            WorkTransferLog.ProcInstIdProperty = WorkTransferLog.WorkTransferLogType.RegisterSimpleProperty("ProcInstId", typeof(string), "", false, new SimplePropertyAttribute { Alias = "FPROCINSTID" });
            WorkTransferLog.VersionIdProperty = WorkTransferLog.WorkTransferLogType.RegisterSimpleProperty("VersionId", typeof(string), "", false, new SimplePropertyAttribute { Alias = "FVERSIONID" });
            WorkTransferLog.OldUserIdProperty = WorkTransferLog.WorkTransferLogType.RegisterSimpleProperty("OldUserId", typeof(long), 0L, false, new SimplePropertyAttribute { Alias = "FOLDUSERID" });
            WorkTransferLog.NewUserIdProperty = WorkTransferLog.WorkTransferLogType.RegisterSimpleProperty("NewUserId", typeof(long), 0L, false, new SimplePropertyAttribute { Alias = "FNEWUSERID" });
            WorkTransferLog.ActivityNameProperty = WorkTransferLog.WorkTransferLogType.RegisterSimpleProperty("ActivityName", typeof(string), "", false, new SimplePropertyAttribute { Alias = "FACTIVITYNAME" });
            WorkTransferLog.ActionEventNameProperty = WorkTransferLog.WorkTransferLogType.RegisterSimpleProperty("ActionEventName", typeof(string), "", false, new SimplePropertyAttribute { Alias = "FACTIONEVENTNAME" });
            WorkTransferLog.SchemeNameProperty = WorkTransferLog.WorkTransferLogType.RegisterSimpleProperty("SchemeName", typeof(string), "", false, new SimplePropertyAttribute { Alias = "FSCHEMENAME" });
            WorkTransferLog.OldXmlProperty = WorkTransferLog.WorkTransferLogType.RegisterSimpleProperty("OldXml", typeof(string), "", false, new SimplePropertyAttribute { Alias = "FOLDXML" });
            WorkTransferLog.NewXmlProperty = WorkTransferLog.WorkTransferLogType.RegisterSimpleProperty("NewXml", typeof(string), "", false, new SimplePropertyAttribute { Alias = "FNEWXML" });
            WorkTransferLog.StatusProperty = WorkTransferLog.WorkTransferLogType.RegisterSimpleProperty("Status", typeof(string), "", false, new SimplePropertyAttribute { Alias = "FSTATUS" });
            WorkTransferLog.FailureMessageProperty = WorkTransferLog.WorkTransferLogType.RegisterSimpleProperty("FailureMessage", typeof(string), "", false, new SimplePropertyAttribute { Alias = "FFAILUREMESSAGE" });
            WorkTransferLog.CreatorIdProperty = WorkTransferLog.WorkTransferLogType.RegisterSimpleProperty("CreatorId", typeof(long), 0L, false, new SimplePropertyAttribute { Alias = "FCREATORID" });
            WorkTransferLog.CreateDateProperty = WorkTransferLog.WorkTransferLogType.RegisterSimpleProperty("CreateDate", typeof(DateTime), DateTime.MinValue, false, new SimplePropertyAttribute { Alias = "FCREATEDATE" });
        }
    }
}
