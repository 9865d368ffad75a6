/*
 * Closes or reopens backflush on the rows ticked in a form's entry grid, and keeps each change as
 * a record in a separate business object named by BFRecordFormId. The caller must set Context,
 * Model, View and all the field-key properties before calling DoBackFlushOperation. That method
 * sorts the ticked rows into rejected rows and rows to process. DoBackFlushClose creates records
 * for rows that have none, loads the existing ones, sets status, user and date on them, and saves
 * them. It then copies the saved values back onto the grid rows, matched by PPBOM entry id, and
 * refreshes the view. ShowErrorMessage reports either success or one line per rejected row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.MFG.BusinessCommon
{
    /// <summary>
    /// 反冲关闭
    /// </summary>
    public class BackFlushClose
    {
        /// <summary>
        /// Context
        /// </summary>
        public Context Context
        {
            get;
            set;
        }

        /// <summary>
        /// Model
        /// </summary>
        public IDynamicFormModel Model
        {
            get;
            set;
        }

        /// <summary>
        /// View
        /// </summary>
        public IDynamicFormView View
        {
            get;
            set;
        }

        /// <summary>
        /// Key of the entry collection that DoBackFlushOperation reads from Model.DataObject.
        /// </summary>
        public string EntryName
        {
            get;
            set;
        }

        /// <summary>
        /// Entity key passed to View.UpdateView, so the grid shows the values written back after
        /// saving.
        /// </summary>
        public string EntityKey
        {
            get;
            set;
        }

        /// <summary>
        /// Key of the boolean field that marks a row as ticked; rows missing the value count as not
        /// ticked.
        /// </summary>
        public string IsSelected
        {
            get;
            set;
        }

        /// <summary>
        /// Fixed key used both on the record objects and on the grid rows, so the two can be copied
        /// field for field.
        /// </summary>
        public string ORM_OptUserId => "OptUserId_Id";

        public string ORM_CloseDate => "CloseDate";

        /// <summary>
        /// 关闭状态
        /// </summary>
        public string ORM_CloseStatus
        {
            get;
            set;
        }

        /// <summary>
        /// 关闭id
        /// </summary>
        public string ORM_CloseID
        {
            // A close id of 0 on a grid row means no record exists yet, and DoBackFlushClose
            // creates one.
            get;
            set;
        }

        /// <summary>
        /// 反冲关闭记录业务对象
        /// </summary>
        public string BFRecordFormId
        {
            get;
            set;
        }

        /// <summary>
        /// 需求数量
        /// </summary>
        public string ORM_NeedQty
        {
            get;
            set;
        }

        /// <summary>
        /// 反冲数量
        /// </summary>
        public string ORM_FlushQty
        {
            get;
            set;
        }

        /// <summary>
        /// 反冲标志
        /// </summary>
        public string ORM_FlushLabel
        {
            get;
            set;
        }

        /// <summary>
        /// 用料清单过程物料id
        /// </summary>
        public string ORM_PPBOMEntryId
        {
            get;
            set;
        }

        /// <summary>
        /// 源入口id
        /// </summary>
        public string ORM_SRCBillEntryId
        {
            get;
            set;
        }

        /// <summary>
        /// 源单id
        /// </summary>
        public string ORM_SRCBillId
        {
            get;
            set;
        }

        /// <summary>
        /// 源单编号
        /// </summary>
        public string ORM_SRCBillNO
        {
            get;
            set;
        }

        /// <summary>
        /// 执行关闭或反关闭
        /// </summary>
        public void DoBackFlushOperation(bool isToClose)
        {
            DynamicObjectCollection dynamicObjectCollection = Model.DataObject[EntryName] as DynamicObjectCollection;
            var dataCollection = dynamicObjectCollection.Where(x => x.GetDynamicValue(IsSelected, false)).ToList();
            if (ListUtils.IsEmpty(dataCollection))
            {
                View.ShowErrMessage("", ResManager.LoadKDString("没有选择任何数据，请先选择数据!", "015065000009608", SubSystemType.MFG, new object[0]));
                return;
            }
            // "B" is written when closing and "A" when reopening.
            var targetStatus = isToClose ? "B" : "A";
            // A row is rejected when it already has the target status or its flush label is "1".
            // For example, closing a row whose status is "B" rejects it, and a row labelled "1" is
            // rejected in either direction.
            var errorDatas = dataCollection
                .Where(x => x.GetDynamicValue<string>(ORM_FlushLabel, null) == "1" || x.GetDynamicValue<string>(ORM_CloseStatus, null) == targetStatus)
                .ToList();
            // The rejected rows are still reported by ShowErrorMessage even though they are not
            // processed.
            DoBackFlushClose(dataCollection.Except(errorDatas).ToList(), targetStatus);
            ShowErrorMessage(errorDatas);

        }

        /// <summary>
        /// 执行反冲关闭
        /// </summary>
        private void DoBackFlushClose(List<DynamicObject> dataCollection, string targetStatus)
        {
            // A single system date is taken for the whole batch, so every record closed in one
            // call gets the same close date.
            var closeDate = MFGServiceHelper.GetSysDate(this.Context);
            var createList = dataCollection.Where(x => x.GetDynamicValue(ORM_CloseID, 0L) == 0L).ToList();
            // Rows with a nonzero close id already have a record, which is loaded and updated
            // instead of created.
            var existsList = dataCollection.Except(createList);
            var form = MetaDataServiceHelper.Load(this.Context, this.BFRecordFormId) as FormMetadata;
            var type = form.BusinessInfo.GetDynamicObjectType();
            List<DynamicObject> backFlushRecordDataCollections = new List<DynamicObject>();
            //创建新反冲记录
            createList.ForEach(backFlushEntry =>
            {
                backFlushRecordDataCollections.Add(CreateNewBackFlushRecord(backFlushEntry, type, targetStatus));
            });
            //加载已有记录
            backFlushRecordDataCollections.AddRange(GetExistsBackFlushRecords(existsList.Select(x => x[ORM_CloseID]).ToArray(), type));
            // With no records, nothing is saved and the view is not refreshed.
            if (ListUtils.IsEmpty(backFlushRecordDataCollections))
            {
                return;
            }
            backFlushRecordDataCollections.ForEach(data =>
            {
                data[ORM_CloseStatus] = targetStatus;
                // Closing stores the current user, and reopening resets the user to 0 and clears
                // the date.
                data[ORM_OptUserId] = targetStatus == "B" ? Context.UserId : 0L;
                if (targetStatus == "B")
                {
                    data[ORM_CloseDate] = closeDate;
                }
                else
                { 
                    data[ORM_CloseDate] = null;
                }

            });
            // Fills in the reference objects from their id values before saving, so that the saved
            // record can later supply the "OptUserId" object copied to the grid.
            DBServiceHelper.LoadReferenceObject(this.Context, backFlushRecordDataCollections.ToArray(), type, false);
            var result = BusinessDataServiceHelper.Save(this.Context, form.BusinessInfo, backFlushRecordDataCollections.ToArray());
            // Only records that saved successfully are grouped, keyed by PPBOM entry id. Grid rows
            // whose record failed to save keep their old values below. If two records share an id,
            // the first one in the group is used.
            var dictBackFlushRecords = result.SuccessDataEnity.GroupBy(x => x.GetDynamicValue(ORM_PPBOMEntryId, 0L)).ToDictionary(x => x.Key);
            //完成关闭状态重新赋值
            dataCollection.ForEach(data =>
            {
                var PPBOMEntryID = data.GetDynamicValue(ORM_PPBOMEntryId, 0L);
                //获取保存后的反冲记录，根据关闭状态更新界面上的数据
                if (dictBackFlushRecords.TryGetValue(PPBOMEntryID, out var group))
                {
                    data[ORM_CloseStatus] = targetStatus;
                    data[ORM_CloseID] = group.First()["Id"];
                    // The label is '0' while demand exceeds flushed quantity and '1' otherwise.
                    // For example, need 10 and flush 7 gives '0', while need 10 and flush 10 gives
                    // '1'.
                    data[ORM_FlushLabel] = data.GetDynamicValue<decimal>(ORM_NeedQty, 0) - data.GetDynamicValue<decimal>(ORM_FlushQty, 0) > 0 ? '0' : '1';
                    // Closing always overrides the computed label with '3'. Reopening keeps the
                    // label computed on the line above.
                    data[ORM_FlushLabel] = targetStatus == "B" ? '3' : data[ORM_FlushLabel];
                    // The user id is taken from the saved record, not from Context, so the grid
                    // shows what was actually persisted.
                    data[ORM_OptUserId] = targetStatus == "B" ? group.FirstOrDefault().GetDynamicValue<long>(ORM_OptUserId, 0) : 0L;
                    data["OptUserId"] = targetStatus == "B" ? group.FirstOrDefault().GetDynamicValue<DynamicObject>("OptUserId", null) : null;
                    if (targetStatus == "B")
                    {
                        data[ORM_CloseDate] = group.FirstOrDefault().GetDynamicValue<DateTime>("CloseDate", default(DateTime));
                    }
                    else
                    {
                        data[ORM_CloseDate] = null;
                    }
                }
            });
            // Runs only after the write-back loop, so the refreshed grid shows the new values.
            View.UpdateView(EntityKey);
        }

        /// <summary>
        /// 显示异常提示
        /// </summary>
        private void ShowErrorMessage(List<DynamicObject> errorDatas)
        {
            // "Success" here means only that no row was rejected in DoBackFlushOperation.
            if (ListUtils.IsEmpty(errorDatas))
            {
                this.View.ShowMessage(ResManager.LoadKDString("操作成功！", "015065000009609", SubSystemType.MFG, new object[0]));
                return;
            }
            var result = new OperateResultCollection();
            errorDatas.ForEach(x =>
            {
                // Each rejected row gets one failed entry, labelled with its "Seq" value and
                // identified by its PPBOM entry id.
                result.Add(new OperateResult
                {
                    PKValue = x.GetDynamicValue(ORM_PPBOMEntryId, 0),
                    Name = string.Format(ResManager.LoadKDString("第{0}行", "015065000009610", SubSystemType.MFG, new object[0]), x.GetDynamicValue<string>("Seq", null)),
                    Message = ResManager.LoadKDString("无需做关闭或反关闭操作.", "015065000009611", SubSystemType.MFG, new object[0]),
                    MessageType = MessageType.Normal,
                    SuccessStatus = false
                });
            });
            // Shows all rejected rows together in the "BOS_BatchTips" form.
            this.View.ShowOperateResult(result, "BOS_BatchTips");
        }

        /// <summary>
        /// 创建新反冲记录
        /// </summary>
        private DynamicObject CreateNewBackFlushRecord(DynamicObject backFlushEntry, DynamicObjectType recordType, string targetStatus)
        {
            // Only the link and source fields are copied here. Status, user and date are set later
            // by the shared loop in DoBackFlushClose, so new and existing records are treated the
            // same way.
            var record = new DynamicObject(recordType);
            record[ORM_PPBOMEntryId] = backFlushEntry[ORM_PPBOMEntryId];
            record["SrcEntryId"] = backFlushEntry[ORM_SRCBillEntryId];
            record["SrcBillId"] = backFlushEntry[ORM_SRCBillId];
            record["SrcBillNo"] = backFlushEntry[ORM_SRCBillNO];
            return record;
        }

        /// <summary>
        /// 获取已保存的反冲记录
        /// </summary>
        private List<DynamicObject> GetExistsBackFlushRecords(object[] closeIds, DynamicObjectType recordType)
        {
            // An empty id array returns an empty list, so no load call is made when every row
            // needs a new record.
            if (ListUtils.IsEmpty(closeIds))
            {
                return new List<DynamicObject>();
            }
            return BusinessDataServiceHelper.Load(this.Context, closeIds, recordType).ToList();
        }
    }
}
