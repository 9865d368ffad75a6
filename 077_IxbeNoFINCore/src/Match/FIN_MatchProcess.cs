/*
 * Wraps a DynamicObject in a typed view over a dynamic entity type, mapped to the table alias
 * T_AP_MatchProcess, that holds an Int64 FID and a string FMatchInfo. The static constructor
 * builds the type on top of IdViewType and registers both properties once, before any instance
 * exists. The typed properties then read and write through those DynamicProperty handles on the
 * wrapped DataEntity, and the implicit conversion lets a DynamicObject be assigned straight to
 * this type.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace IxbeNo.FIN.Core.Match
{
    /// <summary>
    /// 匹配过程种暂存对象
    /// </summary>
    [Serializable]
    public class FIN_MatchProcess : IdView
    {
        #region Properties
        protected static readonly DynamicObjectType FIN_MatchProcessType;



        public static readonly DynamicProperty FIDProperty;

        public static readonly DynamicProperty FMatchInfoProperty;

        #endregion

        #region Constructors

        static FIN_MatchProcess()
        {
            // The type has to exist before properties can be registered on it, so this line must
            // stay ahead of both registrations.
            FIN_MatchProcessType = new DynamicObjectType("FIN_MatchProcess", IdViewType, null, DataEntityTypeFlag.None, new DataEntityTypeAttribute() { Alias = "T_AP_MatchProcess" });
            FIDProperty = FIN_MatchProcessType.RegisterSimpleProperty("FID", typeof(Int64), null, false, new SimplePropertyAttribute() { Alias = "FID" });
            FMatchInfoProperty = FIN_MatchProcessType.RegisterSimpleProperty("FMatchInfo", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FMatchInfo" });

        }

        public FIN_MatchProcess(DynamicObject obj)
            : base(obj)
        {
        }

        public FIN_MatchProcess(IDynamicFormModel model, DynamicObject dataEntity)
            : base(model, dataEntity)
        {
        }


        #endregion

        #region Methods

        /// <summary>
        /// A null DynamicObject converts to null rather than to a wrapper around nothing; any other
        /// object gets a new view.
        /// </summary>
        public static implicit operator FIN_MatchProcess(DynamicObject obj)
        {
            return obj == null
                ? null
                : new FIN_MatchProcess(obj);
        }

        #endregion

        public long FID
        {
            // The stored value is unboxed directly to long, so the property must hold a boxed
            // Int64.
            get { return (long)FIDProperty.GetValue(this.DataEntity); }
            set { this.SetValue(FIDProperty, "FID", this.DataEntity, value); }
        }

        public string FMatchInfo
        {
            get { return (string)FMatchInfoProperty.GetValue(this.DataEntity); }
            set { this.SetValue(FMatchInfoProperty, "FMatchInfo", this.DataEntity, value); }
        }
    }
}
