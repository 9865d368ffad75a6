/*
 * Base conversion plug-in for manufacturing bills that runs subclass-supplied validators on the
 * selected source rows during a push. Subclasses add validators and set their properties through
 * two hooks. The plug-in then loads only the fields those validators need and builds one
 * validation entity per bill header, or per selected entry row. It runs each validator and copies
 * any errors into the operation result. Helpers read the source form id, collect selected keys,
 * and join SQL filters.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn;
using Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Core.Validation;

namespace IxbeNo.MFG.App.ConvertPlugIn
{
    /// <summary>
    /// 生产领域单据转换插件基类
    /// </summary>
    public class BaseBillConvertServicePlugIn : AbstractMfgConvertPlugIn
    {
        #region 属性

        /// <summary>
        /// 是否下推
        /// </summary>
        protected bool IsPush
        {
            get
            {
                // Compares the operation number case-insensitively; IsDraw does the same with
                // "Draw".
                return this.OperationNumber.EqualsIgnoreCase("Push");
            }
        }

        /// <summary>
        /// 是否选单
        /// </summary>
        protected bool IsDraw
        {
            get
            {
                return this.OperationNumber.EqualsIgnoreCase("Draw");
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// Returns the EntryName of the last entity whose EntityType is 1, or null when there is
        /// none; that null later forces every validator onto the header.
        /// </summary>
        private string GetEntityName(BusinessInfo subInfo)
        {
            string entryName = null;
            foreach (Entity entry in subInfo.Entrys)
            {
                if (entry.EntityType == 1)
                {
                    entryName = entry.EntryName;
                }
            }
            return entryName;
        }

        /// <summary>
        /// 行选更新时，执行下推校验
        /// </summary>
        /// <param name="e"></param>
        public override void OnInSelectedRow(InSelectedRowEventArgs e)
        {
            base.OnInSelectedRow(e);
            // 非下推
            if (!IsPush)
            {
                return;
            }

            // The context wraps the selected rows; with no validators added by the hook, the
            // method returns before loading any data.
            ConvertContext context = new ConvertContext(e.SelectedRows);
            OnAddPushValidators(context);

            if (ListUtils.IsEmpty(context.Validators))
            {
                return;
            }
            // 设置校验器属性
            OnPrepareProperty(context);

            BusinessInfo subInfo = null;
            // The source form id comes from the first selected row. If it matches the event's
            // form, that metadata is reused; otherwise the form metadata is loaded. Either way it
            // is narrowed to the validators' field keys.
            string srcBillType = this.GetSourceBillType(e.SelectedRows);
            if (e.SourceBusinessInfo.GetForm().Id == srcBillType)
            {
                subInfo = e.SourceBusinessInfo.GetSubBusinessInfo(context.FieldKeys.ToList());
            }
            else
            {
                FormMetadata sourceBillMd = (FormMetadata)AppServiceContext.MetadataService.Load(this.Context, srcBillType, true);
                subInfo = sourceBillMd.BusinessInfo.GetSubBusinessInfo(context.FieldKeys.ToList());
            }
            // Bills are loaded by the header primary key of every selected row.
            DynamicObject[] billDataEntityList = AppServiceContext.ViewService.Load(this.Context, e.SelectedRows.Select(o => o.PrimaryKeyValue).ToArray(), subInfo.GetDynamicObjectType());
            // A single validate context is shared by all validators, so it gathers every
            // validator's errors.
            ValidateContext validateContext = new ValidateContext((Enum_TimingPoint)4, subInfo, null, base.OperationNumber, true);

            string entityName = GetEntityName(subInfo);

            // Selected rows are grouped by header key, a string, so each loaded bill can find its
            // chosen entry rows by its Id.
            Dictionary<string, IGrouping<string, ListSelectedRow>> selectRowGrouped = e.SelectedRows.GroupBy(x => x.PrimaryKeyValue).ToDictionary(x => x.Key);
            foreach (AbstractValidator validator in context.Validators)
            {
                // A validator with no entity key, or a sub-info with no entity of type 1, is run
                // against the header.
                if (string.IsNullOrWhiteSpace(validator.EntityKey) || string.IsNullOrWhiteSpace(entityName)) //单据体校验
                {
                    validator.EntityKey = "FBillHead"; // 当EntityKey不设置时，默认为单据头
                }

                // index counts bills, not rows, so all entry rows of one bill share that bill's
                // index.
                int index = 0;
                List<ExtendedDataEntity> valDataEntities = new List<ExtendedDataEntity>();
                foreach (DynamicObject formDataEntity in billDataEntityList)
                {
                    if (validator.EntityKey != "FBillHead")
                    {
                        DynamicObjectCollection entryRowCollection = formDataEntity.GetDynamicObjectItemValue<DynamicObjectCollection>(entityName, null);//单据体                       
                        // 对单据体进行校验要过滤掉非选中的行，如果有需要全部校验的需求可后续支持
                        if (!entryRowCollection.IsEmpty() && !e.SelectedRows.IsEmpty() && !string.IsNullOrWhiteSpace(e.SelectedRows.FirstOrDefault().EntryPrimaryKeyValue))
                        {
                            // The lookup key is the bill Id as a string, and a bill missing from
                            // the grouping throws KeyNotFoundException.
                            IGrouping<string, ListSelectedRow> selectRows = selectRowGrouped[formDataEntity.GetDynamicObjectItemValue<long>("Id", 0).ToString()];
                            // Rows are trimmed only when the selected count differs. For example,
                            // with 5 rows and 2 selected, the backward loop removes 3 without
                            // shifting indexes it has yet to visit.
                            if (selectRows.Count() != entryRowCollection.Count())
                            {
                                for (int i = entryRowCollection.Count - 1; i >= 0; i--)
                                {
                                    long id = entryRowCollection[i].GetDynamicObjectItemValue<long>("Id", 0);
                                    if (selectRows.FirstOrDefault(f => f.EntryPrimaryKeyValue == id.ToString()) == null)
                                    {
                                        entryRowCollection.RemoveAt(i);
                                    }
                                }
                            }
                        }
                        if (!entryRowCollection.IsEmpty())
                        {
                            foreach (var row in entryRowCollection)
                            {
                                // Each entry row keeps its own Seq and its parent bill's BillNo so
                                // errors can point at the row.
                                valDataEntities.Add(new ExtendedDataEntity(row, index, row.GetDynamicObjectItemValue<int>("Seq", 0), ((DynamicObject)row.Parent).GetDynamicObjectItemValue<string>("BillNo", null)));
                            }
                        }
                    }
                    else
                    {
                        // A header validation uses row index 0 and the bill number.
                        valDataEntities.Add(new ExtendedDataEntity(formDataEntity, index, 0, formDataEntity.GetDynamicObjectItemValue<string>("BillNo", null)));
                    }

                    index++;
                }
                // Initialize and Validate receive separate arrays holding the same entities.
                validator.Initialize(valDataEntities.ToArray(), validateContext, base.Context);
                validator.Validate(valDataEntities.ToArray(), validateContext, base.Context);
            }
            // Errors reach the operation result only when at least one exists; this relies on
            // OperationResult being an OperationResult instance.
            if (!ListUtils.IsEmpty(validateContext.Error()))
            {
                ((OperationResult)this.OperationResult).ValidationErrors.AddRange(validateContext.Error());
            }
        }

        /// <summary>
        /// Hook for setting validator properties; it is called only when at least one validator was
        /// added.
        /// </summary>
        protected virtual void OnPrepareProperty(ConvertContext e) { }

        /// <summary>
        /// Hook where subclasses add push validators; by default none are added, so no push
        /// validation runs.
        /// </summary>
        protected virtual void OnAddPushValidators(ConvertContext e) { }

        /// <summary>
        /// 获取源单类型
        /// </summary>
        /// <param name="selectedRows"></param>
        protected string GetSourceBillType(IEnumerable<ListSelectedRow> selectedRows)
        {
            // Returns the FormID of the first selected row, or null for an empty sequence.
            var firstRow = selectedRows.FirstOrDefault();
            if (firstRow != null)
            {
                return firstRow.FormID;
            }
            return null;
        }

        /// <summary>
        /// 获取列表选择行Key列表 
        /// 用于拼接sql用于获取单据信息
        /// </summary>
        /// <param name="selectedRows">选择行</param>
        /// <param name="lstKeyId">单据内码或分录内码列表</param>
        /// <returns>获取结果</returns>
        protected bool GetSelectRowsKeyList(IEnumerable<ListSelectedRow> selectedRows, out List<Int64> lstKeyId)
        {
            bool byHeadId = false;
            // byHeadId is false unless the option holds SelectByBillId as true, which switches the
            // keys from entry ids to bill ids.
            Option.TryGetVariableValue<bool>("SelectByBillId", out byHeadId); //取预留的变量 SelectByBillId的值 控制 选择拼接 Key的方式 
            bool result = true;

            lstKeyId = new List<long>();
            // The extension method fills lstKeyId, and its return value replaces the initial true.
            result = selectedRows.GetSelectRowsKeyList(out lstKeyId, byHeadId);
            return result;
        }

        /// <summary>
        /// 在Sql之后使用and
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected string SqlAppendAnd(string sql, string filter)
        {
            // For example, ("", "A=1") gives "A=1", and ("B=2", "A=1") gives "B=2 AND A=1".
            return sql + (string.IsNullOrWhiteSpace(sql) ? "" : " AND ") + filter;
        }

        #endregion
    }
}
