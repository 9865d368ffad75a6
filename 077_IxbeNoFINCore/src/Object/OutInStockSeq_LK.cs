/*
 * Typed, serializable wrapper over a DynamicObject of type OutInStockSeq_LK_Type, exposing ids,
 * source bill details, quantity and a reversal flag of a stock in-out sequence row. Each property
 * delegates to the matching DynamicProperty on the type and reads or writes base.DataEntity
 * directly, so the wrapper holds only the object and the type reference. IsReversion is the only
 * property that converts: it stores a bool as the strings "1" and "0".
 */
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;

namespace IxbeNo.FIN.Core.Object
{
    /// <summary>
    /// OutInStockSequence动态类型的适配器类
    /// </summary>
     [Serializable]
     public class OutInStockSeq_LK : DynamicObjectView4Model
    {

        public OutInStockSeq_LK(DynamicObject obj) : base(obj)
        {
            // The is test also accepts derived types, and any other dynamic type throws. This
            // guarantees the property fields used below exist on the object's type.
            if (this.DataEntity.DynamicObjectType is OutInStockSeq_LK_Type)
            {
                this._OutInStockSeq_LK_Type = this.DataEntity.DynamicObjectType as OutInStockSeq_LK_Type;
                return;
            }
            else
            {
                throw new Exception("当前对象实体类型不符合");
            }
        }

        /// <summary>
        /// Trusts the caller that objType describes obj; nothing compares them.
        /// </summary>
        public OutInStockSeq_LK(OutInStockSeq_LK_Type objType, DynamicObject obj) : base(obj)
        {
            this._OutInStockSeq_LK_Type = objType;
        }

        private OutInStockSeq_LK_Type _OutInStockSeq_LK_Type;

		/// <summary>核算要素组合</summary>
		public long AcctgId
		{
			get
			{
				// Each accessor dereferences a DynamicProperty field on the type. A field left
				// unassigned on the type makes that accessor throw NullReferenceException.
				return this._OutInStockSeq_LK_Type.AcctgIdProperty.GetValue<long>(base.DataEntity);
			}
			set
			{
				this._OutInStockSeq_LK_Type.AcctgIdProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>维度组合</summary>
		public long DimensionId
		{
			get
			{
				return this._OutInStockSeq_LK_Type.DimensionIdProperty.GetValue<long>(base.DataEntity);
			}
			set
			{
				this._OutInStockSeq_LK_Type.DimensionIdProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>库存明细帐核算要素组合</summary>
		public long DetailId
		{
			get
			{
				return this._OutInStockSeq_LK_Type.DetailIdProperty.GetValue<long>(base.DataEntity);
			}
			set
			{
				this._OutInStockSeq_LK_Type.DetailIdProperty.SetValue(base.DataEntity, value);
			}
		}
		
		/// <summary>源出入库顺序分录ID</summary>
		public long SourceSeqEntryId
		{
			get
			{
				return this._OutInStockSeq_LK_Type.SourceSeqEntryIdProperty.GetValue<long>(base.DataEntity);
			}
			set
			{
				this._OutInStockSeq_LK_Type.SourceSeqEntryIdProperty.SetValue(base.DataEntity, value);
			}
		}
	
		/// <summary>源出入库仓库ID</summary>
		public long SourceStockDimeEntryId
		{
			get
			{
				return this._OutInStockSeq_LK_Type.SourceStockDimeEntryIdProperty.GetValue<long>(base.DataEntity);
			}
			set
			{
				this._OutInStockSeq_LK_Type.SourceStockDimeEntryIdProperty.SetValue(base.DataEntity, value);
			}
		}
		
		/// <summary>调拨方向</summary>
		public string SourceTransferDirect
		{
			get
			{
				// String properties return whatever the object holds, null included. No trimming
				// or conversion is done.
				return this._OutInStockSeq_LK_Type.SourceTransferDirectProperty.GetValue<string>(base.DataEntity);
			}
			set
			{
				this._OutInStockSeq_LK_Type.SourceTransferDirectProperty.SetValue(base.DataEntity, value);
			}
		}
		
		/// <summary>出入库类别</summary>
		public string SourceOutInStockType
		{
			get
			{
				return this._OutInStockSeq_LK_Type.SourceOutInStockTypeProperty.GetValue<string>(base.DataEntity);
			}
			set
			{
				this._OutInStockSeq_LK_Type.SourceOutInStockTypeProperty.SetValue(base.DataEntity, value);
			}
		}
		
		/// <summary>出入库标志</summary>
		public string SourceInOutIndex
		{
			get
			{
				return this._OutInStockSeq_LK_Type.SourceInOutIndexProperty.GetValue<string>(base.DataEntity);
			}
			set
			{
				this._OutInStockSeq_LK_Type.SourceInOutIndexProperty.SetValue(base.DataEntity, value);
			}
		}
		
		/// <summary>源出入库单号</summary>
		public string SourceBillNo
		{
			get
			{
				return this._OutInStockSeq_LK_Type.SourceBillNoProperty.GetValue<string>(base.DataEntity);
			}
			set
			{
				this._OutInStockSeq_LK_Type.SourceBillNoProperty.SetValue(base.DataEntity, value);
			}
		}
	
		/// <summary>目标出入库顺序ID</summary>
		public long TargetSeqEntryId
		{
			get
			{
				// Stored separately from SourceSeqEntryId, so a row carries both the source id and
				// the target sequence id.
				return this._OutInStockSeq_LK_Type.TargetSeqEntryIdProperty.GetValue<long>(base.DataEntity);
			}
			set
			{
				this._OutInStockSeq_LK_Type.TargetSeqEntryIdProperty.SetValue(base.DataEntity, value);
			}
		}
		
		/// <summary>数量</summary>
		public decimal Qty
		{
			get
			{
				return this._OutInStockSeq_LK_Type.QtyProperty.GetValue<decimal>(base.DataEntity);
			}
			set
			{
				this._OutInStockSeq_LK_Type.QtyProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>是否核销</summary>
		public bool IsReversion
		{
			get
			{
				// The flag is kept as text. Null, empty or whitespace reads as false, and so does
				// any value other than exactly "1", such as "0", " 1" or "true".
				string str = this._OutInStockSeq_LK_Type.IsReversionProperty.GetValue<string>(base.DataEntity);
				if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(str))
				{
					return false;
				}
				return str.Equals("1");
			}
			set
			{
				// Writes "1" for true and "0" for false, so a value set here reads back unchanged
				// through the getter.
				this._OutInStockSeq_LK_Type.IsReversionProperty.SetValue(base.DataEntity, value ? "1" : "0");
			}
		}

	}
}
