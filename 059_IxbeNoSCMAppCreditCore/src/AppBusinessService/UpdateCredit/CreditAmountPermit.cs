/*
 * Wraps one credit amount-permit request for a bill. The constructor keeps the context, return
 * info and cached bill credit info, resolves the credit service and builds the bill summary that
 * the service calls take. Callers then run GetPermitDetail to fetch the permit figures and
 * InsertAmountPermitDetail to record them, in that order.
 */
using Kingdee.BOS.App;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.CRE;

namespace IxbeNo.SCM.App.Credit.Core.AppBusinessService.UpdateCredit
{
    public class CreditAmountPermit
    {
        Kingdee.BOS.Context ctx;

        /// <summary>
        /// 授信更新缓存
        /// </summary>
        public BillCreditInfo CreditInfo { get; private set; }

        /// <summary>
        /// 授信接口
        /// </summary>
        public ICreditService CreditService { get; private set; }

        /// <summary>
        /// 额度结果
        /// </summary>
        public AmountPermitInfo PermitInfo { get; private set; }

        /// <summary>
        /// 额度返回
        /// </summary>
        public CreditAmountPermitReturnInfo ReturnInfo { get; private set; }

        /// <summary>
        /// 单据信息
        /// </summary>
        public CreditAmountPermitBillInfo BillInfo { get; set;}

        /// <summary>
        /// 构造函数
        /// </summary>
        public CreditAmountPermit(Kingdee.BOS.Context ctx, CreditAmountPermitReturnInfo returnInfo, BillCreditInfo creditInfo)
        {
            this.ctx = ctx;
            this.ReturnInfo = returnInfo;
            this.CreditInfo = creditInfo;
            CreditService = ServiceHelper.GetService<ICreditService>();
            // Has to run after ReturnInfo and CreditInfo are assigned, because LoadBillInfo reads
            // both; a null argument or a null CreditExcessiveObj makes it throw here.
            LoadBillInfo();
        }

        /// <summary>
        /// 获取额度
        /// </summary>
        public void GetPermitDetail()
        {
            this.PermitInfo = CreditService.GetCreditAmountPermitInfo(ctx, this.BillInfo, this.ReturnInfo) ;
        }

        /// <summary>
        /// 加载单据信息
        /// </summary>
        private void LoadBillInfo()
        {
            // Form ID and bill org come from the credit-excess object; ID, date, number and parent
            // org come from the credit info; object type and ID come from the return info.
            this.BillInfo = new CreditAmountPermitBillInfo();
            this.BillInfo.BillId = CreditInfo.BillFId;
            this.BillInfo.BillFormId = this.CreditInfo.CreditExcessiveObj.BillFormId;
            this.BillInfo.ObjectType = ReturnInfo.ObjectType;
            this.BillInfo.ObjectId = ReturnInfo.ObjectId;
            this.BillInfo.BillDate = CreditInfo.Date;
            this.BillInfo.BillNo = CreditInfo.BillNo;
            this.BillInfo.BillOrgId = this.CreditInfo.CreditExcessiveObj.BillOrgId;
            this.BillInfo.ParentOrgId = this.CreditInfo.ParentOrgId;
        }

        /// <summary>
        /// 额度更新
        /// </summary>
        public void InsertAmountPermitDetail()
        {
            // Uses the PermitInfo set by GetPermitDetail, so that call has to come first; until
            // then PermitInfo is null.
            CreditService.InsertAmountPermitDetail(ctx, ReturnInfo, PermitInfo, BillInfo);
        }
    }
}
