/*
 * Describes a department participant member that either names a department directly or refers to
 * one through an expression variable. Before use, SetMemberWrapper or SetPreMemberWrapper resolves
 * a variable Id into IdWarpper. For the default Const type, IdWarpper is left as it was.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Workflow.Models.Member;
using Kingdee.BOS.WorkflowMember;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.Models.Members
{
    [Serializable]
    [DataEntityType]
    public class DepartmentMemeber : BaseMember, ISetMemberWrapper
    {
        public override string MemberTypeId()
        {
            return "Department";
        }

        public override string MemberTypeName(Context ctx)
        {
            return ResManager.LoadKDString("部门", "002534030017257", SubSystemType.WF);
        }

        /// <summary>
        /// Defaults to Const, so a member created without setting the type is not treated as a
        /// variable.
        /// </summary>
        private DepartmentMemeberType _departmentMemeberType = DepartmentMemeberType.Const;

        [SimpleProperty]
        public DepartmentMemeberType DepartmentMemeberType 
        {
            get
            {
                return _departmentMemeberType;
            }
            set 
            {
                _departmentMemeberType = value;
            }
        }

        /// <summary>
        /// 包装器(目前指变量)
        /// </summary>
        public String IdWarpper { get; set; }

        [SimpleProperty]
        public Boolean InculdeSubs { get; set; }

        [DefaultValue(false)]
        [SimpleProperty]
        public Boolean GetParent { get; set; }

        /// <summary>
        /// 部门级别
        /// </summary>
        [SimpleProperty]
        public DepartmentLatitude DepartmentLatitude { get; set; }

        /// <summary>
        /// Only the Variable type is resolved. Id is wrapped in braces and parsed, so an Id "x"
        /// becomes the text "{x}" evaluated against expContext, and the result lands in IdWarpper.
        /// </summary>
        public void SetMemberWrapper(BOSExpressionContext expContext)
        {
            if (this.DepartmentMemeberType == DepartmentMemeberType.Variable)
            {
                this.IdWarpper = new DynamicText("{" + this.Id + "}").Parse(expContext);
            }
        }

        /// <summary>
        /// The previous user, post and activity ids are ignored; this simply delegates to
        /// SetMemberWrapper.
        /// </summary>
        public void SetPreMemberWrapper(BOSExpressionContext expContext, long previousUserId, long previousPostId, Int32 previousActId)
        {
            SetMemberWrapper(expContext);
        }
    }
}
