/*
 * Gives typed access to a BOM header held in a DynamicObject: identity, product, unit, category,
 * use, default flag, batch range, organisations, audit fields and the child-row collection. Most
 * getters turn a null field into 0, false or an empty value. Most reference setters write the
 * object and keep its matching _Id key field in step, writing 0 when they are given null. Child
 * rows come from the TreeEntity collection and convert implicitly to BomChildEntryDataView.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace IxbeNo.MFG.Common.BusinessEntity.ENG
{
	/// <summary>
	/// BOM数据实体
	/// </summary>
	public class BomDataView : DynamicObjectView
	{
		#region 表体子实体标识
		// 子项实体
		private const string BomChildEntityKey = "TreeEntity";
		#endregion


		public BomDataView(DynamicObject obj) : base(obj)
		{
		}

		/// <summary>
		/// Unlike the MaterialView wrappers, this conversion does not check for null and always
		/// builds a wrapper around the object it is given.
		/// </summary>
		public static implicit operator BomDataView(DynamicObject obj)
		{
			return new BomDataView(obj);
		}
		#region 主键
		/// <summary>
		/// ID
		/// </summary>
		public Int64 Id
		{
			get
			{
				object value = this.DataEntity["Id"];
				return value != null ? Convert.ToInt64(value) : 0;
			}
			set { this.DataEntity["Id"] = value; }
		}

		/// <summary>
		/// BOM编码
		/// </summary>
		public string Number
		{
			// Convert.ToString turns a null number into an empty string, and Name reads the same
			// way.
			get { return Convert.ToString(this.DataEntity["Number"]); }
			set { this.DataEntity["Number"] = value; }
		}

		/// <summary>
		/// BOM名称
		/// </summary>
		public string Name
		{
			get { return Convert.ToString(this.DataEntity["Name"]); }
			set { this.DataEntity["Name"] = value; }
		}
		#endregion 主键

		#region 基本数据
		/// <summary>
		/// 产品ID
		/// </summary>
		public Int64 MaterialId_Id
		{
			get
			{
				// Takes the id from the referenced material object instead of the MATERIALID_Id
				// field, and gives 0 when no material is set.
				if (MaterialId == null)
				{
					return 0;
				}
				object value = this.MaterialId["Id"];
				return value != null ? Convert.ToInt64(value) : 0;
			}
			set
			{
				// Writes the row's MATERIALID_Id key field.
				this.DataEntity["MATERIALID_Id"] = value;
			}
		}

		/// <summary>
		/// 产品Id
		/// </summary>
		public DynamicObject MaterialId
		{
			get
			{
				return (DynamicObject)this.DataEntity["MATERIALID"];
			}
			set
			{
				this.DataEntity["MATERIALID"] = value;
				// Keeps MATERIALID_Id in step with the object: a material with Id 100 writes 100,
				// and null writes 0.
				if (value != null)
				{
					this.DataEntity["MATERIALID_Id"] = value["Id"];
				}
				else
				{
					this.DataEntity["MATERIALID_Id"] = 0;
				}
			}
		}

		/// <summary>
		/// 产品编码
		/// </summary>
		public string MaterialId_Number
		{
			get
			{
				// Reads the product code from the Number field of the referenced material object.
				DynamicObject QueryMaterial = (DynamicObject)this.DataEntity["MATERIALID"];
				return Convert.ToString(QueryMaterial["Number"]);
			}
		}

		/// <summary>
		/// 物料类型ErpClsID
		/// </summary>
		public int MateriaErpClsID
		{
			get
			{
				// Returns 0 when there is no material, no MaterialBase collection, or a null first
				// entry; otherwise it takes ErpClsID from the first MaterialBase row only.
				if (MaterialId == null)
				{
					return 0;
				}
				if (MaterialId["MaterialBase"] == null)
				{
					return 0;
				}
				DynamicObjectCollection dy = (DynamicObjectCollection)MaterialId["MaterialBase"];
				if (dy[0] == null)
				{
					return 0;
				}
				return Convert.ToInt32(dy[0]["ErpClsID"]);
			}
		}

		/// <summary>
		/// 主计量单位_Id
		/// </summary>
		public Int64 UnitId_Id
		{
			get
			{
				// Reads the row's FUNITID_Id key field, so no unit object is needed.
				object value = this.DataEntity["FUNITID_Id"];
				return value != null ? Convert.ToInt64(value) : 0;
			}
			set
			{
				// Writes only the key field and leaves the FUNITID object as it is, so UnitId and
				// UnitId_Id can differ until UnitId is set.
				this.DataEntity["FUNITID_Id"] = value;
			}
		}

		/// <summary>
		/// 主计量单位Id
		/// </summary>
		public DynamicObject UnitId
		{
			get
			{
				return (DynamicObject)this.DataEntity["FUNITID"];
			}
			set
			{
				this.DataEntity["FUNITID"] = value;
				// Uses the same sync rule as MaterialId: FUNITID_Id follows the object's Id, or
				// becomes 0 for null.
				if (value != null)
				{
					this.DataEntity["FUNITID_Id"] = value["Id"];
				}
				else
				{
					this.DataEntity["FUNITID_Id"] = 0;
				}
			}
		}

		/// <summary>
		/// BOM类别
		/// </summary>
		public DynamicObject BOMCategory
		{
            get
            {
                return (DynamicObject)this.DataEntity["BOMCATEGORY"];
			}
			set
			{
				this.DataEntity["BOMCATEGORY"] = value;
				// BOMCATEGORY_Id follows the category object's Id, or becomes 0 when the category
				// is cleared.
				if (value != null)
				{
					this.DataEntity["BOMCATEGORY_Id"] = value["Id"];
				}
				else
				{
					this.DataEntity["BOMCATEGORY_Id"] = 0;
				}
			}
		}

		/// <summary>
		/// BOM用途
		/// </summary>
		public DynamicObject BOMUse
		{
            get
            {
                return (DynamicObject)this.DataEntity["BOMUSE"];
			}
			set
			{
				// Writes only the BOMUSE object; unlike the other reference setters here, it
				// updates no _Id key field.
				this.DataEntity["BOMUSE"] = value;
			}
		}

		/// <summary>
		/// 是否默认BOM
		/// </summary>
		public bool IsDefault
		{
			// Convert.ToBoolean gives false for a null field, so an unset flag reads as not
			// default.
			get { return Convert.ToBoolean(this.DataEntity["ISDEFAULT"]); }
			set { this.DataEntity["ISDEFAULT"] = value; }
		}

		/// <summary>
		/// 单据状态
		/// </summary>
		public string DocumentStatus
		{
			get { return Convert.ToString(this.DataEntity["DocumentStatus"]); }
			// Convert.ToString gives an empty string when no status is stored.
			set { this.DataEntity["DocumentStatus"] = value; }
		}

		/// <summary>
		/// 成本比例分配
		/// </summary>
		public decimal CostRate
		{
			// Backed by the COSTRATECOBY field; Convert.ToDecimal turns null into 0.
			get { return Convert.ToDecimal(this.DataEntity["COSTRATECOBY"]); }
			set { this.DataEntity["COSTRATECOBY"] = value; }
		}

		/// <summary>
		/// 拆卸比例
		/// </summary>
		public decimal DisassmbleRate
		{
			get { return Convert.ToDecimal(this.DataEntity["DISASSMBLERATE"]); }
			// Backed by DISASSMBLERATE; a null field reads as 0.
			set { this.DataEntity["DISASSMBLERATE"] = value; }
		}

		/// <summary>
		/// 批量起始
		/// </summary>
		public decimal StartQty
		{
			get
			{
				object value = this.DataEntity["STARTQTY"];
				// A null batch start reads as 0, and EndQty below does the same, so an unset range
				// reads as 0 to 0.
				return value != null ? Convert.ToDecimal(value) : 0;
			}
			set { this.DataEntity["STARTQTY"] = value; }
		}

		/// <summary>
		/// 批量截止
		/// </summary>
		public decimal EndQty
		{
			get
			{
				object value = this.DataEntity["ENDQTY"];
				return value != null ? Convert.ToDecimal(value) : 0;
			}
			set { this.DataEntity["ENDQTY"] = value; }
		}

		/// <summary>
		/// 创建者组织Id
		/// </summary>
		public Int64 CreateOrgId_Id
		{
			get
			{
				// Reads the row's CreateOrgId_Id key field. The UseOrgId, CreatorId and
				// ModifierId _Id getters read their key fields the same way.
				object value = this.DataEntity["CreateOrgId_Id"];
				return value != null ? Convert.ToInt64(value) : 0;
			}
			set
			{
				this.DataEntity["CreateOrgId_Id"] = value;
			}
		}

		/// <summary>
		/// 创建者组织Id
		/// </summary>
		public DynamicObject CreateOrgId
		{
			get
			{
				return (DynamicObject)this.DataEntity["CreateOrgId"];
			}
			set
			{
				this.DataEntity["CreateOrgId"] = value;
				// CreateOrgId_Id follows the organisation's Id, or becomes 0 when null; the
				// UseOrgId, CreatorId and ModifierId setters below follow the same rule.
				if (value != null)
				{
					this.DataEntity["CreateOrgId_Id"] = value["Id"];
				}
				else
				{
					this.DataEntity["CreateOrgId_Id"] = 0;
				}
			}
		}

		/// <summary>
		/// 使用者组织_Id
		/// </summary>
		public Int64 UseOrgId_Id
		{
			get
			{
				object value = this.DataEntity["UseOrgId_Id"];
				return value != null ? Convert.ToInt64(value) : 0;
			}
			set
			{
				this.DataEntity["UseOrgId_Id"] = value;
			}
		}

		/// <summary>
		/// 使用者组织Id
		/// </summary>
		public DynamicObject UseOrgId
		{
			get
			{
				return (DynamicObject)this.DataEntity["UseOrgId"];
			}
			set
			{
				this.DataEntity["UseOrgId"] = value;
				if (value != null)
				{
					this.DataEntity["UseOrgId_Id"] = value["Id"];
				}
				else
				{
					this.DataEntity["UseOrgId_Id"] = 0;
				}
			}
		}

		/// <summary>
		/// 创建者_Id
		/// </summary>
		public Int64 CreatorId_Id
		{
			get
			{
				object value = this.DataEntity["CreatorId_Id"];
				return value != null ? Convert.ToInt64(value) : 0;
			}
			set
			{
				this.DataEntity["CreatorId_Id"] = value;
			}
		}

		/// <summary>
		/// 创建者Id
		/// </summary>
		public DynamicObject CreatorId
		{
			get
			{
				return (DynamicObject)this.DataEntity["CreatorId"];
			}
			set
			{
				this.DataEntity["CreatorId"] = value;
				if (value != null)
				{
					this.DataEntity["CreatorId_Id"] = value["Id"];
				}
				else
				{
					this.DataEntity["CreatorId_Id"] = 0;
				}
			}
		}

		/// <summary>
		/// 创建日期
		/// </summary>
		public DateTime CreateDate
		{
			// Convert.ToDateTime gives DateTime.MinValue for a null field, and ModifyDate reads
			// the same way.
			get { return Convert.ToDateTime(this.DataEntity["CreateDate"]); }
			set { this.DataEntity["CreateDate"] = value; }
		}

		/// <summary>
		/// 修改人_Id
		/// </summary>
		public Int64 ModifierId_Id
		{
			get
			{
				object value = this.DataEntity["ModifierId_Id"];
				return value != null ? Convert.ToInt64(value) : 0;
			}
			set
			{
				this.DataEntity["ModifierId_Id"] = value;
			}
		}

		/// <summary>
		/// 修改人Id
		/// </summary>
		public DynamicObject ModifierId
		{
			get
			{
				return (DynamicObject)this.DataEntity["ModifierId"];
			}
			set
			{
				this.DataEntity["ModifierId"] = value;
				if (value != null)
				{
					this.DataEntity["ModifierId_Id"] = value["Id"];
				}
				else
				{
					this.DataEntity["ModifierId_Id"] = 0;
				}
			}
		}

		/// <summary>
		/// 修改日期
		/// </summary>
		public DateTime ModifyDate
		{
			get { return Convert.ToDateTime(this.DataEntity["ModifyDate"]); }
			set { this.DataEntity["ModifyDate"] = value; }
		}

		/// <summary>
		/// 子项行集合
		/// </summary>
		public DynamicObjectCollection BomChildEntity
		{
            get
            {
                // Returns the row collection stored under the TreeEntity key; each row is a
                // DynamicObject that converts implicitly to BomChildEntryDataView.
                return (DynamicObjectCollection)this.DataEntity[BomDataView.BomChildEntityKey];
			}
		}
		public string ForbidStatus
		{
			get
			{
				// Calls ToString on the stored value directly, so the field must be present and
				// non-null.
				return this.DataEntity["ForbidStatus"].ToString();
			}
		}
		#endregion 基本数据
	}
}
