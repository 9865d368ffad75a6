/*
 * Handles serial-number entry on an order's serial subentry for the selected FTreeEntity row.
 * ProcessScanSerials splits scanner text into serials and drops blanks, repeats and values already
 * in the subentry. It puts the rest into blank rows, adding rows when there are too few, then
 * clears and refocuses FScanBox. OnShowConvertOpForm hides the QT_LotSNRelation target for
 * ChangeLotNo. BeforeUpdateValue trims FSerialNo and either queues the row for batch validation or
 * cancels the change when ValidateSerialNo returns true.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using System;
using System.Collections.Generic;
using System.Linq;


namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 生产订单序列号表体维护插件
    /// </summary>
    public partial class MoSNEdit : BaseControlEdit
    {
        /// <summary>
        /// 处理序列号扫码器扫描结果
        /// 支持 回车+换行 分割，也支持 回车/换行 分割多个序列号
        /// </summary>
        /// <param name="newSerial"></param>
        private void ProcessScanSerials(object newSerial)
        {
            // Each newline character is a separator, so "A\r\nB" yields "A", "" and "B"; the empty
            // item is dropped by the blank filter below.
            var serialArr = newSerial.ToString().Split(Environment.NewLine.ToCharArray()).ToList();

            var serials = new List<string>();
            var repeatedSns = new List<string>();
            DynamicObject selEntry;
            int selRow;
            // With no current FTreeEntity row there is no subentry to fill, so an error is shown
            // and nothing changes.
            if (!Model.TryGetEntryCurrentRow("FTreeEntity", out selEntry, out selRow))
            {
                View.ShowErrMessage(ResManager.LoadKDString("上传序列号时发生错误，请重新上传!", "015078000013544", SubSystemType.MFG), "", MessageBoxType.Notice);
                return;
            }
            DynamicObjectCollection dynamicObjectCollection = selEntry.GetDynamicValue<DynamicObjectCollection>("SerialSubEntity", null);

            // 去空+去重
            var distinctSns = serialArr.Distinct().ToList();
            // Distinct runs on the raw strings, and the trimmed value is used only for the blank
            // test; the untrimmed string is what gets added.
            foreach(var sn in distinctSns)
            {
                if(!sn.Trim().IsNullOrEmptyOrWhiteSpace())
                {
                    serials.Add(sn);
                }
            }

            List<string> snList;
            if(!dynamicObjectCollection.IsEmpty())
            {
                // 当前界面上已维护的序列号
                snList = dynamicObjectCollection.Where(en => !en.GetDynamicValue<string>("SerialNo").IsNullOrEmptyOrWhiteSpace()).Select(en => en.GetDynamicValue<string>("SerialNo")).ToList();
                // 剔除扫出来界面上已存在的序列号
                if(!snList.IsEmpty())
                {
                    var duplicatedSet = new HashSet<string>(snList);
                    // Walking backwards lets RemoveAt run without shifting the items not yet
                    // checked.
                    for(int i=serials.Count-1;i>=0;--i)
                    {
                        var dupItem = serials[i];
                        if (duplicatedSet.Contains(dupItem))
                        {
                            serials.RemoveAt(i);
                            // Serials already present are collected so they can be reported after
                            // the new ones are written.
                            repeatedSns.Add(dupItem);
                        }
                    }
                }
            }

            if(!serials.IsEmpty())   // 序列去重+去存在后
            {
                var emptyRows = dynamicObjectCollection.Where(en => en.GetDynamicValue<string>("SerialNo").IsNullOrEmptyOrWhiteSpace()).ToList();
                // For example, 5 serials and 2 blank rows give need2Add 3, so 3 rows are created;
                // with more blank rows than serials nothing is created and extra blank rows stay
                // blank.
                var need2Add = serials.Count - emptyRows.Count;
                // 如果录入的序列号大于空行数，则自动增加
                if (need2Add > 0)
                {
                    Model.BatchCreateNewEntryRow("FSerialSubEntity", need2Add);
                }
                // 把序列赋给空行的序列号字段
                var r = 0;
                // Serials are placed into blank rows in order, where r counts those placed, and
                // the loop breaks once every serial is assigned.
                for(int i=0;i<dynamicObjectCollection.Count;++i)
                {
                    var item = dynamicObjectCollection[i];
                    var snValue = item.GetDynamicValue<string>("SerialNo");
                    if(snValue.IsNullOrEmptyOrWhiteSpace())
                    {
                        Model.SetValue("FSerialNo", serials[r],i);
                        r++;
                        if (r >= serials.Count)
                            break;
                    }
                }
                // 刷新界面
                View.UpdateView("FSerialSubEntity");
                // Clearing and focusing the scan box readies it for the next scan.
                Model.SetValue("FScanBox", "");
                View.GetControl("FScanBox").SetFocus();
            }
            // The message comes after filling, so duplicates do not block the new serials from
            // being added.
            if (!repeatedSns.IsEmpty())
            {
                View.ShowErrMessage(string.Format(ResManager.LoadKDString("序列号{0}在当前序列号表体已经存在，不允许重复录入！", "015078000013078", SubSystemType.MFG), string.Join(",", repeatedSns)), "", MessageBoxType.Notice);
            }
        }

        /// <summary>
        /// 显示转换单据明细事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
        {
            base.OnShowConvertOpForm(e);
            var bills = e.Bills as List<ConvertBillElement>;
            var op = e.ConvertOperation;
            // Only ChangeLotNo with a non-empty list is filtered, and every other operation keeps
            // its bills unchanged.
            if (op == FormOperationEnum.ChangeLotNo && !bills.IsEmpty())
            {
                bills = bills.Where(w => !w.FormID.EqualsIgnoreCase("QT_LotSNRelation")).ToList();
            }
            e.Bills = bills;
        }

        /// <summary>
        /// 更新数据模型中的值之前触发
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            
			if (e.Key.EqualsIgnoreCase("FSerialNo"))
            {
                // Convert.ToString turns null into an empty string, and the trimmed value is
                // written back so the stored serial carries no outer spaces.
                var serialNo = Convert.ToString(e.Value).Trim();
                e.Value = serialNo;
                if (!serialNo.IsNullOrEmptyOrWhiteSpace())
                {
                    // In batch mode the row's data object is queued in needValidateEntry and
                    // isSerialNoChanged is set instead of validating now.
                    if (IsPrdMoRptSnBatchValidate)
		            {
                        // The FSerialSubEntity metadata is needed to fetch the data object of row
                        // e.Row.
                        var entry = View.BusinessInfo.Entrys.Where(en => en.Key.EqualsIgnoreCase("FSerialSubEntity")).FirstOrDefault();
                        var entity = Model.GetEntityDataObject(entry, e.Row);
                        needValidateEntry.Add(entity);
                        isSerialNoChanged = true;
	            	}
            	    else
            	    {
                        // Otherwise the update is cancelled whenever ValidateSerialNo returns
                        // true.
                        e.Cancel = ValidateSerialNo(serialNo);
            	    }
                }
            }
        }	
    }
}
