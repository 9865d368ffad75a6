/*
 * Works out who should receive a warning or message-center notice from a receiver code, and how to
 * reach them: internal user ids, mobile numbers and email addresses. Each public lookup asks
 * IWarnVeriableService to parse the code into receiver members and then sorts them by kind: fixed
 * users, operator receivers, constant phone or email entries, and variable members whose value is
 * read from a bill's DynamicObject through its BusinessInfo. Variable values are first gathered
 * into a dictionary keyed by field key, with row or selection suffixes. They are then written into
 * cloned or new members, which the user repository turns into UserMembers. The combined entry
 * points run the three lookups for each bill and de-duplicate each list.
 */
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Core.Warn;
using Kingdee.BOS.App.Core.Warn.Parser;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App.MessageCenter.MessageReceiver;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Workflow;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.MessageCenter.Messageset;
using Kingdee.BOS.Core.Warn.Message;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.WorkflowMember;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

namespace Kingdee.BOS.App.MessageCenter.MessageSet
{
    /// <summary>
    /// 消息公共类型
    /// </summary>
    public class MessageSetUtil
    {
        /// <summary>
        /// 获取预警接收人（不重复）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="receivercode"></param>
        /// <returns></returns>
        public static List<long> GetReceiverUserId(Context ctx, string receivercode)
        {
            // Resolves receivers without any bill data, so variable members that need field values
            // add nothing here. Only fixed users from the receiver collection and operator
            // receivers are returned. An empty or whitespace code returns the empty list without
            // touching any service.
            List<long> receiverUserIds = new List<long>();

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(receivercode))
            {
                return receiverUserIds;
            }

            // The code is parsed into WarnMessageMembers. Its Receivers list feeds both the
            // user-collection conversion and the operator lookup below, so both work from the same
            // member set.
            IWarnVeriableService serviceType = ServiceHelper.GetService<IWarnVeriableService>();
            WarnMessageMembers messageMembers = serviceType.GetWarnMessageMembers(ctx, receivercode);
            UserMemberReceiverCollection userMemberReceivers = new WarnMessageReceiverService().GeUserMemberReceiverCollection(ctx, messageMembers.Receivers);
            receiverUserIds = userMemberReceivers.GetAllUserId();

            MessageReceiverService msgReceiverService = new MessageReceiverService();
            // Operator receivers are resolved by MessageReceiverService from the raw members
            // rather than from the user collection. They are appended after the fixed users.
            List<long> leaderUserIds = msgReceiverService.GetOperatorMemberReceiver(ctx, messageMembers.Receivers);
            receiverUserIds.AddRange(leaderUserIds);

            if (receiverUserIds != null)
            {
                // Distinct removes ids that appear both as a fixed user and as an operator
                // receiver, keeping first-seen order.
                receiverUserIds = receiverUserIds.Distinct().ToList();
            }

            // The warn service obtained above is handed back to ServiceFactory once the ids are
            // built.
            ServiceFactory.CloseService(serviceType);
            return receiverUserIds;
        }

        /// <summary>
        /// 获取预警接收人member（不重复）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="receivercode"></param>
        /// <returns></returns>
        public static List<UserMember> GetUserMembers(Context ctx, string receivercode)
        {
            // Returns the UserMember objects of the receiver collection instead of ids. Unlike the
            // id overloads, it adds no operator receivers and applies no Distinct of its own, so
            // any de-duplication is whatever GetUserMembers does. An empty or whitespace code
            // gives an empty list.
            List<UserMember> receiverUserIds = new List<UserMember>();

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(receivercode))
            {
                return receiverUserIds;
            }

            IWarnVeriableService serviceType = ServiceHelper.GetService<IWarnVeriableService>();
            WarnMessageMembers messageMembers = serviceType.GetWarnMessageMembers(ctx, receivercode);
            UserMemberReceiverCollection userMemberReceivers = new WarnMessageReceiverService().GeUserMemberReceiverCollection(ctx, messageMembers.Receivers);
            receiverUserIds = userMemberReceivers.GetUserMembers();

