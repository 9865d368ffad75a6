/*
 * Picks the write-down helper for a source form id given to the constructor. The comparison is
 * case-insensitive, and each call returns a new helper instance.
 */
using System;

namespace IxbeNo.MFG.PLN.App.Core.AppBusinessService.WriteDownHelper
{
    public class WriteDownHelperFactory
    {
        public WriteDownHelperFactory(string formId)
        {
            this.FormId = formId;
        }

        public string FormId { get; set; }
        /// <summary>
        /// 创建写回需求关系帮助类
        /// </summary>
        /// <returns>返回对象类型</returns>
        public AbstractWtiteDownHelper CreateWriteDownHelper()
        {
            AbstractWtiteDownHelper wtiteDownHelper = null;

            // ToUpper makes the match case-insensitive, so "stk_instock" selects the same helper
            // as "STK_INSTOCK".
            switch (FormId.ToUpper())
            {
                case "PRD_PICKMTRL":
                    wtiteDownHelper = new PickMtrlWriteDownHelper();
                    break;
                case "PRD_INSTOCK":
                    wtiteDownHelper = new InStockWriteDownHelper();
                    break;
                case "SAL_OUTSTOCK":
                    wtiteDownHelper = new SaleOutStockWriteDownHelper();
                    break;
                case "STK_TRANSFEROUT":
                case "STK_TRANSFERDIRECT":
                    wtiteDownHelper = new TransferOutWriteDownHelper();
                    // Both transfer forms share one helper, which is told the caller's form id as
                    // given, in its original casing.
                    wtiteDownHelper.DestFormId = FormId;
                    break;
                case "STK_INSTOCK":
                    wtiteDownHelper = new SCMInStockWriteDownHelper();
                    break;
                default:
                    // Any unlisted form id also gets the transfer helper, with that form id set as
                    // DestFormId.
                    wtiteDownHelper = new TransferOutWriteDownHelper();
                    wtiteDownHelper.DestFormId = FormId;
                    break;
            }
            return wtiteDownHelper;
        }
    }
}
