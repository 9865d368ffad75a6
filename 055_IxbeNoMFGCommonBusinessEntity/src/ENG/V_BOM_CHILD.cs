/*
 * Gives typed access to one BOM child row and to the batch-range rows beneath it, all held as
 * DynamicObjects. BomChildEntryDataView reads the child material, its ErpClsID, its issue and
 * backflush types and its dosage type, and keeps MATERIALIDCHILD_Id in step when the material
 * object is set. Its BOMCHILDLOTBASEDQTY collection holds rows that convert implicitly to
 * BomChildLotBaseQty, which reads the numerator, denominator, scrap values and batch limits and
 * turns null fields into 0.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace IxbeNo.MFG.Common.BusinessEntity.ENG
{
	/// <summary>
	/// BOM子项数据实体
	/// </summary>
	public class BomChildEntryDataView : DynamicObjectView
	{
		#region 表体子实体标识
		// 子项批量基本用量起始截止
		private const string BomChildSubEntityKey = "BOMCHILDLOTBASEDQTY";
		#endregion


		public BomChildEntryDataView(DynamicObject obj) : base(obj)
		{
		}

		/// <summary>
		/// Does not check for null; the wrapper is built around whatever object is given.
		/// </summary>
		public static implicit operator BomChildEntryDataView(DynamicObject obj)
		{
			return new BomChildEntryDataView(obj);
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
		#endregion 主键

		/// <summary>
		/// 子项序号
		/// </summary>
		public Int32 Seq
		{
			get
			{
				object value = this.DataEntity["Seq"];
				// A null sequence reads as 0.
				return value != null ? Convert.ToInt32(value) : 0;
			}
			set { this.DataEntity["Seq"] = value; }
		}

		#region 子项物料信息
		/// <summary>
		/// 子项物料
		/// </summary>
		public DynamicObject ChildMaterialId
		{
			get { return (DynamicObject)this.DataEntity["MATERIALIDCHILD"]; }
			set
			{
				this.DataEntity["MATERIALIDCHILD"] = value;
				// A material with Id 200 writes 200 to MATERIALIDCHILD_Id, and null writes 0.
				if (value != null)
				{
					this.DataEntity["MATERIALIDCHILD_Id"] = value["Id"];
				}
				else
				{
					this.DataEntity["MATERIALIDCHILD_Id"] = 0;
				}

			}
		}

		/// <summary>
		/// 子项物料类型ErpClsID
		/// </summary>
		public int MateriaErpClsID
		{
			get
			{
				// Returns 0 for no material, no MaterialBase collection, or a null first entry;
				// otherwise it returns the ErpClsID of the first MaterialBase row.
				if (ChildMaterialId == null)
				{
					return 0;
				}
				if (ChildMaterialId["MaterialBase"] == null)
				{
					return 0;
				}
				DynamicObjectCollection dy = (DynamicObjectCollection)ChildMaterialId["MaterialBase"];
				if (dy[0] == null)
				{
					return 0;
				}
				return Convert.ToInt32(dy[0]["ErpClsID"]);
			}
		}

		/// <summary>
		/// 子项物料编码
		/// </summary>
		public string ChildMaterial_Number
		{
			get
			{
				object value = ChildMaterialId["Number"];
				// A null Number reads as an empty string.
				return (value == null) ? "" : Convert.ToString(value);
			}
			set
			{
				// Writes Number on the referenced material object itself, not on the row, so
				// anything else holding that object sees the new value.
				ChildMaterialId["Number"] = value;
			}
		}

		/// <summary>
		/// 子项物料名称
		/// </summary>
		public string ChildMaterial_Name
		{
			get
			{
				object value = ChildMaterialId["Name"];
				return (value == null) ? "" : Convert.ToString(value);

			}
			set
			{
				// Like the Number setter, this changes the Name on the material object.
				ChildMaterialId["Name"] = value;
			}

		}

		/// <summary>
		/// 子项物料ID
		/// </summary>
		public Int64 ChildMaterialId_Id
		{
			get
			{
				// Returns 0 when no child material is set. The setter writes the row's key field.
				if (ChildMaterialId == null)
				{
					return 0;
				}
				object value = ChildMaterialId["Id"];
				return value != null ? Convert.ToInt64(value) : 0;
			}
			set
			{
				this.DataEntity["MATERIALIDCHILD_Id"] = value;
			}
		}

		/// <summary>
		/// 子项物料属性
		/// </summary>
		public long AUXPROPID
		{
			get
			{
				object value = this.DataEntity["FAUXPROPID"];
				int r = 0;
				// TryParse leaves 0 for text that is not an int, so "12" gives 12, while "abc" or
				// a value beyond the int range gives 0, even though the property is long.
				int.TryParse(value.ToString(), out r);
				return r;
			}
			set { this.DataEntity["FAUXPROPID"] = value; }
		}
		#endregion 子项物料信息

		#region 物料属性
		/// <summary>
		/// 供应方式
		/// </summary>
		public Int32 ISSUETYPE
		{
			get
			{
				object value = this.DataEntity["ISSUETYPE"];
				// A null issue type reads as 0.
				return value != null ? Convert.ToInt32(value) : 0;
			}
			set { this.DataEntity["ISSUETYPE"] = value; }
		}

		/// <summary>
		/// 倒冲属性
		/// </summary>
		public Int32 BACKFLUSHTYPE
		{
			get
			{
				object value = this.DataEntity["BACKFLUSHTYPE"];
				int r = 0;
				// Uses the same parse rule as AUXPROPID: a stored value that is not an integer
				// reads as 0.
				int.TryParse(value.ToString(), out r);
				return r;
			}
			set { this.DataEntity["BACKFLUSHTYPE"] = value; }
		}
		#endregion 物料属性

		#region 使用参数
		/// <summary>
		/// 物料用量类型(固定用量或者变动用量)
		/// </summary>
		public int DosageType
		{
			get
			{
				// Reads DOSAGETYPE from the child material object, not from the row, and defaults
				// to 1 when that field is null.
				object value = ChildMaterialId["DOSAGETYPE"];
				return value != null ? Convert.ToInt32(value) : 1;
			}
		}
		#endregion 使用参数

		#region 子项批量基本用量起始截止

		/// <summary>
		/// 子项物料批量基本用量起始截止
		/// </summary>
		public DynamicObjectCollection BomChildLotBaseQtyEntity
		{
            get
            {
                // Each row in this collection converts implicitly to BomChildLotBaseQty.
                return (DynamicObjectCollection)this.DataEntity[BomChildEntryDataView.BomChildSubEntityKey];
			}
		}
		#endregion 子项批量基本用量起始截止

	}

	/// <summary>
	/// BOM子项批量子表
	/// </summary>
	public class BomChildLotBaseQty : DynamicObjectView
	{
		public BomChildLotBaseQty(DynamicObject obj) : base(obj)
		{
		}

		/// <summary>
		/// As with the child row, a null object is wrapped rather than turned into null.
		/// </summary>
		public static implicit operator BomChildLotBaseQty(DynamicObject obj)
		{
			return new BomChildLotBaseQty(obj);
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
		#endregion 主键

		/// <summary>
		/// 分子
		/// </summary>
		public decimal Numerator
		{
			get
			{
				// Stored in NUMERATORLOT; a null field reads as 0, as do Denominator and the scrap
				// fields below.
				object value = this.DataEntity["NUMERATORLOT"];
				return value != null ? Convert.ToDecimal(value) : 0;
			}
			set { this.DataEntity["NUMERATORLOT"] = value; }
		}

		/// <summary>
		/// 分母
		/// </summary>
		public decimal Denominator
		{
			get
			{
				object value = this.DataEntity["DENOMINATORLOT"];
				return value != null ? Convert.ToDecimal(value) : 0;
			}
			set { this.DataEntity["DENOMINATORLOT"] = value; }
		}

		/// <summary>
		/// 固定损耗
		/// </summary>
		public decimal FixScrapQty
		{
			get
			{
				object value = this.DataEntity["FIXSCRAPQTYLOT"];
				return value != null ? Convert.ToDecimal(value) : 0;
			}
			set { this.DataEntity["FIXSCRAPQTYLOT"] = value; }
		}

		/// <summary>
		/// 损耗率
		/// </summary>
		public decimal ScrapRate
		{
			get
			{
				object value = this.DataEntity["SCRAPRATELOT"];
				return value != null ? Convert.ToDecimal(value) : 0;
			}
			set { this.DataEntity["SCRAPRATELOT"] = value; }
		}

		/// <summary>
		/// 批量起始
		/// </summary>
		public decimal StartQty
		{
			get
			{
				// StartQty and EndQty use the same STARTQTY and ENDQTY keys as the BOM header, but
				// read them from this batch row.
				object value = this.DataEntity["STARTQTY"];
				return value != null ? Convert.ToDecimal(value) : 0;
			}
			set { this.DataEntity["STARTQTY"] = value; }
		}

		/// <summary>
		/// 截止批量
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
		/// 基本批量起始
		/// </summary>
		public decimal BaseStartQty
		{
			get
			{
				// The BASE-prefixed limits sit beside StartQty and EndQty in separate BASESTARTQTY
				// and BASEENDQTY fields.
				object value = this.DataEntity["BASESTARTQTY"];
				return value != null ? Convert.ToDecimal(value) : 0;
			}
			set { this.DataEntity["BASESTARTQTY"] = value; }
		}

		/// <summary>
		/// 基本批量截止
		/// </summary>
		public decimal BaseEndQty
		{
			get
			{
				object value = this.DataEntity["BASEENDQTY"];
				return value != null ? Convert.ToDecimal(value) : 0;
			}
			set { this.DataEntity["BASEENDQTY"] = value; }
		}
	}
}
