/*
 * Models a participant combination as an ordered list of rows. Each row pairs an IMember with an
 * And/Or operator, bracket strings, a participant label and a remark. Resolution is delegated row
 * by row: SetMemberWrapper and SetPreMemberWrapper forward to the Member of each row when it
 * implements ISetMemberWrapper and skip it otherwise. Each row also has a WrapperResult list of
 * UserMember, which starts empty and is never filled in this code.
 */
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Workflow.Models.Member;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Workflow.Models.Members
{
    /// <summary>参与人组合</summary>
    [System.Serializable]
    [Kingdee.BOS.Orm.DataEntity.DataEntityType]
    public class CombinationMember : BaseMember, ISetMemberWrapper
    {
        /// <summary>
        /// Fixed type key "Combination", returned whatever the instance's state.
        /// </summary>
        public override string MemberTypeId()
        {
            return "Combination";
        }

        public override string MemberTypeName(Context ctx)
        {
            // The display name is loaded from resources by its key, so it follows the current
            // language.
            return ResManager.LoadKDString("参与人组合", "002534030017254", SubSystemType.WorkFlow);
        }


        /// <summary>
        /// Set to an empty list by the constructor, but the setter accepts any value, including
        /// null, which would make both wrapper methods throw when they iterate.
        /// </summary>
        private List<CombinationMemberRow> _memberRow;
        [CollectionProperty] public List<CombinationMemberRow> MemberRow
        {
            get { return _memberRow; }
            set
            {
                _memberRow = value;
            }
        }

        /// <summary> 设计器版本 </summary>
        public int FlowDesignerVersion { get; set; }

        /// <summary>构造函数</summary>
        public CombinationMember()
        {
            _memberRow = new List<CombinationMemberRow>();
        }


        /// <summary>
        /// Rows are resolved in list order. A row whose Member is null or does not implement
        /// ISetMemberWrapper is skipped, because `is` returns false for null.
        /// </summary>
        public void SetMemberWrapper(BOSExpressionContext expContext)
        {
            foreach (var memberRow in _memberRow)
            {
                //将参与者成员转化为最终的值
                if (memberRow.Member is ISetMemberWrapper)
                {
                    ((ISetMemberWrapper)memberRow.Member).SetMemberWrapper(expContext);
                }
            }
        }
        /// <summary>
        /// Walks the rows like SetMemberWrapper, passing the previous user, post and activity ids
        /// unchanged to each member that can resolve itself.
        /// </summary>
        public void SetPreMemberWrapper(BOSExpressionContext expContext, long previousUserId, long previousPostId, int previousActId)
        {
            foreach (var memberRow in _memberRow)
            {
                //将参与者成员转化为最终的值
                if (memberRow.Member is ISetMemberWrapper)
                {
                    ((ISetMemberWrapper)memberRow.Member).SetPreMemberWrapper(expContext,previousUserId, previousPostId, previousActId);
                }
            }
        }
    }

    [System.Serializable]
    [Kingdee.BOS.Orm.DataEntity.DataEntityType]
    public class CombinationMemberRow
    {
        /// <summary>
        /// Defaults to And, so a row that never sets Logic is joined with And.
        /// </summary>
        private CombinationLogic _logic = CombinationLogic.And;
        /// <summary>与或</summary>
        [SimpleProperty]
        public CombinationLogic Logic
        {
            get { return _logic; }
            set { _logic = value; }
        }

        /// <summary>左括号</summary>
        [SimpleProperty]
        public string LeftBracket { get; set; }

        /// <summary>参与者</summary>
        [SimpleProperty]
        public string Participant { get; set; }

        /// <summary>参与者成员</summary>
        [Kingdee.BOS.Orm.DataEntity.ComplexProperty]
        public IMember Member { get; set; }

        /// <summary>备注</summary>
        [SimpleProperty]
        public string Remark { get; set; }

        /// <summary>右括号</summary>
        [SimpleProperty]
        public string RightBracket { get; set; }

        /// <summary>
        /// Starts as an empty list in the constructor; nothing in this code adds entries, and the
        /// setter can replace it with null.
        /// </summary>
        private List<UserMember> _wrapperResult;
        public List<UserMember> WrapperResult
        {
            get { return _wrapperResult; }
            set
            {
                _wrapperResult = value;
            }
        }

        /// <summary>构造函数</summary>
        public CombinationMemberRow()
        {
            _wrapperResult = new List<UserMember>();
        }
    }
}
