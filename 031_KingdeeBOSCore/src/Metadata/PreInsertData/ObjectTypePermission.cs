/*
 * Holds an object type's permission settings for pre-insert. The constructor sets
 * PermissionControl, FieldControl and Visible to their DefaultValue attributes. It also sets the
 * data-rule table to T_SEC_DataRule and leaves the two ids empty.
 */
using System;
using System.ComponentModel;

using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.PreInsertData
{
	[Serializable]
	public class ObjectTypePermission : AbstractPreInsertData
	{
		/// <summary>
		/// Equals int.MaxValue and serves as the default for Visible.
		/// </summary>
		public const int DfVisible = 2147483647;

        public ObjectTypePermission() : base()
		{
            this.PermissionControl = 1;
            this.FieldControl = 1;
            this.PermissionObjectId = "";
            this.DataRuleFormId = "";
            this.DataRuleTableName = "T_SEC_DataRule";
            this.Visible = DfVisible;
		}
        [SimpleProperty, DefaultValue("")]
        public string PermissionObjectId { get; set; }
        [SimpleProperty]
        public string ObjecttypeId { get; set; }
		/// <summary>
		/// 权限控制
		/// </summary>
        [SimpleProperty, DefaultValue(1)]
		public int PermissionControl { get; set; }

        [SimpleProperty, DefaultValue("")]
        public string DataRuleFormId { get; set; }
        [SimpleProperty, DefaultValue("")]
        public string DataRuleTableName { get; set; }

		/// <summary>
		/// 字段控制
		/// </summary>
        [SimpleProperty, DefaultValue(1)]
		public int FieldControl { get; set; }
        /// <summary>
        /// The constant is used both in the constructor and as the attribute default, so the two
        /// stay equal.
        /// </summary>
        [SimpleProperty, DefaultValue(DfVisible)]
        public int Visible { get; set; }

	}
}
