/*
 * Locks fields on production order rows. SetCBLock disables FWorkShopID and FCONVEYDATE on each
 * FTreeEntity row whose FStatus is 3 or higher. If any such row exists, it also disables FBillNo.
 * It runs during binding, after each listed operation, and after an F7 selection of more than one
 * material.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PRD;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    [Description("生产订单下达状态后，锁定字段")]
    public class MOBillEdit_LockExt : BaseControlEdit
    {

        #region VIEW_EVENT

        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            SetCBLock();
        }

        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            // Operation names are upper-cased, so the cases below match regardless of letter case.
            string opera = e.Operation.Operation.ToString().ToUpper();
            switch (opera)
            {
                case "SAVE":
                case "SUBMIT":
                case "AUDIT":
                case "COPYENTRYROW":
                case "TORELEASE":
                case "TOSTART":
                case "TOFINISH":
                case "TOCLOSE":
                case "FORCECLOSE":
                case "UNRELEASE":
                case "UNDOTORELEASE":
                case "UNSTART":
                case "UNDOTOFINISH":
                case "UNCLOSEMO":
                case "UNDOTOSTART":
                case "UNFINISH":
                case "UNDOTOPLAN":
                case "UNDOTOPLANCONFIRM":
                    SetCBLock(); //设置订单分录有效字段锁定
                    break;
                default:
                    break;
            }
        }

        public override void AfterF7Select(AfterF7SelectEventArgs e)
        {
            // A single-row selection does not re-run the lock.
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FMaterialId") && e.SelectRows.Count > 1)
            {
                SetCBLock();//设置订单分录有效字段锁定
            }
        }

        #endregion

        private void SetCBLock()
        {
            int rowCont = this.Model.GetEntryRowCount("FTreeEntity");
            bool isLock = false;
            for (int i = 0; i < rowCont; i++)
            {
                // An empty status reads as 1, which leaves that row editable.
                int iStatus = MFGBillUtil.GetValue<int>(this.View.Model, "FStatus", i, 1, "FTreeEntity");
                // Rows below 3 are never re-enabled by this method, so locks set earlier in the
                // session stay in place.
                if (iStatus >= 3)
                {
                    this.View.GetFieldEditor("FWorkShopID", i).SetEnabled("BillStatus", false);//生产车间--有订单下达行，车间字段锁定
                    this.View.GetFieldEditor("FCONVEYDATE", i).SetEnabled("BillStatus", false);//物料需求日期--有订单下达行，物料需求日期字段锁定
                    isLock = true;
                }
            }
            if (isLock)
            {
                // Row -1 addresses the header field rather than an entry row.
                this.View.GetFieldEditor("FBillNo", -1).Enabled = false; //编号--订单下达后，编码字段锁定
            }
        }
    }
}
