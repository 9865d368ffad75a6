/*
 * Lists planned orders in a dynamic form grid and hands the rows the user selects to another view.
 * OnLoad reads BOM ids and user organization ids from the open parameters. When the form is opened
 * from the planned order page, it also reads a set of planned order ids. FillPlnListEntitys then
 * queries rows through a service helper and fills the FEntity grid, keeping only the given planned
 * orders when ids were passed. The refresh button reruns that query, and the filter button shows
 * or hides grid columns from the filter form's column settings. The GetPlnDatas custom event
 * places the selected rows in another view's session.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.CommonFilter;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 计划订单列表查询插件
    /// </summary>
    [Description("计划订单列表查询插件")]
    public class PlnBillListQuery : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// BOM ids from the "BomId" open parameter, passed to the query on every load and refresh.
        /// </summary>
        private List<long> BomIds
        {
            get;
            set;
        }

        /// <summary>
        /// Organization ids from the "UserOrgId" open parameter, the second argument of the query.
        /// </summary>
        private List<long> UserOrgIds
        {
            get;
            set;
        }

        private List<DynamicObject> BomDatas
        {
            get;
            set;
        }

        private Kingdee.BOS.Core.Permission.PermissionAuthResult authPrdResult
        {
            get;
            set;
        }

        /// <summary>
        /// Planned order ids used to narrow the query result. They are set only when the parent
        /// page is PLN_PLANORDER; otherwise they stay null and every returned row is shown.
        /// </summary>
        private List<long> plnIds
        {
            get;
            set;
        }
        /// <summary>
        /// 加载界面
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The as casts yield null instead of throwing when a parameter is missing or has
            // another type.
            BomIds = View.OpenParameter.GetCustomParameter("BomId") as List<long>;
            UserOrgIds = View.OpenParameter.GetCustomParameter("UserOrgId") as List<long>;

            var vBomDatas = new List<DynamicObject>();
            vBomDatas = View.OpenParameter.GetCustomParameter("BomData") as List<DynamicObject>;
            BomDatas = vBomDatas;

            if (View.OpenParameter.ParentPageId == "PLN_PLANORDER")
            {
                plnIds = View.OpenParameter.GetCustomParameter("PlnOrderIds") as List<long>;
            }
            FillPlnListEntitys();
        }

          
        /// <summary>
        /// 工具栏按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbRefresh": //刷新
                    FillPlnListEntitys();
                    break;
                case "tbFilter": //过滤
                    // The callback receives the chosen FilterParameter and uses only its column
                    // visibility; the grid rows are not queried again.
                    MFGBillUtil.ShowFilterForm(View, "PLN_OrderListShow", null, filterResult =>
                    {
                        if (filterResult.ReturnData is Kingdee.BOS.Core.CommonFilter.FilterParameter)
                        {
                            Kingdee.BOS.Core.CommonFilter.FilterParameter filterParam = filterResult.ReturnData as Kingdee.BOS.Core.CommonFilter.FilterParameter;
                            //将过滤界面上隐藏的字段 在下游界面隐藏
                            ShowOrHideField(View, filterParam);
                        }
                    }, "PLN_OrderListShowFilter", ShowType.Default);
                    e.Cancel = true;
                    break;
                case "tbExit":
                    this.View.Close();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 拦截事件
        /// </summary>
        /// <param name="e"></param>
        public override void CustomEvents(CustomEventsArgs e)
        {
            base.CustomEvents(e);
            if (e.EventName == "GetPlnDatas")
            {
                var entityRows = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null);
                // Only rows with IsSelected true are passed on, so an empty list is still sent
                // when nothing is ticked.
                var selectedPlan = entityRows.Where(w => w.GetDynamicValue<bool>("IsSelected", false)).ToList();
                var key = e.Key;
                var targetPlugFormView = this.View.GetView(key);
                // The rows reach the target view through its session under "PlnDatas", so they
                // must be stored before the "IsPlnDatas" event tells that view to read them.
                targetPlugFormView.Session.Add("PlnDatas", selectedPlan);
                var plugIn = targetPlugFormView as IDynamicFormViewService;
                plugIn.CustomEvents(View.PageId, "IsPlnDatas","");
                this.View.SendAynDynamicFormAction(targetPlugFormView);

            }
        }
        /// <summary>
        /// 查询计划订单
        /// </summary>
        private void FillPlnListEntitys()
        {
            IOperationResult bRes = PlnBillListQueryServiceHelper.GetPlnBillListData(this.Context, this.BomIds, this.UserOrgIds);
            var billData = (List<DynamicObject>)bRes.FuncResult;
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection dynamicObjectCollection = this.View.Model.GetEntityDataObject(entity);
            // The rows are removed before the result is checked, so a failed or empty query leaves
            // the grid empty rather than showing stale rows.
            dynamicObjectCollection.Clear();
            if (!bRes.IsSuccess || ListUtils.IsEmpty(billData))
            {
                this.View.UpdateView("FEntity");
                return;
            }
            // All rows are added between BeginIniti and EndIniti, and these two calls must stay
            // paired.
            Model.BeginIniti();
            var seq = 1;
            

            foreach (DynamicObject dataRow in billData)
            {
                
                // With plnIds {10, 12} and returned rows for orders 10, 11 and 12, rows 10 and 12
                // are kept with Seq 1 and 2. Without plnIds, every row is added with the Seq it
                // came with.
                if (!ListUtils.IsEmpty(plnIds))
                {
                    var pln = dataRow.GetDynamicValue<long>("PLNORDERID", 0);
                    if (plnIds.Contains(pln))
                    {
                        dataRow.SetDynamicObjectItemValue("Seq", seq);
                        dynamicObjectCollection.Add(dataRow);
                        seq++;
                    }
                }
                else
                {
                    dynamicObjectCollection.Add(dataRow);
                }
            }

            Model.EndIniti();

            
            this.View.UpdateView("FEntity");
        }


        /// <summary>
        ///  将过滤界面上隐藏的字段 在下游界面隐藏
        /// </summary>
        /// <param name="view"></param>
        /// <param name="filterParam"></param>
        private void ShowOrHideField(IDynamicFormView view, FilterParameter filterParam)
        {
            // A null or empty filter parameter leaves every column as it is.
            if (ObjectUtils.IsNullOrEmpty(filterParam))
            {
                return;
            }
            foreach (Kingdee.BOS.Core.Metadata.FieldElement.Field field in view.BillBusinessInfo.GetFieldList())
            {
                // Header fields are skipped, so only columns of entry entities are toggled.
                if (!(field.Entity is HeadEntity))
                {
                    // An exception for one field is swallowed so the remaining fields are still
                    // processed.
                    try
                    {
                        bool isShow = false;
                        // Keys match case-insensitively. A field with no matching column entry is
                        // hidden, because isShow starts as false.
                        var fields = filterParam.ColumnInfo.FirstOrDefault((ColumnField item) => item.Key.Equals(field.Key, StringComparison.InvariantCultureIgnoreCase));
                        if (!ObjectUtils.IsNullOrEmpty(fields))
                        {
                            isShow = fields.Visible;
                        }
                        var control = view.GetControl(field.Key);
                        if (!ObjectUtils.IsNullOrEmpty(control))
                        {
                            control.Visible = isShow;
                        }

                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }
}
