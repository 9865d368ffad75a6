/*
 * A plain data carrier of string fields describing a bill to push, covering its scan number, type
 * and applicant details; it has no behaviour or validation.
 */
namespace Kingdee.BOS.Workflow.Models.ShareCenter
{
    public class FPYBillPushInfo
    {
        /// <summary>
        /// Every property defaults to null until it is set.
        /// </summary>
        public string fscanBillNo { get; set; }
        /// <summary>
        /// 业务系统表单ID
        /// </summary>
        public string fbillId { get; set; }
        /// <summary>
        /// 表单类型名称
        /// </summary>
        public string fbillTypeCode { get; set; }
        /// <summary>
        /// 表单类型描述
        /// </summary>
        public string fbillTypeDes { get; set; }
        public string fapplyUserName { get; set; }
        public string fapplyUserPhone { get; set; }
        public string fapplyErpUserName { get; set; }
        /// <summary>
        /// 申请完成人部门编码
        /// </summary>
        public string fapplyOrganizationCode { get; set; }
        /// <summary>
        /// 申请完成人部门名称
        /// </summary>
        public string fapplyOrganizationName { get; set; }
    }
}
