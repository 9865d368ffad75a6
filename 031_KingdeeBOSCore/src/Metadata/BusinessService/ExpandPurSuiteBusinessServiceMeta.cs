/*
 * Business service metadata naming nine fields used when expanding a purchase suite: the parent
 * material, parent BOM and parent row keys, plus the org, material, unit, auxiliary property, row
 * type and quantity keys. Both constructors call InitDefaultValue, so every key starts with the
 * same name its DefaultValue attribute shows.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    [Serializable]
    public class ExpandPurSuiteBusinessServiceMeta : FormBusinessService
    {
        /// <summary>
        /// The parameterless constructor sets ActionId to 168; the other keeps the base service's
        /// value.
        /// </summary>
        [DefaultValue(168)]
        [SimpleProperty]
        public override long ActionId
        {
            get
            {
                return base.ActionId;
            }
            set
            {
                base.ActionId = value;
            }
        }

        [SimpleProperty]
        [DefaultValue("FParentMaterialId")]
        public virtual string FParentMaterialIdKey { get; set; }

        [DefaultValue("FParentBomId")]
        [SimpleProperty]
        public virtual string FParentBomIdKey { get; set; }

        [SimpleProperty]
        [DefaultValue("FParentRowId")]
        public virtual string FParentRowIdKey { get; set; }

        [SimpleProperty]
        [DefaultValue("FOrgId")]
        public virtual string FOrgIdKey { get; set; }

        [SimpleProperty]
        [DefaultValue("FMaterialId")]
        public virtual string FMaterialIdKey { get; set; }

        [SimpleProperty]
        [DefaultValue("FUnitId")]
        public virtual string FUnitIdKey { get; set; }

        [DefaultValue("FAuxPropId")]
        [SimpleProperty]
        public virtual string FAuxPropIdKey { get; set; }

        [SimpleProperty]
        [DefaultValue("FRowType")]
        public virtual string FRowTypeKey { get; set; }

        [DefaultValue("FQty")]
        [SimpleProperty]
        public virtual string FQtyKey { get; set; }

        /// <summary>
        /// Uses the base class's parameterless constructor directly rather than this(null), so
        /// InitDefaultValue runs only once.
        /// </summary>
        public ExpandPurSuiteBusinessServiceMeta()
        {
            ActionId = 168;
            InitDefaultValue();
        }

        /// <summary>
        /// All nine keys are reset to their defaults after the base constructor runs, whatever
        /// baseService holds.
        /// </summary>
        public ExpandPurSuiteBusinessServiceMeta(FormBusinessService baseService)
            : base(baseService)
        {
            InitDefaultValue();
        }

        /// <summary>
        /// DefaultValue attributes assign nothing, so these assignments are what actually give the
        /// keys their names; keep them in step with the attributes.
        /// </summary>
        private void InitDefaultValue()
        {
            FParentMaterialIdKey = "FParentMaterialId";
            FParentBomIdKey = "FParentBomId";
            FParentRowIdKey = "FParentRowId";
            FOrgIdKey = "FOrgId";
            FMaterialIdKey = "FMaterialId";
            FUnitIdKey = "FUnitId";
            FAuxPropIdKey = "FAuxPropId";
            FRowTypeKey = "FRowType";
            FQtyKey = "FQty";
        }
    }
}
