/*
 * Typed view over one detail row of a flow instance, linking a source table and id to a target
 * table and id, with a first-row flag, a break flag, a creation time and a nested amount
 * collection. SourceCId and TargetCId build comma-joined keys in the same "table,id" form that
 * ParseNodes in BusinessFlowInstance uses for its pool, and cache them in private fields.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    /// <summary>
    /// 业务流程实例明细实体
    /// </summary>
    public class BusinessFlowInstanceEntity : DynamicObjectView
    {
        #region 字段

        /// <summary>
        /// Caches for SourceCId and TargetCId; a blank value means the key has not been computed
        /// yet.
        /// </summary>
        private string _sourceCId = "";
        private string _targetCid = "";

        private BusinessFlowInstanceEntityType _dt;

        #endregion

        /// <summary>
        /// obj must come from a BusinessFlowInstanceEntityType, otherwise the cast throws
        /// InvalidCastException.
        /// </summary>
        public BusinessFlowInstanceEntity(DynamicObject obj)
            : base(obj)
        {
            this._dt = (BusinessFlowInstanceEntityType)obj.DynamicObjectType;
        }

        #region 属性

        public string Id { get => this._dt.IdProperty.GetValueFast(this.DataEntity) as string; set => this._dt.IdProperty.SetValueFast(this.DataEntity, value); }
        /// <summary>
        /// The numeric getters in this class read a null stored value as 0 through Convert.
        /// </summary>
        public int LineId { get => Convert.ToInt32(this._dt.LineIdProperty.GetValueFast(this.DataEntity)); set => this._dt.LineIdProperty.SetValueFast(this.DataEntity, value); }
        public string SourceTableName { get => this._dt.SourceTableNameProperty.GetValueFast(this.DataEntity) as string; set => this._dt.SourceTableNameProperty.SetValueFast(this.DataEntity, value); }
        public long SourceId { get => Convert.ToInt64(this._dt.SourceIdProperty.GetValueFast(this.DataEntity)); set => this._dt.SourceIdProperty.SetValueFast(this.DataEntity, value); }
        public string SourceCId
        {
            get
            {
                // Computed only while the cache is blank, so later changes to SourceTableName or
                // SourceId are not picked up. A blank table yields ",", which is not whitespace
                // and so stays cached; table T_A with id 7 gives "T_A,7".
                if (string.IsNullOrWhiteSpace(this._sourceCId))
                {
                    string sourceTbaleName = this.SourceTableName;
                    if (string.IsNullOrWhiteSpace(sourceTbaleName))
                        this.SourceCId = ",";
                    else
                        this.SourceCId = string.Format("{0},{1}", sourceTbaleName, this.SourceId);
                }

                return this._sourceCId;
            }

            set
            {
                this._sourceCId = value;
            }
        }
        public string TargetTableName { get => this._dt.TargetTableNameProperty.GetValueFast(this.DataEntity) as string; set => this._dt.TargetTableNameProperty.SetValueFast(this.DataEntity, value); }
        public long TargetId { get => Convert.ToInt64(this._dt.TargetIdProperty.GetValueFast(this.DataEntity)); set => this._dt.TargetIdProperty.SetValueFast(this.DataEntity, value); }

        public string TargetCId
        {
            get
            {
                // Same rule as SourceCId, built from TargetTableName and TargetId.
                if (string.IsNullOrWhiteSpace(this._targetCid))
                {
                    string targetTableName = this.TargetTableName;
                    if (string.IsNullOrWhiteSpace(targetTableName))
                        this.TargetCId = ",";
                    else
                        this.TargetCId = string.Format("{0},{1}", targetTableName, this.TargetId);
                }

                return this._targetCid;
            }

            set
            {
                this._targetCid = value;
            }
        }
        /// <summary>
        /// Convert.ToBoolean reads a null stored value as false.
        /// </summary>
        public bool FirstNode { get => Convert.ToBoolean(this._dt.FirstNodeProperty.GetValueFast(this.DataEntity)); set => this._dt.FirstNodeProperty.SetValueFast(this.DataEntity, value); }
        public DateTime CreateTime { get => Convert.ToDateTime(this._dt.CreateTimeProperty.GetValueFast(this.DataEntity)); set => this._dt.CreateTimeProperty.SetValueFast(this.DataEntity, value); }
        public bool IsBreak
        {
            get => Convert.ToBoolean(this._dt.IsBreakProperty.GetValueFast(this.DataEntity));
            set
            {
                // Stored as 1 or 0 rather than as a bool; the getter turns either value back into
                // a bool with Convert.ToBoolean.
                if (value)
                {
                    this._dt.IsBreakProperty.SetValueFast(this.DataEntity, 1);
                }
                else
                {
                    this._dt.IsBreakProperty.SetValueFast(this.DataEntity, 0);
                }
            }
        }
        /// <summary>
        /// Null when the stored value is not a DynamicObjectCollection.
        /// </summary>
        public DynamicObjectCollection AmountEntity { get => this._dt.AmountEntityProperty.GetValueFast(this.DataEntity) as DynamicObjectCollection; }

        #endregion
    }
}
