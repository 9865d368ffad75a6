/*
 * Holds the pre-insert data for a bill type: number, subsystem, document status and forbid status,
 * plus a localized description in NeedTypeBill_L. The constructor sets the statuses to the same
 * "C" and "A" given in their DefaultValue attributes. BuildDynamicObject copies four of the fields
 * onto the base object; FormOldId is not written.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.PreInsertData
{
	[Serializable]
	public class NeedTypeBill : AbstractPreInsertData
	{
        public NeedTypeBill() : base()
        {
            this.DocumentStatus = "C";
            this.ForbidStatus = "A";
            this.FormOldId = "";
        }

        [SimpleProperty]
        public string Number { get; set; }
        /// <summary>
        /// Sub system
        /// </summary>
        [SimpleProperty]
		public string SubSystemId { get; set; }
        /// <summary>
        /// Document State
        /// </summary>
        [SimpleProperty, DefaultValue("C")]
		public string DocumentStatus { get; set; }
        /// <summary>
        /// Disable State
        /// </summary>
        [SimpleProperty, DefaultValue("A")]
		public string ForbidStatus { get; set; }
        /// <summary>
        /// Old Form ID
        /// </summary>
		public string FormOldId { get; set; }

        public override DynamicObject BuildDynamicObject(DynamicObjectType dynamicObjectType)
        {
            DynamicObject dynamicObject = base.BuildDynamicObject(dynamicObjectType);
            dynamicObject["Number"] = this.Number;
            // SubSystemId is stored under the SubSystemID_Id property.
            dynamicObject["SubSystemID_Id"] = this.SubSystemId;
            dynamicObject["DocumentStatus"] = this.DocumentStatus;
            dynamicObject["ForbidStatus"] = this.ForbidStatus;
            return dynamicObject;
        }
	}

    [Serializable]
    public class NeedTypeBill_L : AbstractPreInsertData_L
    {
        public NeedTypeBill_L() : base()
        {
            this.Description = "";
        }

        /// <summary>
        /// Description
        /// </summary>
        [SimpleProperty,DefaultValue("")]
        public string Description { get; set; }
    }
}
