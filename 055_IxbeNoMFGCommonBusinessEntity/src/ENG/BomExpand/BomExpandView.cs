/*
 * Wraps a BOM expansion trial-calculation data entity in a typed view. Scalar properties read and
 * write fields of the wrapped DynamicObject through static DynamicProperty descriptors. Three
 * detail lists (options, results, sources) are exposed as model-aware collections that are built
 * lazily on first access and then cached. Every setter except FFormId's goes through the inherited
 * SetValue, passing both the descriptor and a field key such as "FBillNo". Views come from either
 * constructor or from the implicit conversion of a DynamicObject, which returns null for null
 * input.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.Data;

namespace IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand
{
    /// <summary>
    /// 业务对象视图 - BomExpandView
    /// </summary>
    public partial class BomExpandView : IdView
    {
        /// <summary>
        /// Type descriptors for the main entity and for its related base data, entry and sub-entity
        /// types; being static, they are shared by every view instance rather than held per object.
        /// </summary>
        protected static readonly DynamicObjectType BomExpandViewType;
        protected static readonly DynamicObjectType ASSISTANTDATAENTRYSELECTType;
        protected static readonly DynamicObjectType BD_AuxPty_SelectType;
        protected static readonly DynamicObjectType BD_BUYERType;
        protected static readonly DynamicObjectType BD_DepartmentType;
        protected static readonly DynamicObjectType BD_FLEXSITEMDETAILVType;
        protected static readonly DynamicObjectType BD_FLEXVALUESDETAILType;
        protected static readonly DynamicObjectType BD_MATERIALCATEGORYType;
        protected static readonly DynamicObjectType BD_StockType;
        protected static readonly DynamicObjectType BD_SupplierType;
        protected static readonly DynamicObjectType BD_UNITType;
        protected static readonly DynamicObjectType BomExpandOptionType;
        protected static readonly DynamicObjectType BomExpandResultType;
        protected static readonly DynamicObjectType BomExpandSourceType;
        protected static readonly DynamicObjectType BOS_FLEXVALUEType;
        protected static readonly DynamicObjectType ENG_BOMType;
        protected static readonly DynamicObjectType ENG_PROCESSType;
        protected static readonly DynamicObjectType FLEXVALUESENTRYType;
        protected static readonly DynamicObjectType ItemType;
        protected static readonly DynamicObjectType MATERIALType;
        protected static readonly DynamicObjectType MaterialAuxPtyType;
        protected static readonly DynamicObjectType MaterialBaseType;
        protected static readonly DynamicObjectType MaterialPlanType;
        protected static readonly DynamicObjectType MaterialProduceType;
        protected static readonly DynamicObjectType MaterialPurchaseType;
        protected static readonly DynamicObjectType MaterialQMType;
        protected static readonly DynamicObjectType MaterialSaleType;
        protected static readonly DynamicObjectType MaterialStockType;
        protected static readonly DynamicObjectType NeedTypeBillType;
        protected static readonly DynamicObjectType ORG_OrganizationsType;
        protected static readonly DynamicObjectType OrganizationType;
        protected static readonly DynamicObjectType PLN_MANUFACTUREPOLICYType;
        protected static readonly DynamicObjectType StockFlexItemType;
        protected static readonly DynamicObjectType SUPPLYMANAGEType;
        protected static readonly DynamicObjectType SUPPLYMANAGEENTRYType;
        protected static readonly DynamicObjectType UNITType;
        protected static readonly DynamicObjectType UNITCONVERTRATEType;
        protected static readonly DynamicObjectType WorkCalType;
        /// <summary>
        /// Static property descriptors used by the accessors below to get and set values on
        /// DataEntity; each list descriptor is paired with a private field that caches its wrapper
        /// per instance.
        /// </summary>
        public static readonly DynamicProperty AlgorithmCostProperty;
        public static readonly DynamicProperty BillNoProperty;
        public static readonly DynamicProperty BomExpandIdProperty;
        public static readonly DynamicProperty BomExpandOptionListProperty;
        /// <summary>
        /// Stays null until BomExpandOptionList is first read, then holds the same wrapper for the
        /// life of this view; the two result and source fields below follow the same pattern.
        /// </summary>
        private DynamicObjectViewCollection<BomExpandView.BomExpandOption> _BomExpandOptionList;
        public static readonly DynamicProperty BomExpandResultListProperty;
        private DynamicObjectViewCollection<BomExpandView.BomExpandResult> _BomExpandResultList;
        public static readonly DynamicProperty BomExpandSourceListProperty;
        private DynamicObjectViewCollection<BomExpandView.BomExpandSource> _BomExpandSourceList;
        public static readonly DynamicProperty FFormIdProperty;
        public static readonly DynamicProperty IsShowSubMtrlProperty;
        public static readonly DynamicProperty UseOrgIdProperty;
        public static readonly DynamicProperty UseOrgId_IdProperty;

        /// <summary>
        /// Wraps the entity alone; no form model is supplied here, yet the list getters pass
        /// this.Model into their wrappers.
        /// </summary>
        public BomExpandView(DynamicObject obj)
            : base(obj)
        {
        }

        /// <summary>
        /// Binds the view to a form model as well as the entity; the list getters hand that model
        /// to each collection wrapper they build.
        /// </summary>
        public BomExpandView(IDynamicFormModel model, DynamicObject dataEntity)
            : base(model, dataEntity)
        {
        }

        public static implicit operator BomExpandView(DynamicObject obj)
        {
            // A null entity converts to a null view instead of throwing; any other entity gets a
            // new wrapper on every conversion, so two conversions of the same object are distinct
            // view instances.
            if (obj != null)
            {
                return new BomExpandView(obj);
            }
            return null;
        }

        /// <summary>
        /// 算法成本
        /// </summary>
        public long AlgorithmCost
        {
            get
            {
                // The unboxing cast needs a boxed long: a stored null throws
                // NullReferenceException, and a boxed int or other type throws
                // InvalidCastException.
                return (long)BomExpandView.AlgorithmCostProperty.GetValue(this.DataEntity);
            }
            set
            {
                // Passes the field key "FAlgorithmCost" along with the descriptor, so the
                // inherited SetValue receives both the property and the form field it belongs to.
                this.SetValue(BomExpandView.AlgorithmCostProperty, "FAlgorithmCost", this.DataEntity, value);
            }
        }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string BillNo
        {
            get
            {
                return (string)BomExpandView.BillNoProperty.GetValue(this.DataEntity);
            }
            set
            {
                this.SetValue(BomExpandView.BillNoProperty, "FBillNo", this.DataEntity, value);
            }
        }

        /// <summary>
        /// 内码
        /// </summary>
        public string BomExpandId
        {
            get
            {
                return (string)BomExpandView.BomExpandIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                this.SetValue(BomExpandView.BomExpandIdProperty, "FBomExpandId", this.DataEntity, value);
            }
        }
        /// <summary>
        /// 用料表试算选项明细
        /// </summary>
        public DynamicObjectViewCollection<BomExpandView.BomExpandOption> BomExpandOptionList
        {
            get
            {
                // On the first read the cache is null, so ?? builds a wrapper over the model, the
                // entry key "FBomOption" and the collection read from DataEntity. Every later read
                // skips construction and returns that stored wrapper.
                _BomExpandOptionList = _BomExpandOptionList ?? new DynamicObjectViewCollection4Model<BomExpandView.BomExpandOption>(this.Model, "FBomOption", (DynamicObjectCollection)BomExpandView.BomExpandOptionListProperty.GetValue(this.DataEntity));
                return _BomExpandOptionList;
            }
        }
        /// <summary>
        /// 用料表试算过程明细
        /// </summary>
        public DynamicObjectViewCollection<BomExpandView.BomExpandResult> BomExpandResultList
        {
            get
            {
                // Same lazy caching as the option list, keyed by "FBomResult"; the collection
                // object read on first access is the one every later read sees.
                _BomExpandResultList = _BomExpandResultList ?? new DynamicObjectViewCollection4Model<BomExpandView.BomExpandResult>(this.Model, "FBomResult", (DynamicObjectCollection)BomExpandView.BomExpandResultListProperty.GetValue(this.DataEntity));
                return _BomExpandResultList;
            }
        }
        /// <summary>
        /// 试算资料明细
        /// </summary>
        public DynamicObjectViewCollection<BomExpandView.BomExpandSource> BomExpandSourceList
        {
            get
            {
                // Same lazy caching, keyed by "FBomSource".
                _BomExpandSourceList = _BomExpandSourceList ?? new DynamicObjectViewCollection4Model<BomExpandView.BomExpandSource>(this.Model, "FBomSource", (DynamicObjectCollection)BomExpandView.BomExpandSourceListProperty.GetValue(this.DataEntity));
                return _BomExpandSourceList;
            }
        }
        /// <summary>
        /// 表单标识
        /// </summary>
        public string FFormId
        {
            get
            {
                return (string)BomExpandView.FFormIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                // Writes straight through the property descriptor, without the field key and the
                // inherited SetValue that the other setters use.
                BomExpandView.FFormIdProperty.SetValue(this.DataEntity, value);
            }
        }
        /// <summary>
        /// 显示替代行
        /// </summary>
        public bool IsShowSubMtrl
        {
            get
            {
                // Unboxing requires a stored boxed bool; a null value throws
                // NullReferenceException.
                return (bool)BomExpandView.IsShowSubMtrlProperty.GetValue(this.DataEntity);
            }
            set
            {
                this.SetValue(BomExpandView.IsShowSubMtrlProperty, "FIsShowSubMtrl", this.DataEntity, value);
            }
        }
        /// <summary>
        /// 使用方组织
        /// </summary>
        public BomExpandView.Organization UseOrgId
        {
            get
            {
                // Read-only: the reference object is read as a DynamicObject and then cast to the
                // nested Organization type; only the id property below has a setter.
                return (BomExpandView.Organization)(DynamicObject)BomExpandView.UseOrgIdProperty.GetValue(this.DataEntity);
            }
        }

        /// <summary>
        /// 使用方组织
        /// </summary>
        public long UseOrgId_Id
        {
            get
            {
                // Holds the numeric id of the use organization, unboxed as long with the same null
                // and type rules as AlgorithmCost.
                return (long)BomExpandView.UseOrgId_IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                // Writes the id under the field key "FUseOrgId" through the inherited SetValue,
                // like the other keyed setters.
                this.SetValue(BomExpandView.UseOrgId_IdProperty, "FUseOrgId", this.DataEntity, value);
            }
        }
    }
}
