/*
 * Supplies preset header values for a base data record and writes them into a DynamicObject. The
 * constructor sets the same defaults that the DefaultValue attributes declare. CreateDate holds
 * the construction time as text in the current culture's format, and BuildDynamicObject parses it
 * back with Convert.ToDateTime. BaseDataType_L adds nothing to its base.
 */
using System;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.PreInsertData.DataType
{
    [Serializable]
    public class BaseDataType: AbstractPreInsertData
    {
        [SimpleProperty]
        public string Number { get; set; }

        [SimpleProperty]
        [DefaultValue(1)]
        public int StrategyType { get; set; }

        [SimpleProperty,DefaultValue(2)]
        public int DataType { get; set; }

        [SimpleProperty,DefaultValue("C")]
        public string DocumentStatus { get; set; }

        [SimpleProperty,DefaultValue("A")]
        public string ForbidStatus { get; set; }

        [SimpleProperty,DefaultValue(0)]
        public int Locked { get; set; }

        [SimpleProperty,DefaultValue(16394)]
        public long CreatorId { get; set; }

        [SimpleProperty]
        public string CreateDate { get; set; }

        [SimpleProperty,DefaultValue(" ")]
        public string SubSystemId { get; set; }

        /// <summary>
        /// Each value set here mirrors the DefaultValue attribute on the same property, so the
        /// object and the declared defaults agree.
        /// </summary>
        public BaseDataType()
        {
            this.DocumentStatus = "C";
            this.ForbidStatus = "A";
            this.StrategyType = 1;
            this.DataType = 2;
            this.Locked = 0;
            this.CreatorId = 16394;

            // The time is stored as text in the default general format, so the parse in
            // BuildDynamicObject gets back whole seconds only and needs the same culture to read
            // it.
            CreateDate = DateTime.Now.ToString();
            SubSystemId = " ";
        }

        public override DynamicObject BuildDynamicObject(DynamicObjectType dynamicObjectType)
        {
            DynamicObject objs = base.BuildDynamicObject(dynamicObjectType);
            objs["Number"] = this.Number;
            objs["StrategyType"] = this.StrategyType;
            objs["DataType"] = this.DataType;
            objs["DocumentStatus"] = this.DocumentStatus;
            objs["ForbidStatus"] = this.ForbidStatus;
            objs["Locked"] = this.Locked;
            // CreatorId is written under the "CreatorId_Id" key.
            objs["CreatorId_Id"] = this.CreatorId;
            // Convert.ToDateTime turns a null CreateDate into DateTime.MinValue and throws
            // FormatException on text it cannot parse.
            objs["CreateDate"] = Convert.ToDateTime(this.CreateDate);
            // SubSystemId is written only when the target type declares "SubSystemId_Id", so types
            // without that property still build.
            if (dynamicObjectType.Properties.ContainsKey("SubSystemId_Id"))
            {
                objs["SubSystemId_Id"] = this.SubSystemId;
            }
            return objs;
        }
    }

    public class BaseDataType_L : AbstractPreInsertData_L
    {
        public BaseDataType_L()
        { }
    }
}
