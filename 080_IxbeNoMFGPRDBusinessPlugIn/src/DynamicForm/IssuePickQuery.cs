/*
 * Backs a production material-issue picking form. OnLoad reads the issue notice, production
 * organization, PPBOM rows, stock rows, an internal-pick flag and a summary list from the open
 * parameters, and binds the summary list into the FSUMEntity grid. Toolbar buttons refresh the
 * inventory entries, generate issue information, create the target bill after the quantity checks
 * pass, or open a filter dialog whose column settings show or hide body fields. EntityRowClick
 * stores the grid's selected rows in entrySelectRows, and DataChanged reads them so that ticking
 * FIsSelected on one row ticks every other selected row; isRetValue keeps those programmatic ticks
 * from being handled again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;

using IxbeNo.Core.BD.ServiceArgs;
using Kingdee.BOS.Core.Interaction;
using IxbeNo.MFG.ServiceHelper;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产发料插件
    /// </summary>
    [Description("生产发料插件")]
    public partial class IssuePickQuery : AbstractDynamicFormPlugIn
    {
        #region 私有属性
        /// <summary>
        /// 是否返回值
        /// </summary>
        private bool isRetValue = false;
        /// <summary>
        /// 是否内部领料
        /// </summary>
        private bool interPickMtrl;
        /// <summary>
        /// 齐套性校验明细。
        /// </summary>
        List<DynamicObject> sumPPBOMDatas
        {
            // Filled from the SumPPBomDatas open parameter in OnLoad and passed straight to
            // BindSumEntry.
            get;
            set;
        }
        /// <summary>
        /// 生产BOM列表
        /// </summary>
        private List<DynamicObject> ppbomDatas
        {
            get;
            set;
        }
        /// <summary>
        /// 库存明细列表
        /// </summary>
        private List<DynamicObject> stockDatas
        {
            get;
            set;
        }
        /// <summary>
        /// 生产组织ID
        /// </summary>
        private long prdOrgId
        {
            get;
            set;
        }
        /// <summary>
        /// 源单发料通知单
        /// </summary>
        private DynamicObject issueNoticeData
        {
            get;
            set;
        }
        /// <summary>
        /// 记录分录选中行
        /// </summary>
        private int[] entrySelectRows
        {
            // Written by EntityRowClick for FSUMEntity and read by DataChanged; it stays null
            // until the first click on that grid, and DataChanged checks for that.
            get;
            set;
        }
        #endregion

        #region Events

        /// <summary>
        /// 界面加载
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The `as` casts give null when a parameter is missing or of another type;
            // Convert.ToInt64 and Convert.ToBoolean turn a missing value into 0 and false.
            issueNoticeData = View.OpenParameter.GetCustomParameter("IssueNoticeData") as DynamicObject;
            prdOrgId = Convert.ToInt64(View.OpenParameter.GetCustomParameter("PrdOrgId"));
            ppbomDatas = View.OpenParameter.GetCustomParameter("PPBOMDatas") as List<DynamicObject>;//ppbomDatas
            stockDatas = View.OpenParameter.GetCustomParameter("StockDatas") as List<DynamicObject>;//stockDatas
            interPickMtrl = Convert.ToBoolean(View.OpenParameter.GetCustomParameter("InterPickMtrl"));
            sumPPBOMDatas = View.OpenParameter.GetCustomParameter("SumPPBomDatas") as List<DynamicObject>;
            BindSumEntry(sumPPBOMDatas);
        }

        /// <summary>
        /// 工具栏按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            string message;
            switch (e.BarItemKey)
            {
                case "tbRefresh":
                    {
                        message = string.Empty;
                        // Refresh runs only when RefreashVerify passes; otherwise its message is
                        // shown and the click is cancelled, so the inventory entries keep their
                        // current rows.
                        if (!this.RefreashVerify(out message))
                        {
                            this.View.ShowErrMessage(message);
                            e.Cancel = true;
                            return;
                        }
                        //刷新库存明细列表数据
                        FillInvEntrys();
                    }
                    break;
                case "tbGenerIssueInfo":
                    GenerateIssueMtrlInfos(e);
                    break;
                case "tbPickMtrl":
                    {
                        //校验领料数量
                        DynamicObjectCollection invEntitys = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("InvEntity");
                        // Picking needs inventory rows, which exist only after a refresh has
                        // filled InvEntity.
                        if (invEntitys.IsEmpty())
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("库存明细中没有数据，请先进行刷新操作！", "015078000036379", SubSystemType.MFG));
                            e.Cancel = true;
                            return;
                        }
                        //3.是否有领料数量
                        bool hasData = invEntitys.Any(a =>
                        {
                            // A row without an IssueQty value counts as 0, so rows with IssueQty 0
                            // and 5 pass this check, while 0 and 0 stop the pick.
                            return a.GetDynamicValue<decimal>("IssueQty",0) > 0;
                        });
                        if (!hasData)
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("库存明细中没有任何一行有填入发料数量，无法领料，请检查！", "015078000036380", SubSystemType.MFG));
                            e.Cancel = true;
                            return;
                        }
                        // 判断是否存在 “实发数量大于分配数量” 的记录：   如果存在，则提示不允许生产领料。
                        message = string.Empty;
                        // ValidateQty returns false with a message when an issue quantity breaks
                        // its rule; the bill is generated only after this and both checks above
                        // pass.
                        hasData = ValidateQty(invEntitys, out message);
                        if (!hasData)
                        {
                            this.View.ShowErrMessage(message);
                            e.Cancel = true;
                            return;
                        }
                        //生成单据
                        GenerateTargetFormBill();                       
                    }
                    break;
                case "tbFilter":
                    {
                        //打开表单过滤方案的那个界面
                        MFGBillUtil.ShowFilterForm(this.View, "PRD_IssueMtrl", null, new Action<FormResult>(r =>
                        {
                            if (r.ReturnData is FilterParameter filterParam)
                            {
                                ShowOrHideField(this.View, filterParam);
                            }
                        }), "PRD_IssueMtrlFilter", ShowType.Default);
                        // The click is cancelled because the callback above does all the work for
                        // this button.
                        e.Cancel = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// 关闭前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            base.BeforeClosed(e);
        }

        /// <summary>
        /// 分录行点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            base.EntityRowClick(e);
            #region 齐套性校验勾选数据。
            // Only the summary grid is handled; clicks on other entries just run the base
            // behaviour.
            if (e.Key.EqualsIgnoreCase("FSUMEntity"))
            {
                var selectGridArr = this.View.GetControl<EntryGrid>(e.Key);
                this.entrySelectRows = selectGridArr.GetSelectedRows();
                if (entrySelectRows.Length == 0)
                {
                    return;
                }
                //表头不需要处理
                if (entrySelectRows[0] < 0)
                {
                    return;
                }
                //多选就不特殊处理
                if (entrySelectRows.Length == 1)
                {
                    return;
                }
                //全部勾选
                foreach (int row in entrySelectRows)
                {
                    //把所有勾选上
                    this.View.Model.SetValue("FIsSelected", true, row);
                    // While this flag is set, DataChanged returns at once, so these programmatic
                    // ticks do not spread the selection again; it is cleared after the loop.
                    this.isRetValue = true;
                }
                this.isRetValue = false;
            }
            #endregion
        }

        /// <summary>
        /// 字段变更
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Skips handling while EntityRowClick or this method is ticking rows itself.
            if (this.isRetValue)
            {
                return;
            }

            #region 齐套性校验勾选数据。
            // Only a change to FIsSelected in the summary grid is handled, and only when it turns
            // true; unticking a row never unticks the others.
            if (e.Field.EntityKey.EqualsIgnoreCase("FSUMEntity") && e.Field.Key.EqualsIgnoreCase("FIsSelected"))
            {
                bool isSelected = Convert.ToBoolean(e.NewValue);
                if (isSelected)
                {
                    // Stops here when no row click on FSUMEntity has yet recorded a selection.
                    if (entrySelectRows == null)
                    {
                        return;
                    }
                    if (entrySelectRows.Length == 0)
                    {
                        return;
                    }
                    //表头不用处理
                    if (entrySelectRows[0] < 0)
                    {
                        return;
                    }
                    //多选就不要特殊处理
                    if (entrySelectRows.Length == 1)
                    {
                        return;
                    }
                    foreach (int row in entrySelectRows)
                    {
                        //除了当前行，其它行都跟着勾选上
                        if (row != e.Row)
                        {
                            this.View.Model.SetValue("FIsSelected", true, row);
                            this.isRetValue = true;
                        }
                    }
                }
                // Runs even when the new value is false, so the guard flag never stays set after
                // this handler.
                this.isRetValue = false;
            }
            #endregion
        }

        #endregion

        #region Private

        private void ShowOrHideField(IDynamicFormView view, FilterParameter filterParam)
        {
            // With no filter parameter every field keeps its current visibility.
            if (ObjectUtils.IsNullOrEmpty(filterParam))
            {
                return;
            }
            List<Field> fields = view.BillBusinessInfo.GetFieldList();
            foreach (Field field in fields)
            {
                //单据头部分的不处理
                if (field.Entity is HeadEntity)
                {
                    continue;
                }
                // An exception for one field is caught, so the loop goes on to the remaining
                // fields.
                try
                {
                    bool isVisible = false;
                    // Keys are matched without regard to case; a field that has no entry in
                    // ColumnInfo keeps isVisible false and is therefore hidden.
                    var fd = filterParam.ColumnInfo.FirstOrDefault(item => item.Key.Equals(field.Key, StringComparison.InvariantCultureIgnoreCase));

                    if (!ObjectUtils.IsNullOrEmpty(fd))
                    {
                        isVisible = fd.Visible;
                    }
                    Control control = view.GetControl(field.Key);
                    // A field without a control on this view is skipped.
                    if (!ObjectUtils.IsNullOrEmpty(control))
                    {
                        control.Visible = (isVisible);
                    }
                }
                catch
                {

                }
            }
        }

        #endregion
    }
}
