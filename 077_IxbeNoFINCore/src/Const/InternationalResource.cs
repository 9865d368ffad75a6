/*
 * Supplies localized prompt and label strings: prompts to choose an accounting system,
 * organization, policy or book, permission-denied messages for bill operations, a date-range
 * message, product and production type labels, and subtotal and total captions. Every property is
 * an instance getter that calls ResManager.LoadKDString with Chinese text, a key and
 * SubSystemType.FIN. A caller therefore needs an InternationalResource object, and each read
 * repeats the lookup. The class has no fields, so every instance yields the same results.
 */
using System;
using Kingdee.BOS.Resource;

namespace IxbeNo.FIN.Core.Const
{
    /// <summary>
    /// Needs only new InternationalResource() before any property is read; no setup or shared state
    /// is involved.
    /// </summary>
    public class InternationalResource
    {
        /// <summary>
        /// 请先选择会计核算体系
        ///</summary>
        public String PlsSelectAcctSys
        {
            // The first four prompts ask the user to choose a required context (system,
            // organization, policy, book) before going on; they differ only in text and key.
            get { return ResManager.LoadKDString("请先选择会计核算体系！", "003220000010453", SubSystemType.FIN); }
        }
        /// <summary>
        /// 请先选择核算组织
        /// </summary>
        public String PlsSelectAcctOrg
        {
            get { return ResManager.LoadKDString("请先选择核算组织！", "003220000010454", SubSystemType.FIN); }
        }
        /// <summary>
        /// 请先选择会计政策
        /// </summary>
        public String PlsSelectAcctPolicy
        {
            get { return ResManager.LoadKDString("请先选择会计政策！", "003220000010455", SubSystemType.FIN); }
        }
        /// <summary>
        /// 请先选择账簿
        /// </summary>
        public String PlsSelectAcctBook
        {
            get { return ResManager.LoadKDString("请先选择账薄！", "003220000010456", SubSystemType.FIN); }
        }
        /// <summary>
        /// 没有可用的会计政策，请结束初始化获取会计政策
        /// </summary>
        public String NoEndInitAcctPolicy
        {
            // Unlike the plain selection prompts, this one also names the remedy: finish
            // initialization so that an accounting policy becomes available.
            get { return ResManager.LoadKDString("没有可用的会计政策，请结束初始化获取会计政策！", "003220000010457", SubSystemType.FIN); }
        }
        /// <summary>
        /// 必录项[{0}]不能为空！
        /// </summary>
        public String MustInpuTCannotBeNull
        {
            // The result keeps a {0} placeholder for string.Format; formatting it with "Date"
            // gives 必录项[Date]不能为空！.
            get { return ResManager.LoadKDString("必录项[{0}]不能为空！", "003220000010458", SubSystemType.FIN); }
        }
        /// <summary>
        /// 没有单据的查看权限
        /// </summary>
        public String NoAccessViewBill
        {
            // The permission messages that follow share one pattern and differ by operation: view,
            // import, export, add, delete, modify and sync.
            get { return ResManager.LoadKDString("没有单据的查看权限！", "003220000010459", SubSystemType.FIN); }
        }
        /// <summary>
        /// 没有单据的引入权限
        /// </summary>
        public String NoAccessImportBill
        {
            get { return ResManager.LoadKDString("没有单据的引入权限！", "003220000010460", SubSystemType.FIN); }
        }
        /// <summary>
        /// 没有单据的引出权限
        /// </summary>
        public String NoAccessOutPutBill
        {
            get { return ResManager.LoadKDString("没有单据的引出权限！", "003220000010461", SubSystemType.FIN); }
        }
        /// <summary>
        /// 没有单据的新增权限
        /// </summary>
        public String NoAccessNewBill
        {
            get { return ResManager.LoadKDString("没有单据的新增权限！", "003220000010462", SubSystemType.FIN); }
        }
        /// <summary>
        /// 没有单据的删除权限
        /// </summary>
        public String NoAccessDeleteBill
        {
            get { return ResManager.LoadKDString("没有单据的删除权限！", "003220000010463", SubSystemType.FIN); }
        }
        /// <summary>
        /// 没有单据的修改权限
        /// </summary>
        public String NoAccessModifyBill
        {
            get { return ResManager.LoadKDString("没有单据的修改权限！", "003220000010464", SubSystemType.FIN); }
        }
        /// <summary>
        /// 没有单据的同步权限
        /// </summary>
        public String NoAccessSyncData
        {
            get { return ResManager.LoadKDString("没有单据的同步权限！", "003195000012017", SubSystemType.FIN); }
        }
        /// <summary>
        /// 结束日期不能小于开始日期
        /// </summary>
        public String EndDateLessStartDate
        {
            // Only the text is returned; no dates are compared here, so the caller decides when
            // the end date falls before the start date.
            get { return ResManager.LoadKDString("结束日期不能小于开始日期！", "003220000010465", SubSystemType.FIN); }
        }
        /// <summary>
        /// 主产品
        /// </summary>
        public String MainProduct
        {
            // Main, joint and secondary product labels form a trio; each is a separate lookup with
            // its own key.
            get { return ResManager.LoadKDString("主产品", "003220000010466", SubSystemType.FIN); }
        }
        /// <summary>
        /// 联产品
        /// </summary>
        public String JoinProduct
        {
            get { return ResManager.LoadKDString("联产品", "003220000010467", SubSystemType.FIN); }
        }
        /// <summary>
        /// 副产品
        /// </summary>
        public String SecondaryProduct
        {
            get { return ResManager.LoadKDString("副产品", "003220000010468", SubSystemType.FIN); }
        }

        /// <summary>
        /// 委外生产
        /// </summary>
        public String Producted_WW
        {
            // Outsourced, normal and simple production labels are three distinct strings; callers
            // pick one by property, not by an index.
            get { return ResManager.LoadKDString("委外生产", "003220000010469", SubSystemType.FIN); }
        }
        /// <summary>
        /// 普通生产
        /// </summary>
        public String Producted_Comm
        {
            get { return ResManager.LoadKDString("普通生产", "003220000010470", SubSystemType.FIN); }
        }
        /// <summary>
        /// 简单生产
        /// </summary>
        public String Producted_Sim
        {
            get { return ResManager.LoadKDString("简单生产", "003220000010471", SubSystemType.FIN); }
        }

        /// <summary>
        /// 小计
        /// </summary>
        public String Subtotal
        {
            // Subtotal and Summation are separate captions, one for partial sums and one for the
            // grand total; the getters share no state.
            get { return ResManager.LoadKDString("小计", "003220000010472", SubSystemType.FIN); }
        }
        /// <summary>
        /// 合计
        /// </summary>
        public String Summation
        {
            get { return ResManager.LoadKDString("合计", "003220000010473", SubSystemType.FIN); }
        }

    }
}
