/*
 * Lets a user pick the next handlers for one or more workflow activities in a grid, then writes
 * the picks back into the model list passed in from the parent. OnInitialize reads the custom
 * parameters, fills the FNextNode combo, and builds dictNextPerson, which holds one candidate
 * collection per activity. SetEntryData rebuilds the FEntity grid from those collections and then
 * fills post values in bulk. GetEntryData reads the checked rows back into the matching
 * NextPersonModel entries. The process definition is taken once from the parent view's session,
 * and user posts are cached per user ID.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.FileServer;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.Excel;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Enums;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.PlugIns.Participant;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// Base form plug-in holding the shared state for next-handler assignment. Derived plug-ins
    /// customize it through UpdateActivityNextPersonCollection, SetPersonModelData, IsActualHandler
    /// and InitComboFieldEditor.
    /// </summary>
    [HotUpdate]
    public class AssignNextHandlerBase : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 流程设计器传入的默认处理人
        /// </summary>
        protected NextPersonModelList m_NextPersonModelList;

        /// <summary>
        /// 原活动节点历史被分配的处理行
        /// </summary>
        protected Dictionary<int, List<string>> dictOriginalActivityUserIds = new Dictionary<int, List<string>>();

        /// <summary>
        /// 读取环节表运行时参与者集合，活动环节ID-环节模板参与者
        /// </summary>
        protected Dictionary<int, ActivityNextPersonCollection> dictNextPerson;

        /// <summary>
        /// Activity IDs kept as strings, split from the comma-separated CountersignActivityIds
        /// parameter. SetEntryData looks up activityId.ToString() here; for a listed activity,
        /// users found in dictOriginalActivityUserIds are pre-checked.
        /// </summary>
        protected string[] countersignActivityIds;

        protected bool canAddParticipant;

        /// <summary>
        /// When true, OnInitialize clears every model's selected users and SetEntryData writes
        /// every row unchecked, so the user has to tick handlers again.
        /// </summary>
        protected bool nextHandlerControl;

        /// <summary>
        /// Read from the CurrentActivityId parameter, falling back to 0. ParallelActivityIds uses
        /// it to find the lines coming into this activity.
        /// </summary>
        private int currentActivityId;

        /// <summary>
        /// 流程图定义
        /// </summary>
        private Process _processDefine;

        /// <summary>
        /// 并行汇入当前活动的前序活动ID
        /// </summary>
        private int[] _parallelActivityIds;

        /// <summary>
        /// 用户ID-用户岗位缓存
        /// </summary>
        private Dictionary<string, List<KeyValuePair<int, string>>> dictUserPost = new Dictionary<string, List<KeyValuePair<int, string>>>();

        /// <summary>
        /// 获取或设置并行汇入当前活动的前序活动ID
        /// </summary>
        protected int[] ParallelActivityIds
        {
            get
            {
                if (this._parallelActivityIds == null)
                {
                    _parallelActivityIds = new int[0];
                    if (ProcessDefine == null)
                        return _parallelActivityIds;
                    Activity activity = ProcessDefine.Activities.FirstOrDefault(m => m.ActivityId == this.currentActivityId);
                    if (activity == null)
                        return _parallelActivityIds;
                    if (activity.InModel != ActivityInModel.AndOr)
                        return _parallelActivityIds;
                    this._parallelActivityIds = ProcessDefine.Lines.Where(m => m.TargetId == currentActivityId && m.SourceId != null)
                        .Select(m => m.SourceId.Value)
                        .Distinct()
                        .ToArray();
                }
                return _parallelActivityIds;
            }
            // Lets derived code supply its own list. Assigning null makes the next get recompute
            // it from the process definition.
            set { _parallelActivityIds = value; }
        }

        /// <summary>
        /// 流程图定义
        /// </summary>
        private Process ProcessDefine
        {
            // On first success the Process is read from the parent session under
            // ProcessSessionKey, then nulled and removed there, so only the first reader gets it.
            // Later reads use the cached field. While the key is absent the field stays null and
            // each access tries the session again.
            get
            {
                if (_processDefine == null)
                {
                    //获取流程图
                    if (View.ParentFormView != null && View.ParentFormView.Session != null
                        && View.ParentFormView.Session.ContainsKey("ProcessSessionKey"))
                    {
                        _processDefine = View.ParentFormView.Session["ProcessSessionKey"] as Process;
                        View.ParentFormView.Session["ProcessSessionKey"] = null;
                        View.ParentFormView.Session.Remove("ProcessSessionKey");
                    }
                }
                return _processDefine;
            }
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Object2Int falls back to 0 when the parameter is missing or not numeric.
            this.currentActivityId = ObjectUtils.Object2Int(e.Paramter.GetCustomParameter("CurrentActivityId"), 0);

            var nexPersonModelData = e.Paramter.GetCustomParameter("NextPersonModel") as string;
            if (nexPersonModelData != null)
            {
                // The model list comes from WorkflowSerializer text. InitComboFieldEditor,
                // InitNextPersonCollection and the nextHandlerControl loop all iterate it.
                this.m_NextPersonModelList = WorkflowSerializer.Default.Deserialize<NextPersonModelList>(nexPersonModelData);
            }
            var userIdData = e.Paramter.GetCustomParameter("OriginalUserIds") as string;
            if (userIdData != null)
            {
                // Activity ID → user IDs saved by an earlier operation. When the parameter is
                // absent, the empty dictionary from the field initializer stays in place.
                dictOriginalActivityUserIds = SerializatonUtil.DeserializeFromBase64<Dictionary<int, List<string>>>(userIdData);
            }
            string ids = Convert.ToString(e.Paramter.GetCustomParameter("CountersignActivityIds"));
            // Convert.ToString(null) gives an empty string, and splitting it yields one empty
            // entry that matches no activity ID.
            countersignActivityIds = ids.Split(',');
            // Convert.ToBoolean(null) returns false, so a missing flag parameter means false.
            canAddParticipant = Convert.ToBoolean(e.Paramter.GetCustomParameter("CanAddParticipant"));
            nextHandlerControl = Convert.ToBoolean(e.Paramter.GetCustomParameter("NextHandlerControl"));
            if (nextHandlerControl)
            {
                // This runs before InitNextPersonCollection, so each collection built next starts
                // with an empty SelectUserMemberIdsList.
                foreach (var model in m_NextPersonModelList.ModelList)
                {
                    model.SelectUserList.Clear();
                }
            }
            // Both calls read m_NextPersonModelList. The combo must hold activity items before
            // GetActivityId and InitPostFilter read FNextNode.
            this.InitComboFieldEditor();
            this.InitNextPersonCollection();
        }

        /// <summary>
        /// 获取环节操作保存的处理人ID集合
        /// </summary>
        /// <param name="activityId"></param>
        /// <returns></returns>
        protected List<string> GetOriginalActivityUserIds(int activityId)
        {
            // Returns the list stored in the dictionary itself, so changing the result changes
            // dictOriginalActivityUserIds. An unknown activity gives a new empty list.
            List<string> list = new List<string>();
            if (dictOriginalActivityUserIds.ContainsKey(activityId))
            {
                list = dictOriginalActivityUserIds[activityId];
            }
            return list;
        }

        /// <summary>
        /// 获取当前活动环节处理人ID集合
        /// </summary>
        /// <param name="activityId"></param>
        /// <returns></returns>
        protected List<string> GetCurrentActivityUserIds(int activityId)
        {
            // An activityId of 0 means all parallel predecessor activities, otherwise just that
            // one. Collects distinct user IDs whose member has a non-empty name and at least one
            // participant definition. For example, members "8" (with a definition), "9" (no
            // definitions) and "8" again in another activity give ["8"].
            List<string> list = new List<string>();
            var ids = activityId == 0 ? ParallelActivityIds : new[] { activityId };
            foreach (var id in ids)
            {
                if (!ListUtils.IsEmpty(dictNextPerson) && dictNextPerson.ContainsKey(id))
                {
                    var entryObj = dictNextPerson[id];
                    if (entryObj != null)
                    {
                        foreach (var entry in entryObj.AllUserMembers.Values)
                        {
                            if (!string.IsNullOrEmpty(entry.Member.Name) && !ListUtils.IsEmpty(entry.ParticipantsDefinition) && !list.Contains(entry.Member.Id))
                            {
                                list.Add(entry.Member.Id);
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Hides the FBasePost column when the participant designer offers no type with ID "Post".
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            ParticipantDesignManager designManager = new ParticipantDesignManager(this.View, null, false);
            var participantTypeInfos = designManager.GetTypeInfos();
            if (!participantTypeInfos.Any(t => t.Id.Equals("Post")))
            {
                this.View.GetControl("FBasePost").Visible = false;
            }
        }

        #region private Method

        /// <summary>
        /// 初始化表单数据 
        /// </summary>
        /// <param name="activityId"></param>
        /// <param name="policy"></param>
        protected void SetEntryData(int activityId, RejectPolicy policy)
        {
            // The grid is cleared first, so row indexes restart at 0 and match the running counter
            // below.
            this.View.Model.DeleteEntryData("FEntity");

            //标识增加行
            int isCheck = 0;
            //获取FEntity实体数据
            Entity FEntity = this.View.BillBusinessInfo.GetEntity("FEntity");
            //获取FNextHandler字段
            BaseDataField NextHandlerField = this.View.BillBusinessInfo.GetField("FNextHandler") as BaseDataField;
            //获取FBasePost字段
            BaseDataField PostField = this.View.BillBusinessInfo.GetField("FBasePost") as BaseDataField;
            //存取岗位ID-行
            Dictionary<int, int> postDct = new Dictionary<int, int>();
            //存取需要赋值的岗位――UserId对应的岗位集合数据
            Dictionary<int, long> needPostUserDct = new Dictionary<int, long>();

            var ids = activityId == 0 ? ParallelActivityIds : new[] { activityId };
            foreach (var id in ids)
            {
                if (!this.dictNextPerson.ContainsKey(id))
                {
                    Logger.Error("WF.SetEntryData", string.Format("AcitivityId={0} not exists", id), null);
                    continue;
                }
                // The hook runs before each activity's rows are written, so a derived class can
                // change that activity's collection first.
                this.UpdateActivityNextPersonCollection(id);
                SetEntryData(id, policy, FEntity, NextHandlerField, PostField, postDct, needPostUserDct, ref isCheck);
            }

            // No row needs a post, so only the view refresh is left.
            if (postDct.Keys.Count == 0 && needPostUserDct.Count == 0)
            {
                View.UpdateView("FEntity");
                return;
            }

            //解析需要设置岗位的单据属性
            if (needPostUserDct.Count > 0)
            {
                //查询岗位ID
                var postList = WorkflowParticipantServiceHelper.GetUserPostList(View.Context, needPostUserDct.Values.ToList());
                if (postList != null && postList.Count > 0)
                {
                    // Rows are deduplicated with UserIdComparer and keyed by FUSERID text.
                    // needPostUserDct holds long user IDs, so they are converted to strings to
                    // match those keys.
                    var dictUserPost = postList.Distinct(new UserIdComparer())
                        .ToDictionary(t => t["FUSERID"].ToString());
                    foreach (var key in needPostUserDct.Keys)
                    {
                        if (dictUserPost.Keys.Contains(needPostUserDct[key].ToString()))
                        {
                            // Rows whose user has no post in the result stay out of postDct and
                            // keep an empty post field.
                            postDct[key] = Convert.ToInt32(dictUserPost[needPostUserDct[key].ToString()]["FPOSTID"]);
                        }
                    }
                }
            }

            //为岗位字段赋值
            if (postDct.Keys.Count == 0)
            {
                View.UpdateView("FEntity");
                return;
            }

            //获取岗位
            //FilterClauseWihtKey
            QueryBuilderParemeter queryParam = new QueryBuilderParemeter();
            queryParam.FormId = "WF_D_ParticipantPost";
            // Distinct post IDs decide the filter form. One ID uses a bound parameter, up to 50
            // are inlined as integers in an IN list, and more are joined through a table-valued
            // parameter. For example, postDct values {10, 10, 12} give "FPOSTID in(10,12)".
            var pkValues = postDct.Values.Distinct().ToArray();
            if (pkValues.Length == 1)
            {
                queryParam.FilterClauseWihtKey = "FPOSTID=@FPOSTID";
                queryParam.SqlParams.Add(new SqlParam("@FPOSTID", KDDbType.Int64, pkValues[0]));
            }
            else if (pkValues.Length <= 50)
            {
                queryParam.FilterClauseWihtKey = "FPOSTID in(" + string.Join(",", pkValues) + ")";
            }
            else
            {
                // GetSqlWithCardinality produces a table expression over @PKValue. It is joined as
                // "sp" with its FId matched against FPOSTID.
                string tableName = StringUtils.GetSqlWithCardinality(pkValues.Length, "@PKValue", 1, true);
                ExtJoinTableDescription extJoinTable = new ExtJoinTableDescription()
                {
                    TableName = tableName,
                    TableNameAs = "sp",
                    FieldName = "FId",
                    ScourceKey = "FPOSTID",
                };
                queryParam.ExtJoinTables.Add(extJoinTable);
                queryParam.SqlParams.Add(new SqlParam("@PKValue", KDDbType.udt_inttable, pkValues));
            }
            // Loads full post objects of the FBasePost reference type. A null result leaves the
            // rows without posts and only refreshes.
            var posts = BusinessDataServiceHelper.LoadFromCache(base.Context, PostField.RefFormDynamicObjectType, queryParam);
            if (posts == null)
            {
                View.UpdateView("FEntity");
                return;
            }
            // Keyed by the post's long Id. The int values in postDct convert implicitly for the
            // Contains check below.
            var dictPost = posts.ToDictionary(p => (long)p["Id"]);

            foreach (var t in postDct)
            {
                if (dictPost.Keys.Contains(t.Value))
                {
                    var entityData = View.Model.GetEntityDataObject(FEntity, t.Key);
                    // Both the reference object and its ID property are set, so the row shows the
                    // post and stores its key.
                    PostField.DynamicProperty.SetValueFast(entityData, dictPost[t.Value]);
                    PostField.RefIDDynamicProperty.SetValue(entityData, dictPost[t.Value]["Id"]);
                }
            }

            View.UpdateView("FEntity");
        }

        /// <summary>
        /// Reads the grid back for one activity, or for every parallel predecessor when activityId
        /// is 0, and skips IDs missing from dictNextPerson. For RejectToOriginalPoint only the
        /// first matching model's ActHandlerList is replaced with the checked members. Any other
        /// policy replaces both UserList and SelectUserList through SetNextPersonModelUserMembers.
        /// </summary>
        protected void GetEntryData(int activityId, RejectPolicy policy)
        {
            var ids = activityId == 0 ? ParallelActivityIds : new[] { activityId };
            foreach (var id in ids)
            {
                if (dictNextPerson.ContainsKey(id) == false)
                {
                    Logger.Error("WF.GetEntryData", string.Format("AcitivityId={0} not exists", id), null);
                    continue;
                }
                List<UserMember> user = new List<UserMember>();
                List<UserMember> selectUser = new List<UserMember>();
                if (policy == RejectPolicy.RejectToOriginalPoint)
                {
                    this.ReadEntryUserMembers(id, user, selectUser);
                    //处理退回上一步的情况,需迁移处理人列表到退回的状态来
                    foreach (var model in this.m_NextPersonModelList.ModelList)
                    {
                        if (id == model.ActivityId)
                        {
                            model.ActHandlerList = selectUser;
                            break;
                        }
                    }
                }
                else
                {
                    this.ReadEntryUserMembers(id, user, selectUser);
                    this.SetNextPersonModelUserMembers(id, user, selectUser);
                }
            }
        }

        protected void InitEntryData(int activityId, RejectPolicy policy)
        {
            SetEntryData(activityId, policy);
        }

        /// <summary>
        /// 根据动态SQL，构建参与者查询岗位过滤条件
        /// </summary>
        /// <returns></returns>
        protected string InitPostFilter()
        {
            // Builds a post filter for the handler on the current FEntity row. Post IDs come from
            // GetReceiverPostIds for the activity chosen in FNextNode, or from the user's own
            // posts when that user is not listed. The trailing " 0" closes the comma list, so
            // posts [3, 8] give " t0.FPOSTID in (3,8, 0)" and no posts give " t0.FPOSTID in ( 0)".
            // A row without a handler yields an empty string.
            string filter = "";
            int rowIndex = View.Model.GetEntryCurrentRowIndex("FEntity");
            var dynObj = (DynamicObject)View.Model.GetValue("FNextHandler", rowIndex);
            if (dynObj != null && dynObj["Id"] != null)
            {
                string id = Convert.ToString(dynObj["Id"]);
                int activityId = Convert.ToInt32(View.Model.GetValue("FNextNode"));
                var receiverPostIds = this.GetReceiverPostIds(activityId);
                string post = "";
                List<int> postIds;
                if (receiverPostIds.TryGetValue(id, out postIds) == false)
                {
                    postIds = this.GetUserPosts(id).Select(t => t.Key).ToList();
                }
                foreach (int p in postIds)
                {
                    post = post + p + ",";
                }
                filter = string.Format(" t0.FPOSTID in ({0} 0)", post);
            }
            return filter;
        }

        /// <summary>
        /// 获取下一活动id
        /// </summary>
        /// <returns></returns>
        protected int GetActivityId()
        {
            // FNextNode holds the activity ID text set by InitComboFieldEditor, converted back to
            // an int here.
            return Convert.ToInt32(View.Model.GetValue("FNextNode"));
        }

        /// <summary>
        /// For the model matching activityId, RejectToOriginalPoint requires a non-empty
        /// ActHandlerList and RejectToFirstOwner a non-empty SelectUserList; &amp;&amp; binds
        /// tighter than ||, so each check pairs with its policy. Other policies always pass. On
        /// failure it shows the activity name and returns false. On success the matching model is
        /// handed out through rejectActivityModel. When no model matches, it returns true and
        /// leaves rejectActivityModel unchanged.
        /// </summary>
        protected bool Validate(int activityId, ref NextPersonModel rejectActivityModel, RejectPolicy policy)
        {
            string activityNames = "";
            foreach (var item in m_NextPersonModelList.ModelList)
            {
                if (activityId == item.ActivityId)
                {
                    if (policy == RejectPolicy.RejectToOriginalPoint && item.ActHandlerList.Count == 0
                        || policy == RejectPolicy.RejectToFirstOwner && item.SelectUserList.Count == 0)
                    {
                        activityNames = item.ActivityName;
                        break;
                    }
                    else
                    {
                        rejectActivityModel = item;
                    }
                }
            }
            if (activityNames.IsNullOrEmptyOrWhiteSpace() == false)
            {
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("请选择节点“{0}”的处理人!", "002406030024404", SubSystemType.WF), activityNames));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Called by SetEntryData for each activity before its rows are written. It does nothing by
        /// default.
        /// </summary>
        protected virtual void UpdateActivityNextPersonCollection(int activityId)
        {

        }

        /// <summary>
        /// Called with the matched model just before its UserList and SelectUserList are
        /// overwritten.
        /// </summary>
        protected virtual void SetPersonModelData(NextPersonModel nextPersonModel)
        {
        }

        /// <summary>
        /// When overridden to return true, participant definitions for grid rows are looked up in
        /// ActualHandlerList instead of AllUserMembers.
        /// </summary>
        protected virtual bool IsActualHandler()
        {
            return false;
        }

        /// <summary>
        /// 获取用户对应的岗位
        /// </summary>
        /// <param name="activityId"></param>
        /// <returns></returns>
        private Dictionary<string, List<int>> GetReceiverPostIds(int activityId)
        {
            // Works in two passes over the activity model's UserList. Members of a post-controlled
            // type add their own non-zero PostId under their user ID. Other members, only if their
            // user ID is still absent, get every post from GetUserPosts. For example, user "5"
            // listed as Post with PostId 12 and again as Role gives ["5"] = [12] with no lookup. A
            // post-controlled member with PostId 0 leaves an empty list for that user.
            Dictionary<string, List<int>> dict = new Dictionary<string, List<int>>();
            var members = this.GetNextPersonModelUserMembers(activityId);
            List<UserMember> nonCtrlEntities = new List<UserMember>();
            foreach (var entry in members)
            {
                if (IsPostCtrlParticipantType(entry.ParticipantType))
                {
                    List<int> posts;
                    if (dict.TryGetValue(entry.Id, out posts) == false)
                    {
                        posts = new List<int>();
                        dict.Add(entry.Id, posts);
                    }
                    if (entry.PostId != 0)
                    {
                        posts.Add(entry.PostId);
                    }
                }
                else
                {
                    nonCtrlEntities.Add(entry);
                }
            }
            foreach (var entry in nonCtrlEntities)
            {
                List<int> posts;
                if (dict.TryGetValue(entry.Id, out posts) == false)
                {
                    posts = new List<int>();
                    dict.Add(entry.Id, posts);
                    var postList = GetUserPosts(entry.Id);
                    foreach (var post in postList)
                    {
                        posts.Add(post.Key);
                    }
                }
            }
            return dict;
        }

        /// <summary>
        /// Compares the type IDs that GetParticipantTypeId produces. It covers the same three
        /// member kinds as NextPersonUserMember.IsPostCtrlParticipantType.
        /// </summary>
        private bool IsPostCtrlParticipantType(string participantType)
        {
            switch (participantType)
            {
                case "Post":
                case "Staff":
                case "ReportLine":
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first matching model's own UserList reference, or a new empty list when no
        /// model matches.
        /// </summary>
        private List<UserMember> GetNextPersonModelUserMembers(int activityId)
        {
            List<UserMember> members = new List<UserMember>();
            foreach (var item in this.m_NextPersonModelList.ModelList)
            {
                if (activityId == item.ActivityId)
                {
                    members = item.UserList;
                    break;
                }
            }
            return members;
        }

        /// <summary>
        /// Only the first model with this ActivityId is updated. Its lists are replaced by the
        /// given list objects.
        /// </summary>
        private void SetNextPersonModelUserMembers(int activityId, List<UserMember> userMemberList, List<UserMember> selectMemberList)
        {
            foreach (var item in this.m_NextPersonModelList.ModelList)
            {
                if (activityId == item.ActivityId)
                {
                    this.SetPersonModelData(item);
                    item.UserList = userMemberList;
                    item.SelectUserList = selectMemberList;
                    break;
                }
            }
        }

        /// <summary>
        /// Writes one grid row: the check state, the participant type text, and a new handler
        /// reference object carrying only Id and Name. For the post, a non-zero member PostId is
        /// used directly. Otherwise the first non-zero entry of listPostIds is used, or 0 if all
        /// entries are zero. When listPostIds is empty the user ID is queued for a post query,
        /// which needs a numeric ID for Convert.ToInt64. For example, PostId 0 with listPostIds [0,
        /// 7] puts 7 in postDct.
        /// </summary>
        private void SetEntryRowValue(Entity FEntity, int row, BaseDataField NextHandlerField, Dictionary<int, int> postDct, Dictionary<int, long> needPostUserDct, string policyDisplayName, UserMember userMember, List<int> listPostIds, int isCheck)
        {
            View.Model.SetValue("FCheckBox", isCheck, row);

            var nextHandlerRow = View.Model.GetEntityDataObject(FEntity, row);

            View.Model.SetValue("FParticipantType", policyDisplayName, row);
            var dynamicObjRet = new DynamicObject(NextHandlerField.RefFormDynamicObjectType);
            dynamicObjRet["Id"] = userMember.Id;
            dynamicObjRet["Name"] = userMember.Name;
            NextHandlerField.DynamicProperty.SetValueFast(nextHandlerRow, dynamicObjRet);
            NextHandlerField.RefIDDynamicProperty.SetValue(nextHandlerRow, userMember.Id);
            if (userMember.PostId == 0)
            {
                if (listPostIds.Count > 0)
                {
                    int postId = 0;
                    foreach (var i in listPostIds)
                    {
                        if (i != 0)
                        {
                            postId = i;
                            break;
                        }
                    }
                    postDct[row] = postId;
                }
                else
                {
                    needPostUserDct[row] = Convert.ToInt64(userMember.Id);
                }
            }
            else
            {
                postDct[row] = userMember.PostId;
            }
        }

        /// <summary>
        /// 读取用户选择数据
        /// </summary>
        /// <param name="activityId"></param>
        /// <param name="userMemberList"></param>
        /// <param name="selectMemberList"></param>
        private void ReadEntryUserMembers(int activityId, List<UserMember> userMemberList, List<UserMember> selectMemberList)
        {
            // Rows tagged with this activity, plus rows whose ActivityId is 0, are read. Rows
            // without a handler are skipped.
            Entity entity = View.BusinessInfo.GetEntity("FEntity");
            var entitys = View.Model.GetEntityDataObject(entity)
                .Where(m => ObjectUtils.Object2Int(m["ActivityId"], 0) == activityId || ObjectUtils.Object2Int(m["ActivityId"], 0) == 0)
                .ToList();
            foreach (var item in entitys)
            {
                DynamicObject dynObj = (DynamicObject)item["FNextHandler"];
                if (dynObj != null)
                {
                    var userMemberId = Convert.ToString(dynObj["Id"]);
                    List<IMember> memberList = this.GetParticipantTypeByNextPersonUserMember(activityId, userMemberId);
                    // Without a stored participant definition, the row becomes one member with an
                    // empty ParticipantType and the row's post.
                    if (memberList.Count == 0)
                    {
                        var member1 = new UserMember()
                        {
                            Id = userMemberId,
                            Name = Convert.ToString(dynObj["Name"]),
                            ParticipantType = ""
                        };
                        var basePost = (DynamicObject)item["FBasePost"];
                        if (basePost != null)
                        {
                            member1.PostId = Convert.ToInt32(basePost["Id"]);
                        }
                        userMemberList.Add(member1);

                        // A checked row (FCheckBox 1) also puts its member into the selected list.
                        var checkInfo = Convert.ToInt32(item["FCheckBox"]);
                        if (checkInfo == 1)
                        {
                            selectMemberList.Add(member1);
                        }
                        continue;
                    }

                    // One member is produced per participant definition, all with the same Id,
                    // Name and post. For example, a checked user found through a Role and a Post
                    // definition adds two members, of types "Role" and "Post", to both lists.
                    foreach (IMember member in memberList)
                    {
                        var member1 = new UserMember()
                        {
                            Id = userMemberId,
                            Name = Convert.ToString(dynObj["Name"]),
                            ParticipantType = GetParticipantTypeId(member)
                        };
                        var postobj = (DynamicObject)item["FBasePost"];
                        if (postobj != null)
                        {
                            member1.PostId = Convert.ToInt32(postobj["Id"]);
                        }
                        userMemberList.Add(member1);

                        var checkInfo = Convert.ToInt32(item["FCheckBox"]);
                        if (checkInfo == 1)
                        {
                            selectMemberList.Add(member1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the participant definitions for a user ID in the activity's collection and returns
        /// the stored list itself. ActualHandlerList is searched linearly, while AllUserMembers is
        /// looked up by key. When nothing is found, a new empty list is returned.
        /// </summary>
        private List<IMember> GetParticipantTypeByNextPersonUserMember(int activityId, string userMemberId)
        {
            List<IMember> participantList = new List<IMember>();
            if (IsActualHandler())
            {
                var members = dictNextPerson[activityId].ActualHandlerList;
                foreach (var entry in members)
                {
                    if (entry.Member.Id == userMemberId)
                    {
                        return entry.ParticipantsDefinition;
                    }
                }
            }
            else
            {
                var userMemberDct = dictNextPerson[activityId].AllUserMembers;
                if (userMemberDct != null && userMemberDct.ContainsKey(userMemberId))
                {
                    //已选中的处理人对应参与者定义，直接返回
                    var userMember = dictNextPerson[activityId].AllUserMembers[userMemberId];
                    if (userMember.Member.Id == userMemberId)
                    {
                        return userMember.ParticipantsDefinition;
                    }
                }
            }
            return participantList;
        }

        /// <summary>
        /// 初始化操作环节处理人集合
        /// </summary>
        private void InitNextPersonCollection()
        {
            // Builds one collection per model entry. The scheme name is taken from the first
            // actual participant, or is empty when there is none. The user list is copied with
            // ToList, and the selected users' IDs are copied in. Each ActivityId must appear once
            // in the model list, because Dictionary.Add throws on a repeated key.
            dictNextPerson = new Dictionary<int, ActivityNextPersonCollection>();
            foreach (var item in m_NextPersonModelList.ModelList)
            {
                var participants = GetUserParticipantType(item);
                var schemeName = "";
                if (item.ActualParticipantsList.Count > 0)
                {
                    schemeName = item.ActualParticipantsList[0].SchemeName;
                }
                var actualHandlerList = item.ActHandlerList;
                var userMemberList = item.UserList;

                var collection = new ActivityNextPersonCollection(schemeName, item.ActivityId, participants, actualHandlerList, userMemberList.ToList());
                foreach (var userMember in item.SelectUserList)
                {
                    collection.SelectUserMemberIdsList.Add(userMember.Id);
                }
                this.dictNextPerson.Add(item.ActivityId, collection);
            }
        }
        /// <summary>
        /// 初始化下拉字段
        /// </summary>
        protected virtual void InitComboFieldEditor()
        {
            // Items follow the model-list order. Each value is the activity ID as text, which
            // GetActivityId parses back.
            List<EnumItem> enumItems = new List<EnumItem>();
            foreach (var item in this.m_NextPersonModelList.ModelList)
            {
                var enumItem = new EnumItem()
                {
                    Caption = item.ActivityName,
                    Value = item.ActivityId.ToString(),
                    EnumId = item.ActivityId.ToString()
                };
                enumItems.Add(enumItem);
            }

            var cbxNextNode = this.View.GetControl<ComboFieldEditor>("FNextNode");
            cbxNextNode.SetComboItems(enumItems);
        }

        /// <summary>
        /// Each user ID is queried once; later calls return the cached list object. The ID must be
        /// numeric for Convert.ToInt64.
        /// </summary>
        private List<KeyValuePair<int, string>> GetUserPosts(string id)
        {
            List<KeyValuePair<int, string>> list;
            if (!this.dictUserPost.TryGetValue(id, out list))
            {
                list = (List<KeyValuePair<int, string>>)WorkflowParticipantServiceHelper.GetUserPostList(this.View.Context, Convert.ToInt64(id));
                this.dictUserPost.Add(id, list);
            }
            return list;
        }

        /// <summary>
        /// 操作保存的处理人集合
        /// </summary>
        /// <param name="nextPersonModel"></param>
        /// <returns></returns>
        protected Dictionary<string, List<IMember>> GetUserParticipantType(NextPersonModel nextPersonModel)
        {
            // Maps each user ID to the distinct participant definitions that produced it, across
            // all actual participants. For example, definition A with users 1 and 2 plus
            // definition B with user 1 gives {"1": [A, B], "2": [A]}.
            var dict = new Dictionary<string, List<IMember>>();
            foreach (var actualParticipant in nextPersonModel.ActualParticipantsList)
            {
                var participantType = actualParticipant.ParticipantsDefinition.MemberTypeName();
                foreach (var userMember in actualParticipant.ActualUserMember)
                {
                    List<IMember> members;
                    if (dict.TryGetValue(userMember.Id, out members) == false)
                    {
                        members = new List<IMember>();
                        dict.Add(userMember.Id, members);
                    }
                    if (members.Contains(actualParticipant.ParticipantsDefinition) == false)
                    {
                        members.Add(actualParticipant.ParticipantsDefinition);
                    }
                }
            }
            return dict;
        }

        /// <summary>
        /// Maps a member's runtime type to the type ID used by ReadEntryUserMembers and
        /// IsPostCtrlParticipantType. The checks run in the order shown, and unmatched types give
        /// an empty string.
        /// </summary>
        private static string GetParticipantTypeId(IMember member)
        {
            if (member is UserMember)
            {
                return "User";
            }
            else if (member is RoleMember)
            {
                return "Role";
            }
            else if (member is StaffMember)
            {
                return "Staff";
            }
            else if (member is PostMemeber)
            {
                return "Post";
            }
            else if (member is DepartmentMemeber)
            {
                return "Department";
            }
            else if (member is ReportLineMemeber)
            {
                return "ReportLine";
            }
            else if (member is VariableMember)
            {
                return "Variable";
            }
            return "";
        }

        //设置活动名称
        private void SetActivityName(int activityId, int row)
        {
            // ReadEntryUserMembers later selects rows by this FActivityId. The name is empty when
            // no model has this activity.
            this.Model.SetValue("FActivityId", activityId, row);
            var activity = this.m_NextPersonModelList.ModelList.FirstOrDefault(m => m.ActivityId == activityId);
            this.Model.SetValue("FActivityName", activity == null ? string.Empty : activity.ActivityName, row);
        }
        #endregion

        /// <summary>
        /// Writes one activity's rows starting at the running row index, advanced by ref. The rows
        /// created first count only members with a non-empty name, matching the members that the
        /// loops below write. For RejectToOriginalPoint the actual handlers are listed, all checked
        /// unless nextHandlerControl is set.
        /// </summary>
        private void SetEntryData(int activityId, RejectPolicy policy, Entity FEntity, BaseDataField NextHandlerField, BaseDataField PostField, Dictionary<int, int> postDct, Dictionary<int, long> needPostUserDct, ref int row)
        {
            #region 设置表格数据
            var actData = dictNextPerson[activityId];
            if (policy == RejectPolicy.RejectToOriginalPoint)
            {
                int isCheck = 1;
                if (nextHandlerControl)
                {
                    isCheck = 0;
                }
                if (actData.ActualHandlerList.Count > 0)
                {
                    View.Model.BatchCreateNewEntryRow("FEntity", actData.ActualHandlerList.Where(r => string.IsNullOrEmpty(r.Member.Name) == false).Count());
                }
                foreach (var userMember in actData.ActualHandlerList)
                {
                    if (string.IsNullOrEmpty(userMember.Member.Name))
                    {
                        continue;
                    }
                    SetActivityName(activityId, row);
                    this.SetEntryRowValue(FEntity, row, NextHandlerField, postDct, needPostUserDct, userMember.ParticipantTypeText, userMember.Member, userMember.UserPost, isCheck);
                    row = row + 1;
                }
            }
            else
            {
                // For other policies, every named member in AllUserMembers gets a row.
                var oldUserIds = GetOriginalActivityUserIds(Convert.ToInt32(activityId));
                var isCountersignActivity = countersignActivityIds.Contains(activityId.ToString());
                View.Model.BatchCreateNewEntryRow("FEntity", actData.AllUserMembers.Where(r => string.IsNullOrEmpty(r.Value.Member.Name) == false).Count());
                foreach (var userMemberWithParcipant in actData.AllUserMembers.Values)
                {
                    if (string.IsNullOrEmpty(userMemberWithParcipant.Member.Name))
                    {
                        continue;
                    }
                    // Without nextHandlerControl, a member is checked if selected, or if this is a
                    // countersign activity and the member was an original handler. For example,
                    // with IDs "4,9" and original users ["15"], user 15 in activity 4 is checked
                    // even when not selected.
                    int checkState = 0;
                    if (! nextHandlerControl)
                    {
                        checkState = actData.SelectUserMemberIdsList.Contains(userMemberWithParcipant.Member.Id) ? 1 : 0;
                        if (isCountersignActivity && oldUserIds.Contains(userMemberWithParcipant.Member.Id))
                        {
                            checkState = 1;
                        }
                    }
                    SetActivityName(activityId, row);
                    this.SetEntryRowValue(FEntity, row, NextHandlerField, postDct, needPostUserDct, userMemberWithParcipant.ParticipantTypeText, userMemberWithParcipant.Member, userMemberWithParcipant.UserPost, checkState);
                    row = row + 1;
                }
                // An activity with no candidates still gets one blank row tagged with its ID, so
                // the user can add a handler there.
                if (actData.AllUserMembers.Values.Count == 0)
                {
                    View.Model.BatchCreateNewEntryRow("FEntity", 1);
                    SetActivityName(activityId, row);
                    row = row + 1;
                }
            }
            #endregion
        }

        /// <summary>
        /// Per-activity candidate state: actual handlers, all candidate members keyed by user ID,
        /// and the IDs of selected users.
        /// </summary>
        public class ActivityNextPersonCollection
        {
            public int ActivityId { get; set; }

            public List<NextPersonUserMember> ActualHandlerList { get; set; }

            public List<string> SelectUserMemberIdsList { get; set; }

            public Dictionary<string, NextPersonUserMember> AllUserMembers { get; set; }

            private string _schemeName = "";

            /// <summary>
            /// The lists must exist before the update calls, because UpdateActualHandlerList clears
            /// ActualHandlerList and InitUserMembers adds to AllUserMembers. _schemeName is set
            /// first, because each entry copies it.
            /// </summary>
            public ActivityNextPersonCollection(string schemeName, int activityId,
                Dictionary<string, List<IMember>> dictUserParticipantType, List<UserMember> actualHandlerList, List<UserMember> userMemberList)
            {
                this._schemeName = schemeName;
                this.ActivityId = activityId;
                this.ActualHandlerList = new List<NextPersonUserMember>();
                this.UpdateActualHandlerList(dictUserParticipantType, actualHandlerList);
                this.SelectUserMemberIdsList = new List<string>();
                this.AllUserMembers = new Dictionary<string, NextPersonUserMember>();
                this.InitUserMembers(dictUserParticipantType, userMemberList);
            }

            /// <summary>
            /// Merges repeated user IDs into one entry. Each occurrence's PostId is added to
            /// UserPost, and SelectPostId ends up as the last occurrence's PostId. Assigning
            /// ParticipantsDefinition rebuilds the type text, so the blanking for activity ID 1 has
            /// to come after it.
            /// </summary>
            public void InitUserMembers(Dictionary<string, List<IMember>> dictUserParticipantType, List<UserMember> userMemberList)
            {
                foreach (var userMember in userMemberList)
                {
                    NextPersonUserMember entry;
                    if (this.AllUserMembers.TryGetValue(userMember.Id, out entry) == false)
                    {
                        entry = new NextPersonUserMember();
                        entry.Member = userMember;
                        entry.SchemeName = this._schemeName;
                        this.AllUserMembers.Add(userMember.Id, entry);
                    }
                    List<IMember> participants;
                    if (dictUserParticipantType.TryGetValue(userMember.Id, out participants))
                    {
                        entry.ParticipantsDefinition = participants;
                        if (this.ActivityId == 1)
                        {
                            entry.ParticipantTypeText = "";
                        }
                    }
                    entry.SelectPostId = userMember.PostId;
                    if (entry.UserPost.Contains(userMember.PostId) == false)
                    {
                        entry.UserPost.Add(userMember.PostId);
                    }
                }
                // Picks a post for entries that have none and are not post-controlled. A lone 0 is
                // cleared, a leading 0 gives the second post, and otherwise the first post is
                // used. For example, occurrences with posts 22 then 0 give UserPost [22, 0] and
                // SelectPostId 22. A single 0 gives an empty UserPost.
                foreach (var entry in this.AllUserMembers.Values)
                {
                    if (entry.SelectPostId == 0 && entry.IsPostCtrlParticipantType() == false && !ListUtils.IsEmpty(entry.UserPost))
                    {
                        if (entry.UserPost.Count == 1 && entry.UserPost[0] == 0)
                        {
                            entry.UserPost.Clear();
                        }
                        else if (entry.UserPost[0] == 0)
                        {
                            entry.SelectPostId = entry.UserPost[1];
                        }
                        else
                        {
                            entry.SelectPostId = entry.UserPost[0];
                        }
                    }
                }
            }

            /// <summary>
            /// Replaces the selection with the IDs of the given members, in order.
            /// </summary>
            public void UpdateSelectUserMembers(List<UserMember> selectUserMemberList)
            {
                this.SelectUserMemberIdsList.Clear();
                foreach (var userMember in selectUserMemberList.Distinct())
                {
                    this.SelectUserMemberIdsList.Add(userMember.Id);
                }
            }

            /// <summary>
            /// Rebuilds the actual handlers, keeping the first occurrence of each user ID. A null
            /// list leaves it empty. SchemeName is set before ParticipantsDefinition, because the
            /// setter builds the type text from it.
            /// </summary>
            public void UpdateActualHandlerList(Dictionary<string, List<IMember>> dictUserParticipantType, List<UserMember> actualHandlerList)
            {
                this.ActualHandlerList.Clear();
                if (actualHandlerList == null)
                {
                    return;
                }
                List<string> list = new List<string>();
                foreach (var userMember in actualHandlerList)
                {
                    if (list.Contains(userMember.Id) == false)
                    {
                        list.Add(userMember.Id);
                        NextPersonUserMember entry = new NextPersonUserMember();
                        entry.SchemeName = this._schemeName;
                        List<IMember> participants;
                        if (dictUserParticipantType.TryGetValue(userMember.Id, out participants))
                        {
                            entry.ParticipantsDefinition = participants;
                            if (this.ActivityId == 1)
                            {
                                entry.ParticipantTypeText = "";
                            }
                        }
                        entry.Member = userMember;
                        this.ActualHandlerList.Add(entry);

                        if (entry.UserPost.Contains(userMember.PostId) == false)
                        {
                            entry.UserPost.Add(userMember.PostId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Data for one candidate handler row. Fields start as empty objects, not null.
        /// </summary>
        public class NextPersonUserMember
        {
            public string ParticipantTypeText { get; set; }
            public int SelectPostId { get; set; }
            public string SchemeName { get; set; }

            /// <summary>
            /// True when any definition is a Post, Staff or ReportLine member. No definitions gives
            /// false.
            /// </summary>
            public bool IsPostCtrlParticipantType()
            {
                foreach (var item in this._participantsDefinition)
                {
                    if ((item is PostMemeber) ||
                        (item is StaffMember) ||
                        (item is ReportLineMemeber))
                    {
                        return true;
                    }
                }
                return false;
            }

            public UserMember Member
            {
                get
                {
                    return this._member;
                }
                set
                {
                    this._member = value;
                }
            }

            public List<int> UserPost
            {
                get
                {
                    return this._userPostId;
                }
                set
                {
                    this._userPostId = value;
                }
            }

            /// <summary>
            /// The setter rebuilds ParticipantTypeText from the new list, overwriting any text set
            /// earlier.
            /// </summary>
            public List<IMember> ParticipantsDefinition
            {
                get
                {
                    return this._participantsDefinition;
                }
                set
                {
                    this._participantsDefinition = value;
                    this.ParticipantTypeText = this.GetParticipantTypeText(value);
                }
            }

            /// <summary>
            /// Groups definitions by MemberTypeName. The first of a type gives the type name alone
            /// for combination and user members, or "type.name" for others. Later ones of the same
            /// type append ",name". The result is SchemeName + "_" + the groups joined by ";". For
            /// example, scheme "S", two definitions of type "R" named A and B, and one user
            /// definition of type "U" give "S_R.A,B;U". No definitions gives "S_".
            /// </summary>
            private string GetParticipantTypeText(List<IMember> participantsDefinition)
            {
                Dictionary<string, string> dict = new Dictionary<string, string>();
                foreach (var item in participantsDefinition)
                {
                    var typeName = item.MemberTypeName();
                    string text;
                    if (dict.TryGetValue(typeName, out text) == false)
                    {
                        if (item is CombinationMember || item is UserMember)
                        {
                            text = typeName;
                        }
                        else
                        {
                            text = typeName + "." + item.Name;
                        }
                        dict.Add(typeName, text);
                    }
                    else
                    {
                        text = text + "," + item.Name;
                        dict[typeName] = text;
                    }
                }

                var ret = SchemeName + "_";
                foreach (var str in dict.Values)
                {
                    ret = ret + str + ";";
                }
                ret = ret.TrimEnd(';');
                return ret;
            }

            /// <summary>
            /// These initializers let UserPost.Contains and IsPostCtrlParticipantType run before
            /// anything is assigned.
            /// </summary>
            private UserMember _member = new UserMember();
            private List<int> _userPostId = new List<int>();
            private List<IMember> _participantsDefinition = new List<IMember>();
        }
    }
}
