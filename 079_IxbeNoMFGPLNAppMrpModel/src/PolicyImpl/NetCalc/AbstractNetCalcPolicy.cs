/*
 * Base for MRP net-calculation policies. During data-policy initialization it loads the policy's
 * field-mapping data and turns it into field map handles. Subclasses state through CallStyle which
 * of the four first, middle or last execution modes they run in.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.MFG.PLN.App.MrpModel.Util;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc
{
    public abstract class AbstractNetCalcPolicy : AbstractMrpDataPolicy {
        public enum Enu_NetCalcPolicyCallStyle {
            /// <summary>
            /// 首控单个执行模式
            /// </summary>
            KdFirstSingleExecutionMode,
            /// <summary>
            /// 中控批量执行模式
            /// </summary>
            KdMiddleBatchExecutionMode,
            /// <summary>
            /// 尾控单个执行模式
            /// </summary>
            KdLastSingleExecutionMode,
            /// <summary>
            /// 尾控批量执行模式
            /// </summary>
            KdLastBatchExecutionMode
        }

        /// <summary>
        /// Each subclass must report one of the four modes.
        /// </summary>
        public abstract Enu_NetCalcPolicyCallStyle CallStyle { get; }

        protected DynamicObject FieldMapDataObject {
            get;
            set;
        }

        protected List<FieldMapHandle> FieldMapHandles {
            get;
            set;
        }

        public MrpDemandDimContext MrpDemandDimContext {
            get;
            set;
        }

        /// <summary>
        /// The data must be loaded first, because CreateFieldMapHandle receives it as its argument.
        /// </summary>
        protected override void OnInitializeDataPolicy() {
            this.FieldMapDataObject = base.LoadDataPolicyData();
            this.FieldMapHandles = this.CreateFieldMapHandle(this.FieldMapDataObject);
        }

        /// <summary>
        /// The base returns null for every name. Subclasses override it to supply values.
        /// </summary>
        protected virtual Object GetDynamicFieldValue(string name, DynamicObject dataEntity) {
            return null;
        }

        protected virtual List<FieldMapHandle> CreateFieldMapHandle(DynamicObject fieldMapDataObject) {
            // Handles are built by the shared utility with the current Context and false as its
            // flag.
            return MrpDataPolicyUtil.GetFieldMappingHandle(this.Context, fieldMapDataObject, false);
        }
    }
}
