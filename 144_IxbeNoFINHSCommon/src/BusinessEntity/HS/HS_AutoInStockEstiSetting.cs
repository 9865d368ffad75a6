// IxbeNo.FIN.HS.Common: view over the auto in-stock estimate setting form (HS_AutoInStockEstiSetting): its price-source
// level rows (entity FLevelEntity, ORM LevelEntity: FSeqId, FImportLevel, FImportDesc, FCHOSE).
using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.HS.Common.BusinessEntity.HS
{
    /// <summary>
    /// Typed view over the setting form's data object. Its level rows are exposed through a
    /// collection that is bound to the form model.
    /// </summary>
    [Serializable]
    public class HS_AutoInStockEstiSetting : HSObjectView
    {
        /// <summary>
        /// Cached collection, created on the first read and reused afterwards.
        /// </summary>
        private DynamicObjectViewCollection4Model<LevelEntity> _levelEntityList;

        public HS_AutoInStockEstiSetting(DynamicObject dataEntity) : base(dataEntity) { }

        /// <summary>
        /// Supplies the form model that LevelEntityList passes to its collection along with the
        /// entity key FLevelEntity.
        /// </summary>
        public HS_AutoInStockEstiSetting(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity) { }

        public DynamicObjectViewCollection4Model<LevelEntity> LevelEntityList
        {
            get
            {
                if (this._levelEntityList == null)
                {
                    // Unlike the adjustment bill's entry list, this is built even when Rows
                    // returns null. The entity key FLevelEntity and the ORM rows name LevelEntity
                    // differ only by the F prefix.
                    this._levelEntityList = new DynamicObjectViewCollection4Model<LevelEntity>(this.Model, "FLevelEntity", this.Rows("LevelEntity"));
                }
                return this._levelEntityList;
            }
        }

        [Serializable]
        public class LevelEntity : HSObjectView
        {
            public LevelEntity(DynamicObject dataEntity) : base(dataEntity) { }

            /// <summary>
            /// Each setter writes through Set to the same ORM field its getter reads, so a change
            /// lands on the row's data object.
            /// </summary>
            public string FSeqId
            {
                get { return this.GetString("FSeqId"); }
                set { this.Set("FSeqId", value); }
            }

            public string FImportLevel
            {
                get { return this.GetString("FImportLevel"); }
                set { this.Set("FImportLevel", value); }
            }

            public string FImportDesc
            {
                get { return this.GetString("FImportDesc"); }
                set { this.Set("FImportDesc", value); }
            }

            /// <summary>
            /// Read with GetBool, while every other level field is a string.
            /// </summary>
            public bool FCHOSE
            {
                get { return this.GetBool("FCHOSE"); }
                set { this.Set("FCHOSE", value); }
            }
        }
    }
}
