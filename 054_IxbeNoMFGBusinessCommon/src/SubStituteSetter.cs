/*
 * Runs the substitution setup for the selected rows of a dynamic form's entry grid and applies
 * what the user returns from a modal substitution form. SetReplace drives the flow: permission
 * check, selection check, a list of pluggable validators, and gathering the rows of the chosen
 * replace groups into a ReplaceSet. ShowRepForm then passes that set to the modal form through the
 * view session. When the form closes with data, it runs Compare on the set and the
 * ConvertToEntryRow hook. View and Model must be assigned before SetReplace is called, and the
 * virtual hooks let derived classes change each step.
 */
using System;
using MessageType = Kingdee.BOS.Core.DynamicForm.MessageType;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.BusinessEntity.BusinessFlow;

namespace IxbeNo.MFG.BusinessCommon
{
    /// <summary>
    /// 替代设置构建类
    /// </summary>
    public class SubStituteSetter
    {
        /// <summary>
		/// 动态表单视图
		/// </summary>
		public IDynamicFormView View { get; set; }

        /// <summary>
        /// 动态表单模型对象
        /// </summary>
        public IDynamicFormModel Model { get; set; }

        /// <summary>
        /// 分录Key，默认值：FEntity
        /// </summary>
        public string _entryEntityKey = "FEntity";

        /// <summary>
        /// 组中跳层是否允许设置替代件
        /// </summary>
        public bool IsRepSet = false;

        /// <summary>
        /// 单据类型是否是下推单据的回调方法
        /// </summary>
        public Func<int, bool> IsPush = null;

        /// <summary>
        /// 替代设置动态表单插件
        /// </summary>
        public string _subStituteViewPlugIn = "IxbeNo.MFG.ENG.Business.PlugIn.Base.SubStituteView, " + "IxbeNo.MFG.ENG.Business.PlugIn";

        /// <summary>
        /// 获取数据校验操作
        /// </summary>
        protected List<Func<HashSet<int>, DynamicObjectCollection, IOperationResult>> _validateActions = new List<Func<HashSet<int>, DynamicObjectCollection, IOperationResult>>();

        /// <summary>
		/// 设置替代
		/// </summary>
		public virtual void SetReplace()
        {
            //是否具有权限
            if (!this.ValidatePermission())
            {
                // A false permission result ends the command silently; any message must come from
                // the override.
                return;
            }

            //获取当前选中
            var entity = View.BusinessInfo.GetEntryEntity(this._entryEntityKey);
            // Sorting puts the smallest selected index first, so the check below only needs to
            // look at one element.
            var rows = View.GetControl<EntryGrid>(entity.Key).GetSelectedRows().OrderBy(i => i).ToList();
            // No selection, or a negative smallest index, is treated as nothing selected and ends
            // the command without a message.
            if (!rows.Any() || rows.FirstOrDefault() < 0)
            {
                return;
            }
            // The grid indices in rows are used as positions in this collection, both in
            // ValidateSelRow and when filtering by replace group.
            DynamicObjectCollection entryCollection = Model.GetEntityDataObject(entity);
            //校验替代设置是否满足条件
            if (!ValidateSelRow(rows, entryCollection, out HashSet<int> replaceGroup))
            {
                // ValidateSelRow has already shown any message, so the command just stops here.
                return;
            }
            /*执行数据校验*/
            this.LoadReplaceSetValidation(_validateActions);
            //错误提示集合
            OperateResultCollection errorMessages = new OperateResultCollection();
            //依次执行替代设置数据校验
            _validateActions.ForEach(x =>
            {
                // Each validator gets the whole replace-group set and the full entry collection.
                // Rows in the same group that the user did not select are therefore checked too.
                IOperationResult validateResult = x.Invoke(replaceGroup, entryCollection);
                // Failed results have all their messages merged, so the user sees every problem
                // from every validator at once.
                if (!validateResult.IsSuccess)
                {
                    validateResult.OperateResult.ToList().ForEach(or =>
                    {
                        errorMessages.Add(or);
                    });
                }
            });
            //校验错误提示
            if (errorMessages.Any())
            {
                // Two or more messages go to the batch result view, which can point at rows.
                // Exactly one message is shown as a plain error box.
                if (errorMessages.Count > 1)
                {
                    View.ShowOperateResult(errorMessages, "BOS_BatchTips");
                }
                else
                {
                    View.ShowErrMessage("", errorMessages[0].Message);
                }
                // Any validation message blocks the form from opening.
                return;
            }
            /*END*/
            //获取选择行以视图格式表示的替代设置数据
            //先读取视图界面的替代设置数据，转换为界面展示格式
            List<DynamicObject> replaceData = entryCollection.Where(x => replaceGroup.Contains(x.GetDynamicObjectItemValue("ReplaceGroup", 0))).ToList();
            //将界面展示的替代设置数据转换为业务类准备好的标准替代格式数据
            ConvertToStdRepFormat(replaceData);
            //创建替代设置模型：ReplaceSet
            ReplaceSet replaceSet = new ReplaceSet(rows, replaceData);
            //构建动态表单参数，并弹出替代设置界面插件
            ShowRepForm(replaceSet);
        }

