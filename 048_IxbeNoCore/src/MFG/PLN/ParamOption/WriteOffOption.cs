/*
 * Settings for a write-off run: a date range, day offsets before and after it, a policy, two flags
 * and the organizations. It also holds the metadata of the wizard and result forms and the
 * progress compute ID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata;

namespace IxbeNo.Core.MFG.PLN.ParamOption
{
    [Serializable]
    public class WriteOffOption : ICloneable
    {
        /// <summary>
        /// Sets only the two metadata objects and the progress ID. Orgs stays null and the dates
        /// stay at DateTime.MinValue. The DefaultValue attributes are not applied, so
        /// WriteOffPolicy starts at 0 rather than 1.
        /// </summary>
        public WriteOffOption(FormMetadata writeOffWizardMetadata, FormMetadata writeOffResultMetadata, string tmpProgressId)
        {
            this.WriteOffWizardMetadata = writeOffWizardMetadata;
            this.WriteOffResultMetadata = writeOffResultMetadata;
            this.TmpProgressComputeId = tmpProgressId;
        }

        /// <summary>
        /// 取数进度条临时表ID
        /// </summary>
        public string TmpProgressComputeId
        {
            get;
            set;
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartDate
        {
            get;
            set;
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndData
        {
            get;
            set;
        }

        /// <summary>
        ///  勾选，包含未审核的物料单据
        /// </summary> 
        [DefaultValue(false)]
        public Boolean IsCalcUnApprove
        {
            get;
            set;
        }

        /// <summary>
        /// 勾选，核销时将工序计划单内的工序状态修改为“关闭”
        /// </summary>
        [DefaultValue(false)]
        public Boolean IsCloseCalc
        {
            get;
            set;
        }

        /// <summary>
        /// 核销策略
        /// </summary>
        [DefaultValue(1)]
        public int WriteOffPolicy
        {
            get;
            set;
        }

        /// <summary>
        /// 向前N天,默认值为0
        /// </summary>
        [DefaultValue(0)]
        public int ForwardDays
        {
            get;
            set;
        }

        /// <summary>
        /// 向后N天,默认值为0
        /// </summary>
        [DefaultValue(0)]
        public int BackwardDays
        {
            get;
            set;
        }

        /// <summary>
        /// 执行核销的组织
        /// </summary>
        public List<Int64> Orgs
        {
            get;
            set;
        }


        /// <summary>
        /// Has a private setter, so it is set only through the constructor or copied by Clone.
        /// </summary>
        public FormMetadata WriteOffWizardMetadata
        {
            get;
            private set;
        }

        public FormMetadata WriteOffResultMetadata
        {
            get;
            set;
        }


        /// <summary>
        /// MemberwiseClone copies every property as it stands, so the clone shares the same Orgs
        /// list and metadata objects with the original. Adding an organization to one therefore
        /// shows in the other.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
