/*
 * Merges bills through BusinessDataServiceHelper.Merge. DoAuthPermission gates the merge: the bill
 * must define fields of element type 41. On a list, the checks cover the selection, function
 * permission for every distinct selected key, a status of "C" on every loaded bill, and a
 * non-blank Disa result for each bill. On a bill form, the same status, permission and Disa checks
 * run against the current data object. Only then is the base check consulted. ExecuteOperation
 * reloads the bills by key, or takes the form's data object, merges them with the operation's
 * option, and refreshes a list view on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class Merge : AbstractDynamicFormOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new Merge();
        }

        protected override bool DoAuthPermission(IOperationResult result)
        {
            // These are the only fields Disa inspects; if the bill defines none, the merge is
            // refused before any data is loaded.
            var fields = this.View.BillBusinessInfo.GetFieldList().Where(p => p.ElementType == 41).ToList();//只有拆单才允许执行合并
            if (fields == null || fields.Count == 0)//这种情况不应该出现
            {
                this.View.ShowWarnningMessage(string.Format(ResManager.LoadKDString("【{0}】没有设计【拆分数量】字段，不允许执行【合并】操作！", "002012030031234", SubSystemType.BOS, new object[0]), this.View.BillBusinessInfo.GetForm().Name.ToString()));
                return false;
            }
            if (this.View is IListView)
            {
                if (ListView.SelectedRowsInfo.Count == 0)
                {
                    this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS, new object[0]));
                    return false;
                }
                // The function-permission check runs only when the operation has a permission
                // item, and fails when any of the selected keys does not pass.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(base.FormOperation.PermissionItemId) && FuncPermissionAuth(ListView.SelectedRowsInfo.Select(p => p.PrimaryKeyValue).Distinct().ToArray()).Count() < ListView.SelectedRowsInfo.Select(p => p.PrimaryKeyValue).Distinct().Count())
                {
                    string message = string.Format(ResManager.LoadKDString("您没有“{0}”的“{1}”权限！", "002095030012160", SubSystemType.BOS, new object[0]), this.View.BillBusinessInfo.GetForm().Name, base.FormOperation.OperationName);
                    this.View.ShowMessage(message, MessageBoxType.Notice);
                    return false;
                }

                // Distinct keys mean a bill selected through several entry rows is loaded once;
                // for example, three selected rows from two bills give two keys.
                var pks = ListView.SelectedRowsInfo.Select(p => p.PrimaryKeyValue).Distinct().ToList();
                var datas = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Load(this.View.Context, pks.ToArray(), this.View.BillBusinessInfo.GetDynamicObjectType());
                if (datas != null && datas.Count() > 0)
                {
                    var statusField = this.View.BillBusinessInfo.GetForm().DocumentStatusFieldKey;
                    var field = this.View.BillBusinessInfo.GetField(statusField);
                    foreach (var item in datas)
                    {
                        // The status value is compared as a string, and the first bill whose value
                        // is not "C" rejects the whole selection.
                        var status = field.GetFieldValue(item).ToString();
                        if (status != "C")
                        {
                            this.View.ShowWarnningMessage(ResManager.LoadKDString("审核状态的单据才允许执行合并操作！", "002012030031235", SubSystemType.BOS, new object[0]));
                            return false;
                        }
                    }
                }
                foreach (var obj in datas)
                {
                    // The warning shows the BillNo of the first selected row whose key matches the
                    // failing bill's Id.
                    if (!Disa(fields, obj))
                    {
                        var row = ListView.SelectedRowsInfo.Where(p => p.PrimaryKeyValue.Equals(obj["Id"].ToString())).FirstOrDefault();
                        this.View.ShowWarnningMessage(string.Format(ResManager.LoadKDString("单据编号为【{0}】的单据，不是拆分生成的新单，不允许执行合并操作！", "002012030031236", SubSystemType.BOS, new object[0]), row.BillNo));//这种情况不应该出现
                        return false;
                    }
                }

            }
            else //表单执行
            {
                // On a bill form, the status check runs before the permission check, which is the
                // reverse of the list path's order.
                var statusField = this.View.BillBusinessInfo.GetForm().DocumentStatusFieldKey;
                var field = this.View.BillBusinessInfo.GetField(statusField);
                var status = field.GetFieldValue(this.View.Model.DataObject).ToString();
                if (status != "C")
                {
                    this.View.ShowWarnningMessage(ResManager.LoadKDString("审核状态的单据才允许执行合并操作！", "002012030031235", SubSystemType.BOS, new object[0]));
                    return false;
                }

                // A single key is checked, so an empty permitted result means the user lacks the
                // permission.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(base.FormOperation.PermissionItemId) && FuncPermissionAuth(new string[] { this.View.Model.DataObject["Id"].ToString() }).Count() == 0)
                {
                    string message = string.Format(ResManager.LoadKDString("您没有“{0}”的“{1}”权限！", "002095030012160", SubSystemType.BOS, new object[0]), this.View.BillBusinessInfo.GetForm().Name, base.FormOperation.OperationName);
                    this.View.ShowMessage(message, MessageBoxType.Notice);
                    return false;
                }

                if (!Disa(fields, this.View.Model.DataObject))
                {
                    this.View.ShowWarnningMessage(ResManager.LoadKDString("只有被拆分生成的新单才允许执行合并操作！", "002012030031237", SubSystemType.BOS, new object[0]));
                    return false;
                }
            }
            // Reached only when every custom check above has passed.
            return base.DoAuthPermission(result);
        }

        /// <summary>
        /// Returns true as soon as any of the given fields' entities holds a non-blank value in its
        /// SrcDisaEntityDynamicProperty. A header or sub-header entity is read as one object, and
        /// any other entity is read row by row. For example, with a blank header value and entry
        /// rows holding "", "", and a non-blank value, the third row sets the flag.
        /// </summary>
        private bool Disa(List<Field> fields,DynamicObject curData)
        {
            bool flag = false;
            foreach (var item in fields)
            {
                var entity = item.Entity;

                // Header and sub-header data sit on the bill as a single DynamicObject, while
                // other entities are DynamicObjectCollections.
                if (entity is HeadEntity || entity is SubHeadEntity)
                {
                    var entityData = curData[entity.DynamicProperty.Name] as DynamicObject;
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(entity.SrcDisaEntityDynamicProperty.GetValue(entityData)))//空值
                    {
                        continue;
                    }
                    else
                    {
                        flag = true;
                        break;
                    }
                }
                else
                {
                    var entityDatas = curData[entity.DynamicProperty.Name] as DynamicObjectCollection;
                    foreach (var entityData in entityDatas)
                    {
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(entity.SrcDisaEntityDynamicProperty.GetValue(entityData)))
                        {
                            flag = true;
                            // This break leaves only the row loop; the field loop continues, but
                            // the flag cannot return to false.
                            break;
                        }
                    }
                }

            }

            return flag;
        }

        protected override IOperationResult ExecuteOperation()
        {
            
            var dataarr = new List<DynamicObject>();
            if (this.View is IListView)
            {
                // The selected bills are loaded again by distinct key, the same way the permission
                // check loaded them.
                var pks = ListView.SelectedRowsInfo.Select(p => p.PrimaryKeyValue).Distinct().ToList();
                var datas = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Load(this.View.Context, pks.ToArray(), this.View.BillBusinessInfo.GetDynamicObjectType());
                foreach (var item in datas)
                {
                    dataarr.Add(item);
                }
            }
            else
            {
                // On a bill form, only the data object currently in the model is merged.
                dataarr.Add(this.View.Model.DataObject);
            }            

            // The merge receives the operation's Option and an empty string as its last argument;
            // its result is returned to the caller unchanged.
            var result= Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Merge(this.View.Context, this.View.BillBusinessInfo, dataarr, base.Option,"");

            // Only list views are refreshed, and only when the merge reports success.
            if(result != null && result.IsSuccess && this.View is IListView)
                this.View.Refresh();
            return result;
        }

    }
}
