/*
 * Server-side split operation for a bill. Before the transaction, DoAuthPermission finds the bill
 * to split: the one row selected in a list, or the bill open in the detail view. It refuses the
 * split with a message if the form has no field of element type 41, if the status or
 * function-permission check fails, or if the bill was itself produced by a split. ExecuteOperation
 * then opens the same form in DISASSEMBLY status for that bill's primary key, relying on the
 * single-row check made earlier.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 拆分操作（服务端）
    /// </summary>
    public class Disassembly : AbstractDynamicFormOperation
    {
        /// <summary>
        /// 取得最新服务端操作插件对象
        /// </summary>
        /// <returns></returns>
        public override IFormOperation GetNewInstance()
        {
            // Returns a new object rather than this one.
            return new Disassembly();
        }

        /// <summary>
        /// [事务开始前调用] 执行服务操作前，实体权限检查处理。单据详情直接拆分和列表选中单据后拆分，都需要“拆分数量”字段
        /// 有单据状态字段时，单据必须是已审核的才允许拆单
        /// 如果是拆分出来的子单，不允许拆单
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        protected override bool DoAuthPermission(IOperationResult result)
        {
            // Collects every field whose ElementType is 41. The warning below names these as the
            // split-quantity fields, and the child-bill check at the end walks the entity of each
            // one.
            var srcsDisaEntitys = View.BillBusinessInfo.GetFieldList().Where(p => p.ElementType == 41).ToList();
            // With no such field, the operation stops here, before any bill data is loaded.
            if (srcsDisaEntitys == null || srcsDisaEntitys.Count == 0)
            {
                View.ShowWarnningMessage(
                    string.Format(ResManager.LoadKDString("【{0}】没有设计【拆分数量】字段，不允许执行【拆分】操作！",
                        "002012030031229", SubSystemType.BD, new object[0]), View.BillBusinessInfo.GetForm().Name
                        .ToString()), "", MessageBoxOptions.OK, null, MessageBoxType.Notice);
                return false;
            }
            DynamicObject modelBo = null; // 单据体选项，用主键去取模型对象
            // In a list view, the bill is loaded from the database by the selected primary key. In
            // the detail view, the model's current data object is checked instead.
            if (View is IListView) // 单据体列表功能区的拆分操作
            {
                // Exactly one selected row is required, so zero or several rows both fail.
                // ExecuteOperation later reads SelectedRowsInfo[0] on the same assumption.
                if (ListView.SelectedRowsInfo.GetPrimaryKeyValues().Length != 1)
                {
                    ListView.ShowWarnningMessage(ResManager.LoadKDString("每次只能选择1条数据进行拆分操作！", "002012030031230", SubSystemType.BD, new object[0]),
                        "", MessageBoxOptions.OK, null, MessageBoxType.Notice);
                    return false;
                }
                // A single key is passed, so only the first element of the loaded array is used.
                var bos = BusinessDataServiceHelper.Load(View.Context, new object[] { ListView.SelectedRowsInfo[0].PrimaryKeyValue },
                    View.BillBusinessInfo.GetDynamicObjectType());
                modelBo = bos[0];
            }
            else
            {
                modelBo = View.Model.DataObject; //单据详情的操作
            }
            var statusField = View.BillBusinessInfo.GetBillStatusField(); // 写的是审核字段，就必须是审核才允许拆单
            // Forms without a bill status field skip this check. Otherwise the status, as a
            // string, must equal "C", and any other value is rejected.
            if (statusField != null)
            {
                var status = statusField.GetFieldValue(modelBo).ToString();
                if (status != "C")
                {
                    View.ShowWarnningMessage(ResManager.LoadKDString("审核后单据才允许执行拆单操作，请先审核当前单据！", "002012030031231", SubSystemType.BD,
                            new object[0]), "", MessageBoxOptions.OK, null, MessageBoxType.Notice);
                    return false;
                }
            }
           
            // Runs only when the operation has a permission item configured. FuncPermissionAuth
            // gets the bill's Id, and an empty result means no right, reported with the form and
            // operation names.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.FormOperation.PermissionItemId)) //判断当期操作是否配置了功能权限
            {
                if (this.FuncPermissionAuth(new string[]
                {
                    (modelBo["Id"]).ToString()
                }).Count() == 0)
                {
                    string msg = string.Format(ResManager.LoadKDString("您没有“{0}”的“{1}”权限！", "002095030012160", SubSystemType.BD, new object[0]),
                        this.View.BillBusinessInfo.GetForm().Name, this.FormOperation.OperationName);
                    this.View.ShowMessage(msg, MessageBoxType.Advise);
                    return false;
                }
            }

            // For each split-quantity field, the entity holding it decides how the child-bill
            // marker is read. A header or sub-header entity holds one object, and any other entity
            // holds a collection of rows.
            foreach (Field disaEntity in srcsDisaEntitys)
            {
                #region  如果是子单，不允许拆分
                Entity et = disaEntity.Entity;
                if (et is HeadEntity || et is SubHeadEntity)
                {
                    // An empty SrcDisaEntityDynamicProperty value on the header means no source
                    // bill, so the loop moves to the next field. A non-empty value refuses the
                    // split.
                    var fieldObj = modelBo[et.DynamicProperty.Name] as DynamicObject;
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(et.SrcDisaEntityDynamicProperty.GetValue(fieldObj)))
                    {
                        continue;
                    }
                    View.ShowWarnningMessage(
                        ResManager.LoadKDString("拆分生成的子单不允许执行拆单操作！",
                            "002012030031232", SubSystemType.BD, new object[0]), "", MessageBoxOptions.OK, null, MessageBoxType.Notice);
                    return false;
                }

                // For entry entities, one row carrying a source value is enough to reject the
                // whole bill.
                var fieldObjs = modelBo[et.DynamicProperty.Name] as DynamicObjectCollection;
                foreach (DynamicObject entryObj in fieldObjs)
                {
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(et.SrcDisaEntityDynamicProperty.GetValue(entryObj)))
                    {
                        View.ShowWarnningMessage(ResManager.LoadKDString("拆分生成的子单不允许执行拆单操作！", "002012030031232", SubSystemType.BD,
                                new object[0]), "", MessageBoxOptions.OK, null, MessageBoxType.Notice);
                        return false;
                    }
                }

                #endregion
            }
            
            // The base permission handling runs only after all checks above pass.
            return base.DoAuthPermission(result);
        }

        /// <summary>
        /// 构建拆分界面
        /// </summary>
        /// <returns></returns>
        protected override IOperationResult ExecuteOperation()
        {
            // 构建拆分界面
            var ps = new BillShowParameter(); // 构建表单的参数
            // The split page is the same form as the current bill, opened with the current page as
            // its parent.
            ps.FormId = this.View.BillBusinessInfo.GetForm().Id; // 单据元数据标识
            ps.ParentId = this.View.PageId; // 父级页面标识，用于返回到父级页面
            ps.Status = OperationStatus.DISASSEMBLY;
            this.SetFormOpenStyle(ps); // 设置打开方式
            if ((this.View is IListView))
            {
                // Uses the first selected row; DoAuthPermission has already required exactly one.
                ps.PKey = this.ListView.SelectedRowsInfo[0].PrimaryKeyValue; // 只会选中单条数据过来，列表项才有选中数据
            }
            else
            {
                // In the detail view, the key is the model's Id converted to a string.
                ps.PKey = this.View.Model.DataObject["Id"].ToString(); // 单据详情界面
            }
            this.View.ShowForm(ps);
            // Returns null; the split itself is handled in the form just opened.
            return null;
        }
    }
}
