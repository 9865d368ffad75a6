/*
 * Drives the component grids of the planning platform from its order grid.
 * GetPPBOMDatasByOrderData looks through the given order rows for the first row that is neither a
 * sale order nor a forecast. For a production order or a subcontract requisition it puts that
 * row's entry id in a new query option and passes the form id to FillPPBOMEntrys. If no such row
 * exists, it empties the four lower grids. SetOrderForcus uses the same filter to move the order
 * grid's focus.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst.PCPlatForm.ParamOption;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
    public partial class PCPlatForm : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 根据订单网格数据加载PPBOM数据
        /// </summary>
        /// <param name="entrys"></param>
        private void GetPPBOMDatasByOrderData(DynamicObjectCollection entrys)
        {

            /**
             * 查询表格中存在不属于销售订单、预测单的单据时
             * 取第一行数据，生产订单、委外订单从PPBOM表捞取数据（不含单据头，只要数据行）展示，
             * 否则清空下方各网格。
             */
            IEnumerable<DynamicObject> _result = entrys.Where(w => w.GetDynamicValue<string>("ORDERFORMID_Id", null) != "SAL_SaleOrder" && w.GetDynamicValue<string>("ORDERFORMID_Id", null) != "PLN_FORECAST");
            // Rows whose ORDERFORMID_Id is null also pass the filter, since null differs from both
            // ids.
            if (!_result.IsEmpty())
            {
                // Only the first matching row counts; for rows [sale order, MO entry 101, MO entry
                // 102] this gives PRD_MO and entry 101.
                var _formid = _result.FirstOrDefault().GetDynamicValue<string>("ORDERFORMID_Id", null);
                var _entryid = _result.FirstOrDefault().GetDynamicValue<long>("ORDERENTRYID", 0);
                List<long> entryids = new List<long>();
                entryids.Add(_entryid);
                // The shared option field is replaced before FillPPBOMEntrys is called, so ids
                // from an earlier row never remain in it.
                queryPPBOMOption = new PCPlatQueryPPBOMOption();

                // A form id other than PRD_MO or SUB_SUBREQORDER sets no ids and leaves the grids
                // unchanged.
                if (_formid == "PRD_MO")
                { 
                    queryPPBOMOption.moEntryIds = entryids;
                    this.FillPPBOMEntrys(_formid);
                }
                if (_formid == "SUB_SUBREQORDER")
                {
                    queryPPBOMOption.subEntryIds = entryids;
                    this.FillPPBOMEntrys(_formid);
                    return;
                }

            }
            else
            {
                Entity _entitytop = this.View.BusinessInfo.GetEntity("FPPBOMEntity");
                DynamicObjectCollection _entitytopdata = this.View.Model.GetEntityDataObject(_entitytop);
                // Clearing the data collections does not redraw the grids; the UpdateView calls
                // below do that.
                _entitytopdata.Clear();
                Entity _entity = this.View.BusinessInfo.GetEntity("FINCOMEntity");
                DynamicObjectCollection _entitydata = this.View.Model.GetEntityDataObject(_entity);
                _entitydata.Clear();
                Entity _entity1 = this.View.BusinessInfo.GetEntity("FSHORTAGEEntity");
                DynamicObjectCollection _entitydata1 = this.View.Model.GetEntityDataObject(_entity1);
                _entitydata1.Clear();
                Entity _entity2 = this.View.BusinessInfo.GetEntity("FSHORSUMEntity");
                DynamicObjectCollection _entitydata2 = this.View.Model.GetEntityDataObject(_entity2);
                _entitydata2.Clear();
                this.View.UpdateView("FPPBOMEntity");
                this.View.UpdateView("FINCOMEntity");
                this.View.UpdateView("FSHORTAGEEntity");
                this.View.UpdateView("FSHORSUMEntity");
            }

        }
        /// <summary>
        /// 默认焦点行：定位到第一行不是销售订单、预测单的订单数据
        /// </summary>
        private void SetOrderForcus()
        {
            Entity _entity = this.View.BusinessInfo.GetEntity("FOrderEntity");
            DynamicObjectCollection _entitydatas = this.View.Model.GetEntityDataObject(_entity);
            IEnumerable<DynamicObject> _result = _entitydatas.Where(w => w.GetDynamicValue<string>("ORDERFORMID_Id", null) != "SAL_SaleOrder" && w.GetDynamicValue<string>("ORDERFORMID_Id", null) != "PLN_FORECAST");
            if (!_result.IsEmpty())
            {            
                // IndexOf counts across the whole grid, not the filtered rows; if rows 0 and 1 are
                // sale orders, focus goes to row 2.
                int indexrow = _entitydatas.IndexOf(_result.FirstOrDefault());
                this.View.SetEntityFocusRow("FOrderEntity", indexrow);              
            }
        }
    }
}
