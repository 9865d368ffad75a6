namespace IxbeNo.Core.SCM.PUR
{
    public class PurchaseOrderChangeFlagEnum
    {
        /// <summary>
        /// Values 0 to 2 map to the order variants A to C.
        /// </summary>
        public enum ChangeType
        {
            A=0,//采购订单(A)
            B=1,//采购订单(B)
            C=2 //采购订单(C)
        }

        /// <summary>
        /// N=0 means no change has been recorded; any non-zero value marks a row as added, changed
        /// or deleted.
        /// </summary>
        public enum ChangeFlag
        {
            N = 0,//无变更记录
            I = 1,//新增明细行
            C = 2,//变更
            D = 3,//删除
        }
    }
}