        /// <summary>
        /// 获取替代设置数据校验项
        /// </summary>
        public virtual void LoadReplaceSetValidation(List<Func<HashSet<int>, DynamicObjectCollection, IOperationResult>> validateActions)
        {
            //清除校验操作列表
            _validateActions.Clear();
            //添加校验操作执行方法
            _validateActions.Add(this.ValidateErpCls);
        }

        /// <summary>
        /// 是否有权限操作
        /// </summary>
        protected virtual bool ValidatePermission()
        {
            // The default allows every user; derived classes override this to add a real check.
            return true;
        }

        /// <summary>
        /// 校验替代设置选中行
        /// </summary>
        /// <param name="entryRowSet">选中行</param>
        /// <param name="EntryCollection">分录行集合</param>
        /// <param name="replaceGroup">替代设置选中的行指向的替代组</param>
        /// <returns></returns>
        protected virtual bool ValidateSelRow(List<int> entryRowSet, DynamicObjectCollection EntryCollection, out HashSet<int> replaceGroup)
        {
            // The out set is assigned first so it is never null, even when validation fails.
            replaceGroup = new HashSet<int>();
            // 页面分录数据为空，直接跳过校验
            if (ListUtils.IsEmpty(EntryCollection))
            {
                // An empty entry collection fails without a message.
                return false;
            }
            // ElementAt throws if a grid index is past the end of the collection, so the indices
            // must match collection positions.
            var entrySelectedRows = entryRowSet.Select(x => EntryCollection.ElementAt(x)).ToList();
            //无物料的分录行，提示请选择子项物料
            List<DynamicObject> selNoMaterialRows = entrySelectedRows.Where(x => x["MaterialId_Id"].ConvertTo(0L) == 0).ToList();
            // Every selected row needs a child material. A single row with material id 0 blocks
            // the whole selection.
            if (!ListUtils.IsEmpty(selNoMaterialRows))
            {
                View.ShowErrMessage($"{ResManager.LoadKDString("请选择子项物料后再进行替代设置.", "015065000009612", SubSystemType.MFG)}");
                return false;
            }

            //获取行的替代组，数量只能为1个
            List<int> replaceGrps = entrySelectedRows.Where(s => s.GetDynamicObjectItemValue("ReplacePolicy", 0) > 0).Select(x => x.GetDynamicObjectItemValue("ReplaceGroup", 0)).Distinct().ToList();
            // Only rows with ReplacePolicy above 0 count toward this limit. For example, selecting
            // one row in group 5 with policy 1 and one row in group 7 with policy 0 gives
            // replaceGrps [5], so the check passes.
            if (replaceGrps.Count > 1)
            {
                View.ShowErrMessage($"{ResManager.LoadKDString("请选择相同项次的分录进行替代设置.", "015065000009613", SubSystemType.MFG)}");
                return false;
            }
            // Unlike the check above, this takes groups from all selected rows. In the same
            // example the set becomes {5, 7}, and a missing group value becomes 0.
            replaceGroup = new HashSet<int>(entrySelectedRows.Select(x => x.GetDynamicObjectItemValue("ReplaceGroup", 0)));

            // Returning true means replaceGroup holds at least one group, because rows is never
            // empty here.
            return true;
        }

