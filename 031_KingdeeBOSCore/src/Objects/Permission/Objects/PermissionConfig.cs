/*
 * Pairs a permission object with a visibility value. Visibility starts at int.MaxValue.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;


namespace Kingdee.BOS.Core.Objects.Permission.Objects {
    /// <summary>
    /// 权限配置
    /// </summary>
    [Serializable]
	public class PermissionConfig {
		/// <summary>
		/// Shared by the constructor and the DefaultValue attribute, so the initial value and the
		/// declared default match.
		/// </summary>
		public const int DfVisible = int.MaxValue;

		public PermissionConfig() {
			Visible = DfVisible;
		}

        /// <summary>
        /// 可见性
        /// </summary>
		[SimpleProperty()]
        [System.ComponentModel.DefaultValue(PermissionConfig.DfVisible)]
		public int Visible { get; set; }


		/// <summary>
		/// 权限对象
		/// </summary>
		public DynamicObject PermissionObject { get; set; }
	}
}
