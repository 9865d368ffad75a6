/*
 * Gathers, for one assignment result, the workflow activities that can come next or be jumped to,
 * and the person selections attached to each activity. Every next activity and every next or jump
 * person model is also copied into the "available" collections, which serve as one combined choice
 * list. Person models are keyed by ActivityId, so a later model for an activity replaces the
 * earlier one in place. CanSpecifyNext reports whether any next person model exists, and
 * GetConsentNextHandler turns the models that have selected users into a map from activity id to
 * users.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Workflow.Models.Assignment
{
    /// <summary>
    /// 调用人工处理的方法时携带的信息
    /// </summary>
    public class ActivityNextDealWith
    {
        public string AssignResultId { get; private set; }

        /// <summary>
        /// 可选下一个会签节点(管理员组合可以选择)
        /// </summary>
        public List<Activity> NextActivitysList { get; private set; }

        /// <summary>
        /// 可选跳转的节点
        /// </summary>
        public List<Activity> JumpActivitysList {
            get; private set;
        }

        public NextPersonModelList JumpActivityModelList { get; set; }

        /// <summary>
        /// 指定的下一个活动集合，包括处理人
        /// </summary>
        [CollectionProperty]
        public NextPersonModelList NextPersonModelsList { get; set; }

        /// <summary>
        /// 当前可选下一个会签节点(不管组合，是第一步审批选择列表)
        /// </summary>
        public List<Activity> AvailableNextActivities { get; private set; }

        /// <summary>
        /// 当前可选指定信息(不管组合，是第一步审批选择列表)
        /// </summary>
        [CollectionProperty]
        public NextPersonModelList AvailableNextPersonModels { get; private set; }

        #region 功能方法

        /// <summary>
        /// 构造函数
        /// </summary>
        public ActivityNextDealWith(string assignResultId)
        {
            // All collections are created here so the add methods and CanSpecifyNext can use them
            // without null checks, unless a caller later passes null to SetNextPersonModels.
            AssignResultId = assignResultId;
            NextActivitysList = new List<Activity>();
            NextPersonModelsList = new NextPersonModelList();
            AvailableNextActivities = new List<Activity>();
            AvailableNextPersonModels = new NextPersonModelList();
            JumpActivitysList = new List<Activity>();
            JumpActivityModelList = new NextPersonModelList();
        }

        /// <summary>
        /// 增加下一个节点
        /// </summary>
        public void AddNextActivity(Activity act)
        {
            this.NextActivitysList.Add(act);
            // Each next activity is also appended to the available list, so that list always holds
            // every next activity.
            this.AddAvailableActivity(act);
        }

        /// <summary>
        /// 指定人
        /// </summary>
        public void AddNextPersonModel(NextPersonModel nextPersonModel)
        {
            // Replaces by ActivityId and keeps the original position: adding models for activity
            // 5, then 7, then 5 again leaves two entries, [5 (second), 7].
            int index = this.NextPersonModelsList.ModelList.FindIndex(i => i.ActivityId == nextPersonModel.ActivityId);
            if (index >= 0)
            {
                this.NextPersonModelsList.ModelList[index] = nextPersonModel;
            }
            else
            {
                this.NextPersonModelsList.ModelList.Add(nextPersonModel);
            }
            this.AddAvailablePersonModel(nextPersonModel);
        }

        public void AddJumpPersonModel(NextPersonModel jumpPersonModel)
        {
            int index = this.JumpActivityModelList.ModelList.FindIndex(i => i.ActivityId == jumpPersonModel.ActivityId);
            if (index >= 0)
            {
                this.JumpActivityModelList.ModelList[index] = jumpPersonModel;
            }
            else
            {
                this.JumpActivityModelList.ModelList.Add(jumpPersonModel);
            }
            // Jump models share the available list with next models, so a jump model whose
            // ActivityId matches a next model replaces it there.
            this.AddAvailablePersonModel(jumpPersonModel);
        }

        /// <summary>
        /// 直接指定可选处理人
        /// </summary>
        public void SetNextPersonModels(NextPersonModelList nextPersonModelList)
        {
            // The whole list is replaced, but AvailableNextPersonModels is never cleared, so
            // entries merged earlier remain alongside the new ones.
            NextPersonModelsList = nextPersonModelList;
            if (nextPersonModelList != null && nextPersonModelList.ModelList != null)
            {
                foreach (NextPersonModel nextPersonModel in nextPersonModelList.ModelList)
                {
                    this.AddAvailablePersonModel(nextPersonModel);
                }
            }
        }

        /// <summary>
        /// 增加可选下一个节点
        /// </summary>
        public void AddAvailableActivity(Activity act)
        {
            // Unlike person models, activities are not checked for duplicates, so adding the same
            // activity twice gives two entries.
            this.AvailableNextActivities.Add(act);
        }

        /// <summary>
        /// 增加可选处理人
        /// </summary>
        public void AddAvailablePersonModel(NextPersonModel nextPersonModel)
        {
            int index = this.AvailableNextPersonModels.ModelList.FindIndex(i => i.ActivityId == nextPersonModel.ActivityId);
            if (index >= 0)
            {
                this.AvailableNextPersonModels.ModelList[index] = nextPersonModel;
            }
            else
            {
                this.AvailableNextPersonModels.ModelList.Add(nextPersonModel);
            }
        }

        /// <summary>
        /// 能否指定下一个节点
        /// </summary>
        public bool CanSpecifyNext(out string msg)
        {
            msg = "";
            bool isCan = true;
            // Only next person models count here; jump models and available models are not
            // considered.
            if (this.NextPersonModelsList.ModelList.Count == 0)
            {
                isCan = false;
                msg = ResManager.LoadKDString("找不到可以指定的审批节点，不能指定下一步处理人！", "002531030017251", SubSystemType.BOS);
            }

            return isCan;
        }

        /// <summary>
        /// 获取下一节点的人
        /// </summary>
        public Dictionary<int, IList<UserMember>> GetConsentNextHandler()
        {
            Dictionary<int, IList<UserMember>> consentNextHandler = new Dictionary<int, IList<UserMember>>();

            if (NextPersonModelsList != null)
            {
                foreach (var item in NextPersonModelsList.ModelList)
                {
                    // Activities whose selection is null or empty are left out, so the map can
                    // hold fewer entries than the model list.
                    if (!ListUtils.IsEmpty(item.SelectUserList))
                    {
                        // Dictionary.Add throws on a repeated key; AddNextPersonModel keeps
                        // ActivityId unique, but a list passed through SetNextPersonModels is
                        // stored as given.
                        consentNextHandler.Add(item.ActivityId, item.SelectUserList);
                    }
                }
            }

            return consentNextHandler;

        }

        #endregion
    }
}
