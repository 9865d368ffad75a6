/*
 * Lets the user search the BOM tree grid for typed text, moving focus to the next matching row and
 * wrapping to the top when the end is reached. It also fills that tree from one of two sources,
 * chosen by a flag, and then refreshes the grid. The fields hold the opening options and view
 * state shared with the rest of the partial class.
 */
#region Using directives

using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.Collections.Generic;

using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.MFG.ENG.Calendar;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.ENG.ParamOption;
#endregion
namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    public partial class ReverseView : AbstractMFGDynamicFormPlugIn
    {
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Only the find button is handled here; every other key goes only to the base handler.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FBtnFind"))
            {
                string value = MFGBillUtil.GetValue<string>(this.View.Model, "FMtlFindText", -1, null, null);
                // Empty or whitespace-only search text leaves the focus where it is.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                {
                    return;
                }
                DynamicObjectCollection dynamicObjectCollection = this.View.Model.GetEntityDataObject(this.GetBomTreeEntity);
                if (ListUtils.IsEmpty<DynamicObject>(dynamicObjectCollection))
                {
                    return;
                }
                // The search starts after the focused row, so repeated clicks step through
                // successive matches.
                int entryCurrentRowIndex = this.View.Model.GetEntryCurrentRowIndex("FBomEntity");
                // With ten rows and row 3 focused, this pass checks rows 4 to 9 and the next pass
                // checks rows 0 to 2. The focused row itself is never tested.
                for (int i = entryCurrentRowIndex + 1; i < dynamicObjectCollection.Count; i++)
                {
                    DynamicObject rowMaterial = dynamicObjectCollection[i].GetDynamicValue<DynamicObject>("BMaterialId", null);
                    string materialNumber = rowMaterial.GetDynamicValue<string>("Number", null);
                    // Matching ignores case and accepts the text inside either the row's display
                    // text or its material number; the first hit takes focus and ends the search.
                    if (dynamicObjectCollection[i].GetDynamicValue<string>("BShowText", null).ToUpper().Contains(value.ToUpper())
                        || materialNumber.ToUpper().Contains(value.ToUpper()))
                    {
                        this.View.SetEntityFocusRow("FBomEntity", i);
                        return;
                    }
                }
                // This wrap-around pass runs only when nothing matched below the focused row.
                for (int j = 0; j < entryCurrentRowIndex; j++)
                {
                    DynamicObject wrapRowMaterial = dynamicObjectCollection[j].GetDynamicValue<DynamicObject>("BMaterialId", null);
                    string wrapMaterialNumber = wrapRowMaterial.GetDynamicValue<string>("Number", null);
                    if (dynamicObjectCollection[j].GetDynamicValue<string>("BShowText", null).ToUpper().Contains(value.ToUpper())
                        || wrapMaterialNumber.ToUpper().Contains(value.ToUpper()))
                    {
                        this.View.SetEntityFocusRow("FBomEntity", j);
                        return;
                    }
                }
            }
        }

        private void FillTreeFactoryMethod()
        {
            // With no operation bills, the tree is left unfilled and the grid is not refreshed.
            if (this.reserveOption.OperationBillInfo.Count <= 0)
            {
                return;
            }
            // The flag chooses whether the tree comes from the bills' production BOM data or from
            // a BOM expansion built from a query option and source rows.
            if (this.isPPbom)
            {
                this.FillTreeByPPBom(this.reserveOption.OperationBillInfo);
            }
            else
            {
                MemBomExpandOption bomQueryOption = this.GetBomQueryOption();
                List<BomForwardSourceDynamicRow> bomExpandSource = this.GetBomExpandSource();
                this.FillTreeByBom(bomQueryOption, bomExpandSource);
            }
            // The grid is refreshed once, after either fill path, so it shows the new rows.
            this.View.UpdateView("FBomEntity");
        }

        private const string orm_DocumentStatus = "FDocumentStatus";
        private ReserveViewOpenOption reserveOption;
        private bool isPPbom;
        private bool isForecastOrSale;
        private WorkCalTreeData workCalTreeData;
        private Entity demandEntity;
        private Entity supplyEntity;
        private Entity bomEntry;
        private FormMetadata bomMetaData;
        private bool isConflict;
        private bool isClickOk;
        private int overReservePermit;
    }
}
