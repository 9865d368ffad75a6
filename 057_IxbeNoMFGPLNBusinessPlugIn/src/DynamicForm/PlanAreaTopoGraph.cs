/*
 * Draws a plan-area topology graph in a workflow chart control, with an optional list of plan
 * areas for choosing or unlocking. An option object from the parent form's session
 * "FormInputParam" drives the form. Its flags decide whether the list panel shows, which toolbar
 * buttons appear, and whether checking a row recalculates locks. Before binding, the list is
 * loaded and the chart width shrinks by the panel width, and the chart size is stored so the graph
 * can be redrawn after unlocking. After binding, the rows that are not locked are recorded as the
 * initial unlocked set. DataChange_IsSelect uses that set when a selection is cleared.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PLN;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 计划区拓扑图
    /// </summary>
    public class PlanAreaTopoGraph : AbstractDynamicFormPlugIn
    {


        /// <summary>
        /// 传入的参数
        /// </summary>
        private ShowPlanAreaGraphOption showOption;

        //画布高度
        int _viewH = 0;
        //画布宽度
        int _viewW = 0;

        /// <summary>
        /// 本次查询设为初始未解锁的计划区清单
        /// </summary>
        private List<long> initialUnlockPlanAreaIds = new List<long>();

        /// <summary>
        /// 界面绑定数据前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // showOption is used later without a null check, so the parent must store a
            // ShowPlanAreaGraphOption under this key.
            showOption = MFGBillUtil.GetParentFormSession<object>(this.View, "FormInputParam") as ShowPlanAreaGraphOption;
            //获取可查看的范围获取工作区域信息
            int viewH = Convert.ToInt32(this.View.LayoutInfo.Appearances[0].Height.ToString());
            int viewW = Convert.ToInt32(this.View.LayoutInfo.Appearances[0].Width.ToString());
            if (showOption.IsShowList)
            {
                this.GetPlanAreaList(showOption);
                // The chart gets only the width left beside the list, so a 1200-wide layout with a
                // 300-wide panel draws at 900.
                viewW -= Convert.ToInt32(this.View.GetControl<Container>("FListPanel").ControlAppearance.Width.ToString());
            }
            else
            {
                this.View.GetControl<Container>("FListPanel").Visible = false;
            }

            // The size is kept so ButtonClick_UnLockPA can redraw the graph at the same size.
            _viewH = viewH;
            _viewW = viewW;
            this.SendDataToFlowDesigner(viewH, viewW, showOption);
        }

        /// <summary>
        /// 界面绑定数据后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            //业务规则处理锁定逻辑
            if (showOption.IsShowList)
            {
                // LockEntityInfo locks the FIsSelect cells of locked rows before the snapshot of
                // unlocked rows is taken.
                this.LockEntityInfo();
                // The snapshot is rebuilt on each bind and holds every row whose FIsLock is false
                // at this point.
                this.initialUnlockPlanAreaIds.Clear();
                for (int iRow = 0; iRow < this.View.Model.GetEntryRowCount("FEntity"); iRow++)
                {
                    if (!MFGBillUtil.GetValue<bool>(this.View.Model, "FIsLock", iRow))
                    {
                        this.initialUnlockPlanAreaIds.Add(MFGBillUtil.GetValue<long>(this.View.Model, "FPlanAreaId", iRow));
                    }
                }
            }
        }

        /// <summary>
        /// 单据体按钮栏点击后事件
        /// </summary>
        public override void AfterEntryBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterEntryBarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbReturnData":
                    this.ButtonClick_ReturnData();
                    break;
                case "tbReleasePA":
                    this.ButtonClick_UnLockPA();
                    break;
            }
        }

        /// <summary>
        /// 自定义事件
        /// </summary>
        /// <param name="e"></param>
        public override void CustomEvents(CustomEventsArgs e)
        {
            base.CustomEvents(e);
            switch (e.EventName)
            {
                case "NodeDoubleClick":
                    // The event args are read as an int key-value pair, and only the key is used
                    // as the plan-area id.
                    var result = KDObjectConverter.DeserializeObject<KeyValuePair<int, int>>(e.EventArgs);
                    int id = Convert.ToInt32(result.Key);
                    this.ShowPlanAera(id);
                    break;
            }
        }

        /// <summary>
        /// 数据改变事件
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                case "FIsSelect":
                    // Lock recalculation runs only in selection mode, which is the mode that shows
                    // the return button.
                    if (this.showOption.IsShowCanRunInfo)
                    {
                        this.DataChange_IsSelect(e.Row);
                    }
                    break;
            }
        }

        #region 私有方法

        /// <summary>
        /// 数据变化－是否
        /// </summary>
        /// <param name="iRow"></param>
        protected void DataChange_IsSelect(int iRow)
        {
            //根据DataChange事件通知对象，处理POPUPFORM锁定情况
            Entity entityEntry = this.View.BillBusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection dyOCEntry = this.View.Model.GetEntityDataObject(entityEntry);
            long planeAreaId = MFGBillUtil.GetValue<long>(this.View.Model, "FPlanAreaId", iRow);
            bool isSelect = MFGBillUtil.GetValue<bool>(this.View.Model, "FIsSelect", iRow);
            //选择的计划区
            var lstPlanAreaId = dyOCEntry.Where(c => Convert.ToBoolean(c["FCheckBox"])).Select(c => Convert.ToInt64(c["PlanAreaId_Id"])).ToList<long>();
            //根据选中的计划区获取下层计划区
            List<long> childPlanAreas = PlanAreaServiceHelper.GetLowerPlanAreas(this.Context, lstPlanAreaId);
            //取消勾选时，锁定其下层计划区中不是初始未锁定的计划区
            if (!isSelect)
            {
                // Clearing a check locks that row's lower areas, except those unlocked at load.
                // Locking comes before the unlock step so shared children stay open: if A and B
                // share child C and A is cleared, C is locked and then unlocked again because B's
                // lower areas include C.
                List<long> lockPlanAreas = PlanAreaServiceHelper.GetLowerPlanAreas(this.Context, new List<long>() { planeAreaId });
                var entryData2Lock = dyOCEntry.Where(c => lockPlanAreas.Contains(Convert.ToInt64(c["PlanAreaId_Id"])) && !this.initialUnlockPlanAreaIds.Contains(Convert.ToInt64(c["PlanAreaId_Id"]))).ToList();
                entryData2Lock.ForEach(o => o["IsLock"] = true);
            }

            var entryData2Unlock = dyOCEntry.Where(c => childPlanAreas.Contains(Convert.ToInt64(c["PlanAreaId_Id"]))).ToList();
            entryData2Unlock.ForEach(o => o["IsLock"] = false);
            //按锁定状态设置勾选字段
            for (int indexRow = 0; indexRow < this.View.Model.GetEntryRowCount("FEntity"); indexRow++)
            {
                // 锁定子级计划区不可编辑
                bool isLocked = MFGBillUtil.GetValue<bool>(this.View.Model, "FIsLock", indexRow);
                if (isLocked)
                {
                    // A locked row also has its selection cleared, so a check cannot stay on a row
                    // the user can no longer edit.
                    MFGBillUtil.LockField(this.View, "FIsSelect", false, indexRow);//锁定
                    this.View.Model.SetValue("FIsSelect", false, indexRow);
                }
                else
                {
                    MFGBillUtil.LockField(this.View, "FIsSelect", true, indexRow);//解锁
                }
            }
        }

        /// <summary>
        /// Hides the unlock and return buttons according to the option flags, and locks FIsSelect
        /// on locked rows. It never unlocks a cell.
        /// </summary>
        protected void LockEntityInfo()
        {
            if (!showOption.IsShowByLockInfo)
            {
                var toolBarItem = View.GetBarItem("FEntity", "tbReleasePA");
                if (toolBarItem != null)
                    toolBarItem.Visible = false;
            }
            if (!showOption.IsShowCanRunInfo)
            {
                var toolBarItem = View.GetBarItem("FEntity", "tbReturnData");
                if (toolBarItem != null)
                    toolBarItem.Visible = false;
            }

            for (int iRow = 0; iRow < this.View.Model.GetEntryRowCount("FEntity"); iRow++)
            {
                if (MFGBillUtil.GetValue<bool>(this.View.Model, "FIsLock", iRow))
                {
                    MFGBillUtil.LockField(this.View, "FIsSelect", false, iRow);//锁定
                }
            }
        }

        /// <summary>
        /// 返回选择结果
        /// </summary>
        protected void ButtonClick_ReturnData()
        {
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection dyOC = this.View.Model.GetEntityDataObject(entity);
            // Direct casts are used, and the query runs only when ToList is called on the next
            // line.
            var lstPlanAreaId = dyOC.Where(item => (bool)item["FCheckBox"]).Select(item => (long)item["PlanAreaId_Id"]);
            // The parent receives the ids of the checked plan areas, and then this form closes.
            this.View.ReturnToParentWindow(lstPlanAreaId.ToList());
            this.View.Close();
        }

        /// <summary>
        /// 执行解锁操作
        /// </summary>
        protected void ButtonClick_UnLockPA()
        {
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection dyOC = this.View.Model.GetEntityDataObject(entity);
            var lstPlanAreaId = dyOC.Where(item => (bool)item["FCheckBox"]).Select(item => (long)item["PlanAreaId_Id"]).ToList();
            // With no checked rows, the service is not called.
            if (ListUtils.IsEmpty(lstPlanAreaId))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请选操要解锁的计划区。", "015098000002921", SubSystemType.MFG));
                return;
            }
            PlanAreaServiceHelper.UnLockPlanArea(this.Context, lstPlanAreaId);
            //刷新界面,避免再次解锁
            foreach (var item in dyOC)
            {
                if ((bool)item["FCheckBox"])
                {
                    // Unlocked rows are unchecked and marked IsLock, so LockEntityInfo below
                    // disables their check cells and they cannot be submitted again.
                    item["FCheckBox"] = false;
                    item["IsLock"] = true;
                }
            }
            this.View.UpdateView("FEntity"); //界面刷新
            this.LockEntityInfo();
            this.View.ShowMessage(ResManager.LoadKDString("已成功解锁计划区。", "015098000002922", SubSystemType.MFG));
            // The graph is redrawn at the stored size so it reflects the new lock state.
            this.SendDataToFlowDesigner(this._viewH, this._viewW, showOption);//重绘流程图
        }

        /// <summary>
        /// 显示计划区详细
        /// </summary>
        private void ShowPlanAera(int id)
        {
            // An id of 0 from a node has no plan area to open.
            if (id == 0)
            {
                return;
            }
            BillShowParameter param = new BillShowParameter();
            param.FormId = "PLN_PLANAREA";
            param.ParentPageId = this.View.PageId;
            param.MultiSelect = false;
            param.Status = OperationStatus.VIEW;//BOS的状态机设置为了查看态，避免编辑后保存操作
            param.PKey = id.ToString();
            this.View.ShowForm(param);
        }

        /// <summary>
        /// 获取计划区列表
        /// </summary>
        private void GetPlanAreaList(ShowPlanAreaGraphOption option)
        {
            //数据变更前调用
            Model.BeginIniti();
            // Only audited plan areas with normal forbid status are requested.
            var result = PlanAreaServiceHelper.GetPlanWorkshopList(this.Context, option, BOSEnums.Enu_BillStatus.Audited, BOSEnums.Enu_ForbidStatus.Normal);

            List<DynamicObject> lstPlanAreaData = (List<DynamicObject>)result.FuncResult;

            Entity entity = Model.BillBusinessInfo.GetEntryEntity("FEntity");

            // An empty or null result leaves the existing rows in place.
            if (lstPlanAreaData != null && lstPlanAreaData.Count > 0)
            {
                Model.GetEntityDataObject(entity).Clear();
                foreach (var data in lstPlanAreaData)
                {
                    Model.GetEntityDataObject(entity).Add(data);
                }
            }
            //数据变更完成后调用
            View.Model.EndIniti();
            //界面刷新
            View.UpdateView("FEntity");
            //界面定位
            View.SetEntityFocusRow("FEntity", 0);
        }

        /// <summary>
        /// 获取计划区拓扑图数据并设置到流程图控件
        /// </summary>
        private void SendDataToFlowDesigner(int viewH, int viewW, ShowPlanAreaGraphOption option)
        {
            WorkflowChartMetaData metaData = new WorkflowChartMetaData();

            // The graph XML is built by the service for the given canvas size and options.
            var result = PlanAreaServiceHelper.GetPWSTopoGraphXml(this.Context, viewH, viewW, option);
            if (!result.IsSuccess)
            {
                // On failure the chart is left unchanged and only this message is shown.
                View.ShowMessage(ResManager.LoadKDString("无已审核未禁用的计划区或计划区关系结构不正确.", "015098000002923", SubSystemType.MFG));
                return;
            }
            string data = (string)result.FuncResult;
            XmlDocument xmlDoc = new XmlDocument();
            // LoadXml throws an XmlException on malformed text. InnerXml then re-serialises the
            // parsed document for the chart control.
            xmlDoc.LoadXml(data);

            metaData.DesignerXml = xmlDoc.InnerXml;
            ((WorkflowChart)this.View.GetControl("FWorkflowChart")).SetDesignerXml(metaData);
        }

        #endregion
    }
}
