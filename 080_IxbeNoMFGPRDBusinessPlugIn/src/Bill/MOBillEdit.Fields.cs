/*
 * Holds the per-instance state fields of the production order edit plug-in, plus two helpers.
 * MakeExpandMo opens the product structure form as a floating child page, handing it a BOM
 * selection filter through the view session. BomDynamicObjectType lazily loads the BOM metadata
 * once and caches a narrowed entity type built from it.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PRD.MO;
using System.Collections.Generic;
using System.ComponentModel;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    public partial class MOBillEdit : BaseControlEdit
    {
        private DynamicObjectType _bomDynamicObjectType;
        private int curCursor; //当前修改行行号
        private bool bForceDeleteLFProduct;
        private bool bCancelSyncDataEvent;
        private bool isCancelDataChangedEvent;
        private bool isCreatingLCProduct; //是否正在创建联产品行，默认为false
        private bool isOnInitialize;
        private bool isOpenBill;
        private List<DynamicObject> moDataList;
        private FormBusinessService workCalendarCalcService;
        private bool isBatchFillMaterialOrBom;
        private int currentBatchFillSeq;
        private List<int> splitRowGroup;
        private long lastAuxpropId;
        private LocaleValue forceCloseReason;
        private bool isCopyRow;
        private bool IsBomChUpdateAux; //默认为false
        private DefaultFormBusinessService defaultFormBusinessService;
        private bool _isInvoked;

        private void MakeExpandMo()
        {
            // An empty entry grid stops here with an advisory message, before any filter is built.
            int entryRowCount = ((IDynamicFormModel)View.Model).GetEntryRowCount("FTreeEntity");
            if (entryRowCount <= 0)
            {
                View.ShowErrMessage(ResManager.LoadKDString("请选择一行数据进行生成下级订单！", "015078000014433", SubSystemType.PRD), "", MessageBoxType.Advise);
            }
            else
            {
                // The filter comes from GetSelBomFilter. If ValidateExpandMo rejects it, the
                // method returns without opening anything.
                SelBOMParamByMO selBOMParamByMO = GetSelBomFilter();
                if (!ValidateExpandMo(selBOMParamByMO))
                {
                    return;
                }

                DynamicFormShowParameter formShowParameter = new DynamicFormShowParameter();
                formShowParameter.FormId = "ENG_PRODUCTSTRUCTURE";
                formShowParameter.OpenStyle.ShowType = ShowType.Floating;
                formShowParameter.CustomParams["ShowMode"] = 3.ToString();
                // Setting ParentPageId links the floating form to this bill's page.
                formShowParameter.ParentPageId = View.PageId;
                // The filter object goes into the view session under this key rather than into
                // CustomParams, and it is stored before ShowForm is called.
                View.Session["SelInStockBillParam"] = selBOMParamByMO;
                View.ShowForm(formShowParameter);
            }
        }

        public DynamicObjectType BomDynamicObjectType
        {
            get
            {
                // Metadata is loaded only on first access. Later reads return the cached type.
                if (this._bomDynamicObjectType == null)
                {
                    FormMetadata formMetadata = Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.Load(Context, "ENG_BOM", true) as FormMetadata;
                    // The type is built from a sub-business-info holding only FID, FNUMBER and
                    // FMaterialId, so objects of this type carry just those fields.
                    this._bomDynamicObjectType = formMetadata.BusinessInfo.GetSubBusinessInfo(new List<string> { "FID", "FNUMBER", "FMaterialId" }).GetDynamicObjectType();
                }
                return this._bomDynamicObjectType;
            }
        }
    }
}
