/*
 * Describes an entity that can be picked in a common filter: its key, caption, selection and
 * default flags, entity type, parent key and client visibility. ToJSONObject turns it into the
 * object form written for the client. Equals compares five of its members, while hashing uses Key
 * alone.
 */
using static Kingdee.BOS.Core.Enums.BOSEnums;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Core.CommonFilter
{
	/// <summary>
	/// 单据体实体
	/// </summary>
	[Serializable()]
	public class FilterEntity
	{
		private bool isVchInfoEntity;

		/// <summary>
		/// 实体标识
		/// </summary>
		public string Key { get; set; }

		/// <summary>
		/// 名称
		/// </summary>
		public string Caption { get; set; }

		/// <summary>
		/// 是否选中
		/// </summary>
		public bool Selected { get; set; }

		/// <summary>
		/// 是否默认查询条件实体对象
		/// </summary>
		public bool IsDefault { get; set; }

		/// <summary>
		/// 实体类型
		/// </summary>
		public Enum_EntityType EntityType { get; set; }

		/// <summary>
		/// 是否为凭证条件类型实体
		/// </summary>
		/// <remarks>
		/// isVchInfoEntity=true，实体字段即为特定的凭证相关字段
		/// </remarks>
		public bool IsVchInfoEntity
		{
			get
			{
				return isVchInfoEntity;
			}
			set
			{
				isVchInfoEntity = value;
			}
		}

        /// <summary>
        /// 总账统一条件对应账簿字段
        /// </summary>
        public Field VchInfoBookField { get; set; }

        /// <summary>
        /// 父级
        /// </summary>
        public string ParentKey { get; set; }

		/// <summary>
		/// Empty strings here let ToJSONObject upper-case Key, and Equals compare Caption and Key,
		/// on a fresh instance; entities start out visible.
		/// </summary>
		public FilterEntity()
		{
			Key = "";
			Caption = "";
			Selected = false;
			IsDefault = false;
			EntityType = Enum_EntityType.Entity;
			Visible = true;
		}

		public JSONObject ToJSONObject()
		{
			JSONObject jSONObject = new JSONObject();
			jSONObject.Put("Key", Key.ToUpperInvariant());
			jSONObject.Put("Caption", Caption);
			jSONObject.Put("Selected", Selected);
			jSONObject.Put("IsDefault", IsDefault);
			// IsHeader is true when EntityType is the enum's zero value or SubHeader; every other
			// type gives false.
			jSONObject.Put("IsHeader", EntityType == default(Enum_EntityType) || EntityType == Enum_EntityType.SubHeader);
			jSONObject.Put("visible", Visible);
            // ParentKey is written only when it has text, so an empty parent leaves the key out of
            // the JSON instead of sending an empty value.
            if (!string.IsNullOrEmpty(ParentKey))
            {
                jSONObject.Put("ParentKey", ParentKey);
            }
			// IsMutex is written, as false, only for voucher-condition entities; for all other
			// entities the key is absent.
			if (IsVchInfoEntity)
			{
				jSONObject.Put("IsMutex", false);
			}
			return jSONObject;
		}

		#region 重载父类方法
		/// <summary>
		/// Compares Caption, IsDefault, EntityType, Key and Selected; ParentKey, Visible,
		/// IsVchInfoEntity and VchInfoBookField do not count.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			else if (obj is FilterEntity)
			{
				FilterEntity e = (FilterEntity)obj;

				if (!this.Caption.Equals(e.Caption))
				{
					return false;
				}
				if (!this.IsDefault.Equals(e.IsDefault))
				{
					return false;
				}
				if (!this.EntityType.Equals(e.EntityType))
				{
					return false;
				}
				if (!this.Key.Equals(e.Key))
				{
					return false;
				}
				if (!this.Selected.Equals(e.Selected))
				{
					return false;
				}
				return true;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// Hashes Key only, so entities that compare equal land in the same hash bucket.
		/// </summary>
		public override int GetHashCode()
		{
			return this.Key == null ? 0 : this.Key.GetHashCode();
		}
		#endregion

		/// <summary>
		/// 显示在客户端
		/// </summary>
		public bool Visible { get; set; }
	}
}
