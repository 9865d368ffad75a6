/*
 * Builds a new adjustment bill data object from the BOM bill that belongs to a parent bill. The
 * static factory picks a concrete policy by the parent's form ID, and the constructor picks the
 * BOM form ID with the same three-way test, so the two choices stay paired.
 * CreatePPbomAdjDataByParentInfo loads the BOM through GetPPBomDataByParentInfo, which caches it
 * on the instance. The subclass then copies head and entry data, and reference fields are loaded
 * last. Subclasses supply the BOM bill ID and both mapping steps.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.ServiceHelper.PLN;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.CascadeAdjust.PPBomDataPolicy
{
    public abstract class AbstractPPBomDatapolicy
    {
        /// <summary>
        /// 调整单父单据信息
        /// </summary>
        public OriBillInfo ParenttInfo { get; private set; }
        public Context _ctx { get; private set; }
        public BusinessInfo PPBomAdjBusinessInfo { get; private set; }

        /// <summary>
        /// Cache set by GetPPBomDataByParentInfo; while it stays null, each call loads again.
        /// </summary>
        private DynamicObject PPBomData { get; set; }
        public string PPBomFormId { get; private set; }
        /// <param name="ctx"></param>
        /// <param name="ppbomAdjBusinessInfo"></param>
        /// <param name="parentBillInfo"></param>
        public AbstractPPBomDatapolicy(Context ctx, BusinessInfo ppbomAdjBusinessInfo, OriBillInfo parentBillInfo)
        {
            this.ParenttInfo = parentBillInfo;
            _ctx = ctx;
            this.PPBomAdjBusinessInfo = ppbomAdjBusinessInfo;
            // Form IDs are compared without regard to case, and any ID other than these two falls
            // through to PLN_PLANORDER.
            if (StringUtils.EqualsIgnoreCase(parentBillInfo.FormID, "PRD_MO"))
            {
                this.PPBomFormId = "PRD_PPBOM";
            }
            else if (StringUtils.EqualsIgnoreCase(parentBillInfo.FormID, "SUB_SUBREQORDER"))
            {
                this.PPBomFormId = "SUB_PPBOM";
            }
            else
            {
                this.PPBomFormId = "PLN_PLANORDER";
            }
        }

        public abstract void MappingHeadData(DynamicObject adjBillData, DynamicObject ppBomData);

        public abstract void MappingEntryData(DynamicObject adjBillData, DynamicObject ppBomData);

        /// <summary>
        /// Returns the primary key of the BOM bill for this parent; the value goes straight into
        /// BusinessDataServiceHelper.Load.
        /// </summary>
        public abstract long GetPPBOMBillId(OriBillInfo parentBillInfo);

        /// <summary>
        /// 根据调整单的父单据信息返回调整单数据
        /// </summary>
        /// <returns></returns>
        public DynamicObject CreatePPbomAdjDataByParentInfo()
        {
            //从父单据BOM取值并映射到调整单，返回调整单单据数据
            return this.PPBomBillDataMapToAdj(this.ParenttInfo);
        }

        /// <summary>
        /// 根据调整单的父单据信息，读取父单据BOM数据
        /// </summary>
        /// <param name="ParenttInfo"></param>
        /// <returns></returns>
        public DynamicObject PPBomBillDataMapToAdj(OriBillInfo ParenttInfo)
        {
            DynamicObject ppBomData = this.GetPPBomDataByParentInfo(this.ParenttInfo);
            DynamicObject adjBillData = new DynamicObject(this.PPBomAdjBusinessInfo.GetDynamicObjectType());
            // With no BOM bill found, the caller gets an empty adjustment object of the right type
            // rather than null, and no mapping or reference loading runs.
            if (ppBomData == null)
            {
                return adjBillData;
            }
            // Head mapping runs before entry mapping, and both write into the object built from
            // the adjustment form's own type.
            this.MappingHeadData(adjBillData, ppBomData);
            this.MappingEntryData(adjBillData, ppBomData);
            // Runs once after both mappings, so the reference fields they set are all loaded in
            // one call.
            DBServiceHelper.LoadReferenceObject(_ctx, new DynamicObject[]
            {
                adjBillData
            }, adjBillData.DynamicObjectType, false);
            return adjBillData;
        }

        /// <summary>
        /// 加载条目货主字段的基础资料属性(EFM表达式框架已经帮忙加载了属性)
        /// </summary>
        /// <param name="efmOption"></param>
        protected virtual void LoadEntityInvProperty(ExtFieldMapOption efmOption)
        {
            // Overridable hook; by default it passes the mapping option and this instance's
            // context to the service helper.
            SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this._ctx, efmOption);
        }
        /// <param name="adjBillData"></param>
        /// <param name="fieldMapVarName"></param>
        /// <returns></returns>
        public ExtFieldMapOption GetExtFieldMapOption(DynamicObject adjBillData, string fieldMapVarName)
        {
            FormOperation operation = (from w in this.PPBomAdjBusinessInfo.GetForm().FormOperations
                                       where StringUtils.EqualsIgnoreCase(w.Operation, fieldMapVarName)
                                       select w).FirstOrDefault<FormOperation>();
            // The option ties each FEntity row's PPBomEntry property to the bill form and entry ID
            // keys, runs the operation named by fieldMapVarName and carries the adjustment data
            // itself.
            return new ExtFieldMapOption
            {
                FormId = "PLN_MTOINVRelease",
                EntryKey = "FEntity",
                EntryProp = "PPBomEntry",
                OperationNumber = fieldMapVarName,
                BillFormIdKey = "FPPBomType_Id",
                BillEntryIdKey = "PPBomEntryId",
                Data = adjBillData
            };
        }

        /// <summary>
        /// 根据父单据BomId拿BOM数据包
        /// </summary>
        /// <param name="parentBillInfo"></param>
        /// <returns></returns>
        public DynamicObject GetPPBomDataByParentInfo(OriBillInfo parentBillInfo)
        {
            // Once a bill has been found, later calls skip the metadata and bill loads.
            if (this.PPBomData != null)
            {
                return this.PPBomData;
            }
            string dynamicObjectTypeName = this.PPBomFormId;
            FormMetadata formMetadata = MetaDataServiceHelper.Load(this._ctx, dynamicObjectTypeName, true) as FormMetadata;
            long ppBOMBillId = this.GetPPBOMBillId(parentBillInfo);
            // Loads by the single ID using the BOM form's own type; if nothing matches,
            // FirstOrDefault leaves the cache null.
            DynamicObject[] srcBillObjs = BusinessDataServiceHelper.Load(this._ctx, new object[] { ppBOMBillId }, formMetadata.BusinessInfo.GetDynamicObjectType());
            this.PPBomData = srcBillObjs.FirstOrDefault<DynamicObject>();
            return this.PPBomData;
        }


        /// <param name="ctx"></param>
        /// <param name="ppbomAdjBusinessInfo"></param>
        /// <param name="parentBillInfo"></param>
        /// <returns></returns>
        public static AbstractPPBomDatapolicy GetPPbomDatapolicy(Context ctx, BusinessInfo ppbomAdjBusinessInfo, OriBillInfo parentBillInfo)
        {
            AbstractPPBomDatapolicy ppbomDatapolicy = null;
            // Same test as the constructor, so each policy's PPBomFormId matches its type: PRD_MO
            // gives PrdPPBomDataPolicy with PRD_PPBOM, SUB_SUBREQORDER gives SubPPBomDataPolicy
            // with SUB_PPBOM, and any other ID gives PLBomDatapolicy with PLN_PLANORDER.
            if (StringUtils.EqualsIgnoreCase(parentBillInfo.FormID, "PRD_MO"))
            {
                ppbomDatapolicy= new PrdPPBomDataPolicy(ctx, ppbomAdjBusinessInfo, parentBillInfo);
            }
            else if (StringUtils.EqualsIgnoreCase(parentBillInfo.FormID, "SUB_SUBREQORDER"))
            {
                ppbomDatapolicy = new SubPPBomDataPolicy(ctx, ppbomAdjBusinessInfo, parentBillInfo);
            }
            else
            {
                ppbomDatapolicy = new PLBomDatapolicy(ctx, ppbomAdjBusinessInfo, parentBillInfo);
            }
            return ppbomDatapolicy;
        }
    }
}
