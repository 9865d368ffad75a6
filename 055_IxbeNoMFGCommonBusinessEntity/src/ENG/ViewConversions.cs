// Written for 055 (079's callers pass these views where a DynamicObject is taken: DefaultNetCalc.cs:383,
// CreatePLBomPolicy.cs:133, MrpNetCalcUtil.cs:1248): the view hands on the row it wraps.
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.ENG
{
    public partial class BomView
    {
        public partial class TreeEntity
        {
            public static implicit operator DynamicObject(TreeEntity view)
            {
                return view == null ? null : view.DataEntity;
            }
        }
    }
}

namespace IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand
{
    public partial class BomExpandView
    {
        public partial class BomExpandResult
        {
            public static implicit operator DynamicObject(BomExpandResult view)
            {
                return view == null ? null : view.DataEntity;
            }
        }
    }
}

namespace IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand
{
    public partial class BomExpandView
    {
        public partial class BomExpandResult
        {
            /// <summary>
            /// A row value the view declares no property for (079 CreatePLBomPolicy.cs:491 reads "BillAccuScrapRate");
            /// the type's default when the row has no such property or no value.
            /// </summary>
            public T GetValue<T>(string propertyName)
            {
                if (this.DataEntity == null || !this.DataEntity.DynamicObjectType.Properties.ContainsKey(propertyName))
                {
                    return default(T);
                }
                object value = this.DataEntity[propertyName];
                return value == null || value is System.DBNull ? default(T) : (T)System.Convert.ChangeType(value, typeof(T));
            }
        }
    }
}