            ServiceFactory.CloseService(serviceType);
            return receiverUserIds;
        }

        /// <summary>
        /// 获取消息中心接收人userid集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dyObj"></param>
        /// <param name="receivercode"></param>
        /// <param name="businessInfo"></param>
        /// <returns></returns>
        public static List<long> GetReceiverUserId(Context ctx, string receivercode, DynamicObject dyObj, BusinessInfo businessInfo)
        {
            // This is the bill-aware version of the id lookup, in which variable receivers are
            // resolved against dyObj. Order matters: variable values must be gathered into
            // variableValues before GetVariablesReceivers reads them. Distinct runs last, so ids
            // from fixed users, variables, operators and suppliers are merged once.
            List<long> receiverUserIds = new List<long>();

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(receivercode))
            {
                return receiverUserIds;
            }

            IWarnVeriableService serviceType = ServiceHelper.GetService<IWarnVeriableService>();
            WarnMessageMembers messageMembers = serviceType.GetWarnMessageMembers(ctx, receivercode);

            // Maps a field key, optionally suffixed with a row number or a multi-select position,
            // to the id string read from the bill. See SetVariableValues for the key shapes.
            Dictionary<string, string> variableValues = new Dictionary<string, string>();

            UserMemberReceiverCollection userMemberReceiverCollection = new WarnMessageReceiverService().GeUserMemberReceiverCollection(ctx, messageMembers.Receivers);

            if (userMemberReceiverCollection.UserVariableMembers.Count > 0)
            {
                // Distinct makes sure each field key is read once. Reading the same field twice
                // would try to add the same dictionary keys again.
                var variabletypeids = userMemberReceiverCollection.UserVariableMembers.Select(c => GetKeyById(c.Id)).Distinct().ToList();

                List<Field> fields = new List<Field>();
                foreach (var variabletypeid in variabletypeids)
                {
                    Field field = null;

                    // A dotted key such as FDept.FManager names a property of a base-data record
                    // that the bill references. SetBaseFieldVariableValues stores its value
                    // directly under the full dotted key, so no Field is collected for it.
                    if (variabletypeid.Contains("."))
                    {
                        //基础资料属性作为接收人时
                        SetBaseFieldVariableValues(ctx, dyObj, businessInfo, variableValues, variabletypeid);
                    }
                    else
                    {
                        // Plain keys are looked up on the bill's own metadata. A key with no
                        // matching field is skipped without error.
                        field = businessInfo.GetField(variabletypeid);
                    }

                    if (field != null)
                    {
                        fields.Add(field);
                    }
                }

                // Reads the collected fields from dyObj: header values go under the bare key and
                // entry values under the key plus a row number.
                SetVariableValues(dyObj, variableValues, fields);
            }

            // Runs even when there are no variable members. The list passed in is then empty, and
            // the resolver returns an empty list without calling the user repository.
            List<UserMember> userMembers = GetVariablesReceivers(ctx, userMemberReceiverCollection.UserVariableMembers, variableValues, dyObj, businessInfo);
            receiverUserIds = userMemberReceiverCollection.GetAllUserId();
            if (userMembers != null)
            {
                foreach (UserMember userMember in userMembers)
                {
                    // Resolved members carry their user id as a string. It is parsed as an int and
                    // widened into the long list, so int.Parse requires each Id to be a numeric
                    // string within int range.
                    receiverUserIds.Add(int.Parse(userMember.Id));
                }
            }

            MessageReceiverService msgReceiverService = new MessageReceiverService();
            List<long> leaderUserIds = msgReceiverService.GetOperatorMemberReceiver(ctx, messageMembers.Receivers);
            receiverUserIds.AddRange(leaderUserIds);

            // Supplier receivers are added last, from the bill's supplier field. Their ids also
            // pass through the Distinct below.
            AddSupplierUserId(ctx, dyObj, businessInfo, receiverUserIds, userMemberReceiverCollection, msgReceiverService);

            if (receiverUserIds != null)
            {
                receiverUserIds = receiverUserIds.Distinct().ToList();
            }

            ServiceFactory.CloseService(serviceType);
            return receiverUserIds;
        }

        /// <summary>
        /// Appends the user ids linked to the bill's supplier when a variable receiver points at
        /// it. Only a VariableMember whose RefBDFormId is BD_Supplier and whose Id is exactly
        /// FSupplierId qualifies. For each such member, the supplier object in the bill is read,
        /// its msterID is parsed, and MessageReceiverService supplies the matching user ids.
        /// </summary>
        private static void AddSupplierUserId(Context ctx
            , DynamicObject dyObj
            , BusinessInfo businessInfo
            , List<long> userids
            , UserMemberReceiverCollection userMemberReceivers
            , MessageReceiverService msgReceiverService)
        {
            foreach (IMember item in userMemberReceivers.UserVariableMembers)
            {
                if (item is VariableMember)
                {
                    VariableMember variableMember = item as VariableMember;

                    //接收人为供应商联系人的员工id，获取
                    if (StringUtils.EqualsIgnoreCase(variableMember.RefBDFormId, "BD_Supplier")
                        && StringUtils.EqualsIgnoreCase(variableMember.Id, "FSupplierId"))
                    {
                        // The field key FSupplierId is fixed, so the supplier is always taken from
                        // the bill's FSupplierId property, and the bill must contain that
                        // property.
                        Field field = businessInfo.GetField("FSupplierId");
                        if (field != null && DynamicObjectUtils.Contains(dyObj, field.PropertyName))
                        {
                            DynamicObject supplierdyObj = dyObj[field.PropertyName] as DynamicObject;
                            // msterID is read as a string and parsed. If parsing fails, supplierId
                            // stays 0 and the lookup is still made with 0.
                            if (DynamicObjectUtils.Contains(supplierdyObj, "msterID"))
                            {
                                int supplierId = 0;
                                int.TryParse(ObjectUtils.GetString(supplierdyObj["msterID"]), out supplierId);
                                List<long> userid = msgReceiverService.GetSupplierUserId(ctx, supplierId);
                                userids.AddRange(userid);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取预警发送渠道
        /// </summary>
        /// <param name="msgSetModel"></param>
        /// <returns></returns>
        public static List<int> GetMessageChannels(MessageSetModel msgSetModel)
        {
            // Translates the four send flags into channel codes in a fixed order: centre 1, mobile
            // 2, mail 3, light app 4. For example, a model with only IsSendCenterMsg and
            // IsSendMailMsg set yields [1, 3]. A null model yields an empty list.
            List<int> messageChannels = new List<int>();

            if (msgSetModel == null)
            {
                return messageChannels;
            }

            if (msgSetModel.IsSendCenterMsg)
            {
                messageChannels.Add(1);
            }
            if (msgSetModel.IsSendMobileMsg)
            {
                messageChannels.Add(2);
            }
            if (msgSetModel.IsSendMailMsg)
            {
                messageChannels.Add(3);
            }
            if (msgSetModel.IsSendLightAppMsg)
            {
                messageChannels.Add(4);
            }
            return messageChannels;
        }

        /// <summary>
        /// Fills variableValues from dyObj for every plain field. Entry fields produce one key per
        /// row: the field key plus a 1-based row number. For example, three rows of FOperator give
        /// FOperator1, FOperator2 and FOperator3, each holding that row's _Id value. Header fields
        /// produce the bare key, and multi-select base-data header fields also produce one key per
        /// selection.
        /// </summary>
        private static void SetVariableValues(DynamicObject dyObj, Dictionary<string, string> variableValues, List<Field> fields)
        {
            foreach (var field in fields)
            {
                if (!StringUtils.EqualsIgnoreCase(field.EntityKey, "FBillHead"))
                {
                    // The entry's row collection is found on the bill under the string form of the
                    // entry's DynamicObjectType. The other row loops in this class use the same
                    // lookup.
                    DynamicObjectCollection entryRows = dyObj[ObjectUtils.GetString(field.Entity.DynamicObjectType)] as DynamicObjectCollection;
                    if (entryRows != null && entryRows.Count > 0)
                    {
                        // n counts every row, including rows without the property. A suffix
                        // therefore always equals the row's position, and SetVariableMemberValue
                        // can match rows with the same counter.
                        int n = 1;
                        foreach (DynamicObject obj in entryRows)
                        {
                            if (DynamicObjectUtils.Contains(obj, field.PropertyName + "_Id"))
                            {
                                object fieldValue = obj[field.PropertyName + "_Id"];
                                // Dictionary.Add needs a new key. Uniqueness per row comes from
                                // the suffix, and the distinct key list in the caller keeps a
                                // field from being read twice.
                                variableValues.Add(field.Key + n, fieldValue.ToString());
                            }

                            n++;
                        }

                    }
                }
                else
                {
                    // Header fields are stored under their plain key, with the value read from the
                    // property name plus _Id.
                    if (DynamicObjectUtils.Contains(dyObj, field.PropertyName + "_Id"))
                    {
                        object fieldValue = dyObj[field.PropertyName + "_Id"];
                        variableValues.Add(field.Key, fieldValue.ToString());
                    }

                    //多选基础资料，增加多选框架id获取
                    if (field is MulBaseDataField)
                    {
                        MulBaseDataField baseField = field as MulBaseDataField;

                        // For a multi-select base-data field, the property itself holds a
                        // collection of selection rows. Each selection's id sits under the field's
                        // FieldName plus _Id.
                        if (dyObj[field.PropertyName] != null
                            && dyObj[field.PropertyName] is DynamicObjectCollection)
                        {
                            DynamicObjectCollection entryRows = dyObj[field.PropertyName] as DynamicObjectCollection;
                            if (entryRows != null)
                            {
                                int n = 1;
                                foreach (DynamicObject obj in entryRows)
                                {
                                    // Selection keys take the form key_n_MulBase; for example, two
                                    // selections of FUsers give FUsers_1_MulBase and
                                    // FUsers_2_MulBase. The ContainsKey check skips keys already
                                    // present instead of overwriting them.
                                    string key = field.Key + "_" + n + "_MulBase";
                                    if (!variableValues.ContainsKey(key))
                                    {
                                        if (DynamicObjectUtils.Contains(obj, baseField.FieldName + "_Id"))
                                        {
                                            variableValues.Add(key, ObjectUtils.GetString(obj[baseField.FieldName + "_Id"]));
                                        }
                                    }
                                    n++;
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Returns the id unchanged. Every caller turns a member id into a field key through this
        /// single point.
        /// </summary>
        private static string GetKeyById(string id)
        {
            string key = id;
            return key;
        }

        internal static List<UserMember> GetVariablesReceivers(Context ctx, List<IMember> variableMembers, Dictionary<string, string> variableValues, DynamicObject dyObj, BusinessInfo businessInfo)
        {
            // Each variable member may add zero, one or several concrete members to
            // receiverMemberList, depending on which keys variableValues holds for it. The whole
            // list is then resolved to users in one repository call.
            List<IMember> receiverMemberList = new List<IMember>();

            for (int i = 0; i < variableMembers.Count; i++)
            {
                SetVariableMemberValue(variableMembers[i], variableValues, dyObj, receiverMemberList, businessInfo);

            }

            return GetWorkflowMemberReceiverList(ctx, receiverMemberList);
        }

        /// <summary>
        /// 设置变量人员的属性值
        /// </summary>
        /// <param name="member"></param>
        /// <param name="variableValues"></param>
        private static void SetVariableMemberValue(IMember member, Dictionary<string, string> variableValues, DynamicObject dyObj, List<IMember> members, BusinessInfo businessInfo)
        {
            // Chooses how to turn one variable member into concrete members. An entry field yields
            // one clone per row whose suffixed key exists. Otherwise the bare key and then the
            // braced key {id} are tried, and the member itself is updated. Multi-select selections
            // are handled afterwards and can add members on top of the branches above.
            string key = GetKeyById(member.Id);
            var field = businessInfo.GetField(key);

            if (field != null && !StringUtils.EqualsIgnoreCase(field.EntityKey, "FBillHead"))
            {
                DynamicObjectCollection entryRows = dyObj[ObjectUtils.GetString(field.Entity.DynamicObjectType)] as DynamicObjectCollection;
                if (entryRows != null && entryRows.Count > 0)
                {
                    int n = 1;
                    foreach (DynamicObject obj in entryRows)
                    {
                        // Rows are numbered exactly as SetVariableValues numbered them, so key + n
                        // lines up with that row's stored value. Only VariableMember instances are
                        // cloned here; other member types on entry fields add nothing.
                        if (variableValues.ContainsKey(key + n) && member is VariableMember)
                        {
                            VariableMember tempMem = member as VariableMember;
                            // Each row gets its own clone, so the IdWarpper written next belongs
                            // to that row only. The original member stays unchanged for the other
                            // rows.
                            var c = tempMem.Clone();
                            WarnParserHelper.SetPropertyField(c, "IdWarpper", variableValues[key + n]);
                            members.Add(c as IMember);
                        }

                        n++;
                    }
                }
            }
            else if (variableValues.ContainsKey(key))
            {
                // For header or unmatched keys, IdWarpper is written straight onto the passed
                // member, and that same instance is added to the list.
                WarnParserHelper.SetPropertyField(member, "IdWarpper", variableValues[key]);
                members.Add(member);
            }
            else if (variableValues.ContainsKey("{" + member.Id + "}"))
            {
                // A third key form, the member id wrapped in braces, is accepted when neither the
                // entry rows nor the bare key matched.
                WarnParserHelper.SetPropertyField(member, "IdWarpper", variableValues["{" + member.Id + "}"]);
                members.Add(member);
            }

            //多选基础资料，增加多选框架id获取
            if (field is MulBaseDataField)
            {
                // Every selection key that contains both _MulBase and the member id becomes a new
                // VariableMember. Its Id is that key, and it copies the member's name and
                // participant types. Matching is by substring, so a key such as FUsers_2_MulBase
                // matches the member FUsers.
                foreach (KeyValuePair<string, string> item in variableValues)
                {
                    if (item.Key.Contains("_MulBase")
                        && member != null
                        && item.Key.Contains(member.Id))
                    {
                        VariableMember tempMem = new VariableMember()
                        {
                            Id = item.Key,
                            Name = member.Name,
                            ParticipantTypeId = member.ParticipantTypeId,
                            ParticipantType = (member as VariableMember).ParticipantType
                        };
                        var c = tempMem;
                        // The selection's id is written into IdWarpper of the new member, as in
                        // the other branches, before the member is queued for resolution.
                        WarnParserHelper.SetPropertyField(c, "IdWarpper", item.Value);
                        members.Add(c as IMember);
                    }
                }
            }

        }

        internal static List<UserMember> GetWorkflowMemberReceiverList(Context ctx, List<IMember> memberList)
        {
            // Resolves members to users through IUserRepository and drops repeats by Id, keeping
            // the first. For example, if the repository returns users 5, 7 and 5, the result is 5
            // and 7. An empty member list or a null repository result gives an empty list.
            List<UserMember> receiverList = new List<UserMember>();
            if (memberList.Count > 0)
            {
                IUserRepository serviceType = ServiceHelper.GetService<IUserRepository>();
                List<UserMember> userList = serviceType.GetUserList(ctx, memberList);
                if (userList == null)
                {
                    return receiverList;
                }

                foreach (UserMember userMember in userList)
                {
                    if (receiverList.Count(x => x.Id == userMember.Id) == 0)
                    {
                        receiverList.Add(userMember);
                    }
                }
            }
            return receiverList;
        }

        /// <summary>
        /// Fills variableValues for a dotted key such as FDept.FManager. The part before the first
        /// dot must be a base-data field on the bill; the part after it is looked up in the
        /// metadata of that field's lookup form. The referenced record is loaded by the id in the
        /// bill's property name plus _Id, and the value is stored under the full dotted key. Any
        /// exception is logged under BAS and swallowed, which leaves no entry for the key.
        /// </summary>
        private static void SetBaseFieldVariableValues(Context ctx, DynamicObject dyObj, BusinessInfo businessInfo, Dictionary<string, string> variableValues, string key)
        {
            try
            {
                var fieldkey = key.Substring(0, key.IndexOf("."));
                Field field = businessInfo.GetField(fieldkey);
                // Only base-data fields can be followed; other field types add nothing.
                if (field != null && field is BaseDataField)
                {
                    BaseDataField bField = field as BaseDataField;

                    IMetaDataService mdservice = ServiceFactory.GetMetaDataService(ctx);
                    // The lookup form's metadata is loaded so that the second segment can be
                    // resolved as that form's own field, and so the record can be loaded with its
                    // DynamicObjectType.
                    FormMetadata bsinfo = mdservice.Load(ctx, bField.LookUpObject.FormId, true) as FormMetadata;
                    Field bffield = bsinfo.BusinessInfo.GetField(key.Substring(key.IndexOf(".") + 1));
                    if (DynamicObjectUtils.Contains(dyObj, bField.PropertyName + "_Id"))
                    {
                        IViewService viewservice = ServiceFactory.GetViewService(ctx);

                        DynamicObject bsdyObj = viewservice.LoadSingle(ctx, dyObj[bField.PropertyName + "_Id"], bsinfo.BusinessInfo.GetDynamicObjectType());
                        if (bsdyObj != null)
                        {
                            // When the target field sits on an entry of the base-data record, only
                            // the first row's value is taken. A record with several rows therefore
                            // contributes one value.
                            if (!StringUtils.EqualsIgnoreCase(bffield.EntityKey, "FBillHead"))
                            {
                                DynamicObjectCollection entryRows = bsdyObj[ObjectUtils.GetString(bffield.Entity.DynamicObjectType)] as DynamicObjectCollection;
                                if (entryRows != null && entryRows.Count > 0)
                                {
                                    DynamicObject firstdyObj = entryRows[0];
                                    if (DynamicObjectUtils.Contains(firstdyObj, bffield.PropertyName + "_Id"))
                                    {
                                        object fieldValue = firstdyObj[bffield.PropertyName + "_Id"];
                                        variableValues.Add(key, ObjectUtils.GetString(fieldValue));
                                    }
                                }
                            }
                            else
                            {
                                // For a header field, the value comes from the record's property
                                // name plus _Id and is stored under the full dotted key.
                                variableValues.Add(key, ObjectUtils.GetString(bsdyObj[bffield.PropertyName + "_Id"]));
                            }

                        }
                    }

                }

            }
            catch (Exception ex)
            {
                Logger.Error("BAS", string.Format("基础资料用户属性为接收人，获取keyvalue：{0}.", ex.Message), ex);
            }

        }

        /// <summary>
        /// 获取预警接收人手机号集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="receivercode"></param>
        /// <param name="dyObj"></param>
        /// <param name="businessInfo"></param>
        /// <returns></returns>
        public static List<string> GetReceivePhoneNums(Context ctx, string receivercode, DynamicObject dyObj, BusinessInfo businessInfo)
        {
            // Collects mobile numbers for the receivers from three sources: variable members read
            // from the bill, supplier and customer contacts, and PhoneConst members whose Id is
            // itself the number. The list is de-duplicated at the end. An empty or whitespace code
            // returns an empty list.
            List<string> phoneNums = new List<string>();

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(receivercode))
            {
                return phoneNums;
            }

            IWarnVeriableService serviceType = ServiceHelper.GetService<IWarnVeriableService>();
            WarnMessageMembers messageMembers = serviceType.GetWarnMessageMembers(ctx, receivercode);
            foreach (IMember member in messageMembers.Receivers)
            {
                // Every member is passed to the variable reader first. That reader ignores members
                // that are neither phone variables nor contact variables, so constant members fall
                // through to the check below.
                GetVariablePhoneNums(ctx, dyObj, businessInfo, phoneNums, member);

                if (member.ParticipantTypeId != null && StringUtils.EqualsIgnoreCase(member.ParticipantTypeId, "PhoneConst"))
                {
                    phoneNums.Add(member.Id);
                }
            }
            phoneNums = phoneNums.Distinct().ToList();

            return phoneNums;
        }

        /// <summary>
        /// 取变量的手机号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dyObj"></param>
        /// <param name="businessInfo"></param>
        /// <param name="phoneNums"></param>
        /// <param name="member"></param>
        private static void GetVariablePhoneNums(Context ctx, DynamicObject dyObj, BusinessInfo businessInfo, List<string> phoneNums, IMember member)
        {
            // Handles a PhoneVariable member by reading the text of the named field from the bill.
            // Entry fields give one number per non-blank row, and header fields give at most one.
            // Members of any type may afterwards qualify for the supplier or customer contact
            // lookups.
            if (member.ParticipantTypeId != null && StringUtils.EqualsIgnoreCase(member.ParticipantTypeId, "PhoneVariable"))
            {
                var key = member.Id;

                //单据体字段的key是包含小数点的，目前不处理基础资料属性
                if (key.Contains("."))
                {
                    // Only the part after the first dot is looked up on the bill; for example,
                    // FEntity.FPhone is read as FPhone.
                    Field field = businessInfo.GetField(key.Substring(key.IndexOf(".") + 1));

                    if (field != null && !StringUtils.EqualsIgnoreCase(field.EntityKey, "FBillHead"))
                    {
                        DynamicObjectCollection entryRows = dyObj[ObjectUtils.GetString(field.Entity.DynamicObjectType)] as DynamicObjectCollection;
                        if (entryRows != null && entryRows.Count > 0)
                        {
                            foreach (DynamicObject obj in entryRows)
                            {
                                // Blank or whitespace values are skipped, so empty rows add no
                                // entry.
                                if (DynamicObjectUtils.Contains(obj, field.PropertyName)
                                    && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(ObjectUtils.GetString(obj[field.PropertyName])))
                                {
                                    phoneNums.Add(ObjectUtils.GetString(obj[field.PropertyName]));
                                }
                            }

                        }
                    }
                    else if (field != null && DynamicObjectUtils.Contains(dyObj, field.PropertyName) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(ObjectUtils.GetString(dyObj[field.PropertyName])))
                    {
                        // A header field is read straight from the bill when the property is
                        // present and not blank.
                        phoneNums.Add(ObjectUtils.GetString(dyObj[field.PropertyName]));
                    }

                }
                else
                {
                    // Undotted keys follow the same entry-or-header rules, using the bill's own
                    // field.
                    var field = businessInfo.GetField(key);

                    if (field != null && !StringUtils.EqualsIgnoreCase(field.EntityKey, "FBillHead"))
                    {
                        DynamicObjectCollection entryRows = dyObj[ObjectUtils.GetString(field.Entity.DynamicObjectType)] as DynamicObjectCollection;
                        if (entryRows != null && entryRows.Count > 0)
                        {
                            foreach (DynamicObject obj in entryRows)
                            {
                                if (DynamicObjectUtils.Contains(obj, field.PropertyName)
                                    && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(ObjectUtils.GetString(obj[field.PropertyName])))
                                {
                                    phoneNums.Add(ObjectUtils.GetString(obj[field.PropertyName]));
                                }
                            }

                        }
                    }
                    else if (field != null && DynamicObjectUtils.Contains(dyObj, field.PropertyName) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(ObjectUtils.GetString(dyObj[field.PropertyName])))
                    {
                        phoneNums.Add(ObjectUtils.GetString(dyObj[field.PropertyName]));
                    }
                }
            }

            // The two contact checks are independent of the PhoneVariable branch above and of each
            // other. A member matching more than one adds numbers from each source.
            if (member.ParticipantTypeId != null && member is VariableMember)
            {
                VariableMember mem = member as VariableMember;

                //接收人为供应商联系人的手机号，获取手机和特殊处理
                if (StringUtils.EqualsIgnoreCase(mem.RefBDFormId, "BD_Supplier")
                    && StringUtils.EqualsIgnoreCase(mem.Id, "FSupplierId.FSupplierContact"))
                {
                    // Supplier contacts qualify only for the exact id FSupplierId.FSupplierContact
                    // with RefBDFormId BD_Supplier. Mobile is the column read from each contact
                    // row.
                    GetSupplierContact(ctx, dyObj, businessInfo, phoneNums, mem, "Mobile");
                }

                //接收人为公共联系人的手机号，获取手机号码和特殊处理
                if (StringUtils.EqualsIgnoreCase(mem.RefBDFormId, "BD_Customer")
                    && mem.ParticipantType == Workflow.Models.EnumStatus.ParticipantType.ContactVariable)
                {
                    // Customer contacts qualify by RefBDFormId BD_Customer and the ContactVariable
                    // participant type. FMOBILE is the column read from the query result.
                    GetCustomerContact(ctx, dyObj, businessInfo, phoneNums, mem, "FMOBILE");
                }
            }
        }

        /// <summary>
        /// 客户公共联系人作为接收人时，根据标识联系人单据状态为已审核，业务禁止状态为允许，获取手机或邮箱
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dyObj"></param>
        /// <param name="businessInfo"></param>
        /// <param name="phoneOrEmails"></param>
        /// <param name="mem"></param>
        /// <param name="mobileOrEmail"></param>
        private static void GetCustomerContact(Context ctx, DynamicObject dyObj, BusinessInfo businessInfo, List<string> phoneOrEmails, VariableMember mem, string mobileOrEmail)
        {
            // The member id names the bill field whose _Id value is the customer id. That id is
            // bound as @FCOMPANY in a query over T_BD_COMMONCONTACT, so every contact row for that
            // company is checked.
            var field = businessInfo.GetField(mem.Id);
            if (field != null && DynamicObjectUtils.Contains(dyObj, field.PropertyName + "_Id"))
            {
                var customerId = dyObj[field.PropertyName + "_Id"];

                string sql = "SELECT FMOBILE,FEMAIL,FDOCUMENTSTATUS,FFORBIDSTATUS FROM T_BD_COMMONCONTACT WHERE FCOMPANY=@FCOMPANY";
                DynamicObjectCollection contactres = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, new SqlParam("@FCOMPANY", KDDbType.Int64, customerId));
                if (contactres != null)
                {
                    foreach (DynamicObject conact in contactres)
                    {
                        string docStatus = ObjectUtils.GetString(conact["FDOCUMENTSTATUS"]);
                        string forBidStatus = ObjectUtils.GetString(conact["FFORBIDSTATUS"]);
                        string phoneAdd = ObjectUtils.GetString(conact[mobileOrEmail]);
                        // A contact is kept only when the chosen column is not blank,
                        // FDOCUMENTSTATUS equals C and FFORBIDSTATUS equals A, with both compared
                        // without regard to case.
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(phoneAdd))
                        {
                            if (StringUtils.EqualsIgnoreCase(docStatus, "C") && StringUtils.EqualsIgnoreCase(forBidStatus, "A"))
                            {
                                phoneOrEmails.Add(phoneAdd);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 根据供应商关联的员工纬度获取供应商联系人手机号或邮箱
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dyObj"></param>
        /// <param name="businessInfo"></param>
        /// <param name="phoneOrEmails"></param>
        /// <param name="mem"></param>
        /// <param name="mobileOrEmail"></param>
        private static void GetSupplierContact(Context ctx, DynamicObject dyObj, BusinessInfo businessInfo, List<string> phoneOrEmails, VariableMember mem, string mobileOrEmail)
        {
            // Reads the supplier id from the bill's FSupplierId field regardless of the member id.
            // It then loads the supplier record through the metadata of the member's RefBDFormId
            // and reads its SupplierContact rows.
            var field = businessInfo.GetField("FSupplierId");
            if (field != null && DynamicObjectUtils.Contains(dyObj, field.PropertyName + "_Id"))
            {
                object sKeyValue = dyObj[field.PropertyName + "_Id"];
                IMetaDataService metaService = ServiceFactory.GetMetaDataService(ctx);
                FormMetadata supplierMeta = metaService.Load(ctx, mem.RefBDFormId, true) as FormMetadata;
                IViewService service = ServiceFactory.GetViewService(ctx);
                DynamicObject supplierObj = service.LoadSingle(ctx, sKeyValue, supplierMeta.BusinessInfo.GetDynamicObjectType());
                // Nothing is added if the record is not found or has no SupplierContact
                // collection.
                if (supplierObj != null && DynamicObjectUtils.Contains(supplierObj, "SupplierContact"))
                {
                    DynamicObjectCollection contanctcoll = supplierObj["SupplierContact"] as DynamicObjectCollection;
                    if (contanctcoll != null && contanctcoll.Count > 0)
                    {

                        // A contact whose IsDefault reads as true takes priority: if one exists,
                        // only it is considered; otherwise every contact is checked. Either way, a
                        // value is kept only when it is not blank and ConForbidStatus is A. For
                        // example, contacts X (default, forbid status B) and Y (not default,
                        // forbid status A) yield nothing, since only X is checked.
                        DynamicObject firstdy = contanctcoll.FirstOrDefault(x => StringUtils.EqualsIgnoreCase(ObjectUtils.GetString(x["IsDefault"]), "true"));
                        if (firstdy == null)
                        {
                            foreach (var item in contanctcoll)
                            {
                                string phoneAdd = ObjectUtils.GetString(item[mobileOrEmail]);
                                string forbidstatus = ObjectUtils.GetString(item["ConForbidStatus"]);
                                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(phoneAdd) && StringUtils.EqualsIgnoreCase(forbidstatus, "A"))
                                {
                                    phoneOrEmails.Add(phoneAdd);
                                }
                            }
                        }
                        else
                        {
                            string phoneAdd = ObjectUtils.GetString(firstdy[mobileOrEmail]);
                            string forbidstatus = ObjectUtils.GetString(firstdy["ConForbidStatus"]);
                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(phoneAdd) && StringUtils.EqualsIgnoreCase(forbidstatus, "A"))
                            {
                                phoneOrEmails.Add(phoneAdd);
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// 获取预警接收人邮箱集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="receivercode"></param>
        /// <param name="dyObj"></param>
        /// <param name="businessInfo"></param>
        /// <returns></returns>
        public static List<string> GetReceiveEmailAdds(Context ctx, string receivercode, DynamicObject dyObj, BusinessInfo businessInfo)
        {
            // Email counterpart of GetReceivePhoneNums. It gathers variable emails from the bill,
            // supplier and customer contacts, and EmailConst members whose Id is the address
            // itself, then de-duplicates the list at the end.
            List<string> phoneNums = new List<string>();

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(receivercode))
            {
                return phoneNums;
            }

            IWarnVeriableService serviceType = ServiceHelper.GetService<IWarnVeriableService>();
            WarnMessageMembers messageMembers = serviceType.GetWarnMessageMembers(ctx, receivercode);
            foreach (IMember member in messageMembers.Receivers)
            {
                GetVariableEmailAdds(ctx, dyObj, businessInfo, phoneNums, member);

                if (member.ParticipantTypeId != null && StringUtils.EqualsIgnoreCase(member.ParticipantTypeId, "EmailConst"))
                {
                    phoneNums.Add(member.Id);
                }
            }
            phoneNums = phoneNums.Distinct().ToList();

            return phoneNums;
        }

        /// <summary>
        /// 取变量的邮箱
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dyObj"></param>
        /// <param name="businessInfo"></param>
        /// <param name="emailAdds"></param>
        /// <param name="member"></param>
        private static void GetVariableEmailAdds(Context ctx, DynamicObject dyObj, BusinessInfo businessInfo, List<string> emailAdds, IMember member)
        {
            // Follows the same rules as GetVariablePhoneNums, but for EmailVariable members. Entry
            // fields add one address per non-blank row, header fields add at most one, and a
            // dotted key is read by its part after the first dot.
            if (member.ParticipantTypeId != null && StringUtils.EqualsIgnoreCase(member.ParticipantTypeId, "EmailVariable"))
            {
                var key = member.Id;

                if (key.Contains("."))
                {
                    Field field = businessInfo.GetField(key.Substring(key.IndexOf(".") + 1));

                    if (field != null && !StringUtils.EqualsIgnoreCase(field.EntityKey, "FBillHead"))
                    {
                        DynamicObjectCollection entryRows = dyObj[ObjectUtils.GetString(field.Entity.DynamicObjectType)] as DynamicObjectCollection;
                        if (entryRows != null && entryRows.Count > 0)
                        {
                            foreach (DynamicObject obj in entryRows)
                            {
                                if (DynamicObjectUtils.Contains(obj, field.PropertyName)
                                    && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(ObjectUtils.GetString(obj[field.PropertyName])))
                                {
                                    emailAdds.Add(ObjectUtils.GetString(obj[field.PropertyName]));
                                }
                            }

                        }
                    }
                    else if (field != null && DynamicObjectUtils.Contains(dyObj, field.PropertyName) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(ObjectUtils.GetString(dyObj[field.PropertyName])))
                    {
                        emailAdds.Add(ObjectUtils.GetString(dyObj[field.PropertyName]));
                    }

                }
                else
                {
                    var field = businessInfo.GetField(key);

                    if (field != null && !StringUtils.EqualsIgnoreCase(field.EntityKey, "FBillHead"))
                    {
                        DynamicObjectCollection entryRows = dyObj[ObjectUtils.GetString(field.Entity.DynamicObjectType)] as DynamicObjectCollection;
                        if (entryRows != null && entryRows.Count > 0)
                        {
                            foreach (DynamicObject obj in entryRows)
                            {
                                if (DynamicObjectUtils.Contains(obj, field.PropertyName)
                                    && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(ObjectUtils.GetString(obj[field.PropertyName])))
                                {
                                    emailAdds.Add(ObjectUtils.GetString(obj[field.PropertyName]));
                                }
                            }

                        }
                    }
                    else if (field != null && DynamicObjectUtils.Contains(dyObj, field.PropertyName) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(ObjectUtils.GetString(dyObj[field.PropertyName])))
                    {
                        emailAdds.Add(ObjectUtils.GetString(dyObj[field.PropertyName]));
                    }
                }
            }

            if (member.ParticipantTypeId != null && member is VariableMember)
            {
                VariableMember mem = member as VariableMember;

                //接收人为供应商联系人的邮箱，获取特殊处理邮箱
                if (StringUtils.EqualsIgnoreCase(mem.RefBDFormId, "BD_Supplier")
                    && StringUtils.EqualsIgnoreCase(mem.Id, "FSupplierId.FSupplierContact"))
                {
                    // EMail is the supplier contact column used here, in place of Mobile in the
                    // phone path.
                    GetSupplierContact(ctx, dyObj, businessInfo, emailAdds, mem, "EMail");
                }

                //接收人为公共联系人的邮箱，获取邮箱和特殊处理
                if (StringUtils.EqualsIgnoreCase(mem.RefBDFormId, "BD_Customer")
                    && mem.ParticipantType == Workflow.Models.EnumStatus.ParticipantType.ContactVariable)
                {
                    // FEMAIL selects the email column of the same contact query that the phone
                    // path uses.
                    GetCustomerContact(ctx, dyObj, businessInfo, emailAdds, mem, "FEMAIL");
                }
            }
        }

        /// <summary>
        /// 获取消息发送人电话或邮箱
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="receivercode"></param>
        /// <param name="dyObj"></param>
        /// <param name="businessInfo"></param>
        /// <returns></returns>
        public static MsgSetReceiveInfo GetMsgSetReceiveInfo(Context ctx
            , string receivercode
            , DynamicObject dyObj
            , BusinessInfo businessInfo)
        {
            // Runs the three bill-aware lookups for one bill. Each lookup parses receivercode
            // separately through the warn service.
            MsgSetReceiveInfo msgSetReceiverInfo = new MsgSetReceiveInfo();
            msgSetReceiverInfo.UserIds = GetReceiverUserId(ctx, receivercode, dyObj, businessInfo);
            msgSetReceiverInfo.PhoneNums = GetReceivePhoneNums(ctx, receivercode, dyObj, businessInfo);
            msgSetReceiverInfo.EmailAdds = GetReceiveEmailAdds(ctx, receivercode, dyObj, businessInfo);
            return msgSetReceiverInfo;
        }

        /// <summary>
        /// 获取消息发送人电话或邮箱
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="receivercode"></param>
        /// <param name="dyObjs"></param>
        /// <param name="businessInfo"></param>
        /// <returns></returns>
        public static MsgSetReceiveInfo GetMsgSetReceiveInfos(Context ctx
           , string receivercode
           , DynamicObject[] dyObjs
           , BusinessInfo businessInfo)
        {
            // Merges results over several bills. Each bill's ids, numbers and addresses are
            // appended, and then each list is de-duplicated once, so a user or address named by
            // two bills appears only once.
            MsgSetReceiveInfo msgSetReceiverInfo = new MsgSetReceiveInfo();
            foreach (var dyObj in dyObjs)
            {
                msgSetReceiverInfo.UserIds.AddRange(GetReceiverUserId(ctx, receivercode, dyObj, businessInfo));
                msgSetReceiverInfo.PhoneNums.AddRange(GetReceivePhoneNums(ctx, receivercode, dyObj, businessInfo));
                msgSetReceiverInfo.EmailAdds.AddRange(GetReceiveEmailAdds(ctx, receivercode, dyObj, businessInfo));
            }
            msgSetReceiverInfo.UserIds = msgSetReceiverInfo.UserIds.Distinct().ToList();
            msgSetReceiverInfo.PhoneNums = msgSetReceiverInfo.PhoneNums.Distinct().ToList();
            msgSetReceiverInfo.EmailAdds = msgSetReceiverInfo.EmailAdds.Distinct().ToList();

            return msgSetReceiverInfo;
        }

        /// <summary>
        /// 获取消息发送人电话或邮箱
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="receivercode"></param>
        /// <returns></returns>
        public static MsgSetReceiveInfo GetMsgSetReceiveInfoNoDyobj(Context ctx
          , string receivercode)
        {
            // In this bill-free variant, only fixed users, operator receivers and PhoneConst or
            // EmailConst entries can be found, because variable members need a bill to read from.
            MsgSetReceiveInfo msgSetReceiverInfo = new MsgSetReceiveInfo();
            msgSetReceiverInfo.UserIds = GetReceiverUserId(ctx, receivercode);
            msgSetReceiverInfo.PhoneNums = GetReceivePhoneNumsNoDyobj(ctx, receivercode);
            msgSetReceiverInfo.EmailAdds = GetReceiveEmailAddsNoDyobj(ctx, receivercode);
            return msgSetReceiverInfo;
        }

        /// <summary>
        /// 无单据信息，获取预警接收人手机号集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="receivercode"></param>
        /// <returns></returns>
        public static List<string> GetReceivePhoneNumsNoDyobj(Context ctx, string receivercode)
        {
            // Without a bill, only PhoneConst members count, and each such member's Id is taken as
            // the number.
            List<string> phoneNums = new List<string>();

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(receivercode))
            {
                return phoneNums;
            }

            IWarnVeriableService serviceType = ServiceHelper.GetService<IWarnVeriableService>();
            WarnMessageMembers messageMembers = serviceType.GetWarnMessageMembers(ctx, receivercode);
            foreach (IMember member in messageMembers.Receivers)
            {
                if (member.ParticipantTypeId != null && StringUtils.EqualsIgnoreCase(member.ParticipantTypeId, "PhoneConst"))
                {
                    phoneNums.Add(member.Id);
                }
            }
            phoneNums = phoneNums.Distinct().ToList();

            return phoneNums;
        }

        /// <summary>
        /// 无单据信息，获取预警接收人邮箱集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="receivercode"></param>
        /// <returns></returns>
        public static List<string> GetReceiveEmailAddsNoDyobj(Context ctx, string receivercode)
        {
            // Without a bill, only EmailConst members count. Each such member's Id is taken as the
            // address, and repeats are removed.
            List<string> phoneNums = new List<string>();

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(receivercode))
            {
                return phoneNums;
            }

            IWarnVeriableService serviceType = ServiceHelper.GetService<IWarnVeriableService>();
            WarnMessageMembers messageMembers = serviceType.GetWarnMessageMembers(ctx, receivercode);
            foreach (IMember member in messageMembers.Receivers)
            {
                if (member.ParticipantTypeId != null && StringUtils.EqualsIgnoreCase(member.ParticipantTypeId, "EmailConst"))
                {
                    phoneNums.Add(member.Id);
                }
            }
            phoneNums = phoneNums.Distinct().ToList();

            return phoneNums;
        }


    }
}