        /// <summary>
		/// 将替代设置对象转换为行展示
		/// </summary>
		/// <param name="replaceSet">替代设置数据</param>
		public virtual void ConvertToEntryRow(ReplaceSet replaceSet)
        {

        }

        /// <summary>
		/// 将界面展示的替代设置数据转换为标准替代格式数据
		/// </summary>
		/// <param name="replaceData">替代设置数据</param>
		public virtual List<DynamicObject> ConvertToStdRepFormat(List<DynamicObject> replaceData)
        {
            // SetReplace ignores the return value, so an override must change the passed list in
            // place for its changes to reach ReplaceSet.
            return replaceData;
        }
        /// <summary>
        /// 单据上，弹出替代界面前后传入的动态表达参数处理
        /// </summary>
        /// <param name="replaceSet">替代设置参数</param>
        /// <param name="param">界面跳转对象</param>
        public virtual void BeforeShowSubtituteView(ReplaceSet replaceSet, BillShowParameter param)
        {
        }

        #region 虚拟方法
        /// <summary>
        /// 校验物料的物料属性为特征件、虚拟件不能设置替代物料，主产品物料不能进行替代设置
        /// </summary>
        /// <param name="replaceGroup">选中集合</param>
        /// <param name="EntryCollection">表体集合</param>
        /// <returns></returns>
        protected IOperationResult ValidateErpCls(HashSet<int> replaceGroup, DynamicObjectCollection EntryCollection)
        {
            // The result starts as successful, and each failed check below sets it to false and
            // adds a message.
            IOperationResult operationResult = new OperationResult();
            operationResult.IsSuccess = true;

            // The header's main product material is compared with each child row; a missing value
            // becomes 0.
            var MainMaterialID = Model.DataObject["MaterialID_Id"].ConvertTo(0L);
            //筛选出选中的这组数据
            var selGroupEntry = EntryCollection.Where(x => replaceGroup.Contains(x["ReplaceGroup"].ConvertTo(0)) && x["ParentRowId"].IsNullOrEmptyOrWhiteSpace());
            // Only top-level rows of the selected groups are checked, meaning rows with an empty
            // ParentRowId. The four checks are independent, so one row can add up to four
            // messages.
            foreach (var entryRow in selGroupEntry)
            {
                //物料对象
                DynamicObject dynaMaterial = entryRow["MaterialID"] as DynamicObject;
                //物料属性： 1：外购件；	2：自制件；	3：委外；	4：特征件；	5：虚拟件
                var erpCls = ((dynaMaterial["MaterialBase"]) as DynamicObjectCollection)[0]["ErpClsID"].ConvertTo<int>(0);
                // 校验主产品物料是否选择到子项中
                var ChildMaterialID = entryRow["MaterialID_Id"].ConvertTo(0L);
                // A child row that repeats the header's main product material cannot get
                // substitutes.
                if (ChildMaterialID == MainMaterialID)
                {
                    operationResult.IsSuccess = false;
                    var item = dynaMaterial["Number"].ToString();
                    // RowIndex is the row's position in the full entry collection, which lets the
                    // batch result view point at that row.
                    operationResult.OperateResult.Add(new OperateResult
                    {
                        Message = string.Format(ResManager.LoadKDString("第{0}行子项物料【{1}】为主产品物料，不能进行替代设置！", "015065000009614", SubSystemType.MFG), entryRow["Seq"], item),
                        Name = string.Format(ResManager.LoadKDString("子项物料【{0}】", "015065000009615", SubSystemType.MFG), item),
                        PKValue = entryRow.GetDynamicObjectItemValue<long>("Id", 0),
                        RowIndex = EntryCollection.IndexOf(entryRow),
                        SuccessStatus = false,
                        MessageType = MessageType.Error // 设置错误类型可使表格渲染为红色高亮
                    });
                }
                // Feature-type and virtual-type materials cannot get substitutes.
                if (erpCls == (int)IxbeNo.Core.BD.Enums.Enu_MtrlErpClsID.TZ || erpCls == (int)IxbeNo.Core.BD.Enums.Enu_MtrlErpClsID.XN)
                {
                    operationResult.IsSuccess = false;
                    var item = dynaMaterial["Number"].ToString();
                    // This message text is used as written and is not loaded through the resource
                    // manager, unlike the other checks.
                    operationResult.OperateResult.Add(new OperateResult
                    {
                        Message = string.Format("第{0}行子项物料【{1}】为特征件/虚拟件，不能进行替代设置！", entryRow["Seq"], item),
                        Name = string.Format(ResManager.LoadKDString("子项物料【{0}】", "015065000009615", SubSystemType.MFG), item),
                        PKValue = entryRow.GetDynamicObjectItemValue<long>("Id", 0),
                        RowIndex = EntryCollection.IndexOf(entryRow),
                        SuccessStatus = false,
                        MessageType = MessageType.Error // 设置错误类型可使表格渲染为红色高亮
                    });
                }
                // 校验物料是否为返还件
                int MaterialType = entryRow["MaterialType"].ConvertTo(0);
                // Rows whose BOM material type is Return cannot get substitutes.
                if (MaterialType == (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMMaterialType.Return)
                {
                    operationResult.IsSuccess = false;
                    var item = dynaMaterial["Number"].ToString();
                    operationResult.OperateResult.Add(new OperateResult
                    {
                        Message = string.Format(ResManager.LoadKDString("第{0}行子项物料【{1}】为返还件，不能进行替代设置！", "015065000009617", SubSystemType.MFG), entryRow["Seq"], item),
                        Name = string.Format(ResManager.LoadKDString("子项物料【{0}】", "015065000009615", SubSystemType.MFG), item),
                        PKValue = entryRow.GetDynamicObjectItemValue<long>("Id", 0),
                        RowIndex = EntryCollection.IndexOf(entryRow),
                        SuccessStatus = false,
                        MessageType = MessageType.Error // 设置错误类型可使表格渲染为红色高亮
                    });
                }

                // 校验是否分录行是否设置了跳层
                if (entryRow["IsSkip"].ConvertTo(false))
                {
                    // A row marked as skipped cannot get substitutes.
                    operationResult.IsSuccess = false;
                    var item = dynaMaterial["Number"].ToString();
                    operationResult.OperateResult.Add(new OperateResult
                    {
                        Message = string.Format(ResManager.LoadKDString("第{0}行子项物料【{1}】勾选了跳层，不能进行替代设置！", "015065000009618", SubSystemType.MFG), entryRow["Seq"], item),
                        Name = string.Format(ResManager.LoadKDString("子项物料【{0}】", "015065000009615", SubSystemType.MFG), item),
                        PKValue = entryRow.GetDynamicObjectItemValue<long>("Id", 0),
                        RowIndex = EntryCollection.IndexOf(entryRow),
                        SuccessStatus = false,
                        MessageType = MessageType.Error // 设置错误类型可使表格渲染为红色高亮
                    });
                }
            }
            // The result is returned even when it holds no messages; SetReplace only collects
            // messages when IsSuccess is false.
            return operationResult;
        }

        /// <summary>
		/// 显示替代设置表单
		/// </summary>
		/// <param name="replaceSet">替代设置数据</param>
		protected void ShowRepForm(ReplaceSet replaceSet)
        {
            // The selection is read again, unsorted, so the focus restored in the callback goes to
            // the first index the grid returns, not necessarily the smallest.
            int[] selectedRowsIdx = View.GetControl<EntryGrid>(this._entryEntityKey).GetSelectedRows();

            // A new plug-in descriptor with a fresh sequential id is built for each call and
            // attached to the opened form. Its class comes from _subStituteViewPlugIn, so a
            // derived class can swap the form logic by changing that field.
            PlugIn plugIn = new PlugIn("SubStituteView")
            {
                Id = SequentialGuid.NewGuid().ToString(),
                OrderId = 0,
                IsEnabled = true,
                ClassName = _subStituteViewPlugIn
            };

            // The form opens modally, and its result is handled in the callback passed to
            // ShowForm.
            BillShowParameter param = new BillShowParameter();
            //指定显示方式
            param.OpenStyle.ShowType = ShowType.Modal;
            //指定要打开的页面
            param.FormId = "ENG_Substitution";
            param.LayoutId = "c00e6a5e-931f-497b-9908-8b9b3035b797";
            //使用这个属性保存当前视图ID：主要提供给新打开的页面设置ParentPageID
            //否则在替代设置保存前会提示保存相关功能
            param.ParentPageId = View.PageId;

            // The plug-in is added per call and is not registered in the form metadata, so it is
            // only active for this opening.
            param.DynamicPlugins.Add(plugIn);

            // The flag is passed as the string "1" for the opened form to read from its custom
            // parameters.
            param.CustomParams.Add("showbeforesave", "1");
            //将选择的行的替代信息传递到插件
            View.Session["SelBomChItems"] = replaceSet.BOMChItems;

            // The hook runs after all default settings and the session entry are in place. An
            // override can change or add parameters, and its changes are the last before the form
            // opens.
            BeforeShowSubtituteView(replaceSet, param);

            View.ShowForm(param, (result) =>
            {
                //获得用户修改后的替代设置数据
                DynamicObject replaceObject = result.ReturnData as DynamicObject;
                if (replaceObject != null)
                {
                    //使用当前选择的替代对象将选择行的所有阶以上选择行下信息修改为替代间
                    replaceSet.ReplaceObject = replaceObject;
                    //修改BOM树
                    replaceSet.Compare();
                    //将BOM变更信息(替代、升降版)转换为分录行展示
                    ConvertToEntryRow(replaceSet);
                    // The callback only acts when the form returns a DynamicObject. Otherwise the
                    // entries and the focus stay as they are.
                    View.SetEntityFocusRow(this._entryEntityKey, selectedRowsIdx[0]);
                }
            });
        }

        /// <summary>
        /// 是否可以删除替代设置,此方法需要重写
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        protected virtual bool ReplaceDelete(int rowIndex)
        {
            // The default allows deletion for every row index.
            return true;
        }

        /// <summary>
        /// 验证是否可以替代删除
        /// </summary>
        /// <param name="currentRow">当前行</param>
        /// <param name="result">错误信息</param>
        /// <returns>是否验证通过</returns>
        public virtual bool ValidateReplaceDelete(DynamicObject currentRow, out string result)
        {
            // The message starts empty and is only filled in the single case that returns true.
            result = "";
            // The material type is compared as a string, so a null value counts as not equal to
            // "3".
            if (currentRow["MaterialType"].ConvertTo<string>(null) != "3")
            {
                // For example, a row with material type "1" and material id 0 returns true with
                // the message below. A row with type "3", or with any material, returns false.
                if (currentRow["MaterialId_Id"].ConvertTo(0L) == 0)
                {
                    result = ResManager.LoadKDString("请选中有子项物料的分录行进行操作。", "015065000009619", SubSystemType.MFG);
                    return true;
                }
            }
            // All other rows return false with an empty message.
            return false;
        }
        #endregion
    }
}
