/*
 * Maps department participants of a workflow between a grid of department rows (entity
 * FDepartments) and DepartmentMemeber objects. SetReceivers stores members in the inherited
 * _members list and, when a view is given, rebuilds the grid with one row per member.
 * GetReceivers, GetEntityRowCount and CheckParticipant read the grid back, or use _members when
 * the view is null. The grid has two layouts, chosen by whether the form has an FDepartmentType
 * field: without it a base-data FBaseDepartment field holds the department, with it the department
 * is kept in key and name text fields. GetContextDataString needs FlowDesignContextData to be
 * assigned first.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.Workflow.Providers;
using Kingdee.BOS.WorkflowMember;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    /// <summary>
    /// Complex member handler: SimpleMember is false, FormId and CombinationFormId both return the
    /// combination department form, and batch setting uses the department members form.
    /// </summary>
    public class DepartmentHandler : BaseHandler<DepartmentMemeber>, IComplexMemberHandler, IMemberHandler
    {
        internal const string DepartmentMembersFormId = "WF_D_DepartmentMembers";

        internal const string CombinationDepartmentFormId = "WF_D_CombinationDepartment";

        internal const string ENTITYKEY = "FDepartments";

        /// <summary>
        /// Filter text that limits department rows to FDOCUMENTSTATUS 'C' and FFORBIDSTATUS 'A'.
        /// </summary>
        internal const string FILTERSTRING = "FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A'";

        /// <summary>
        /// Assigned through the FlowDesignContextData property; GetContextDataString throws a
        /// WorkflowException while it is null.
        /// </summary>
        private FlowDesignContextData _flowDesignContextData;

        public override bool SimpleMember
        {
            get
            {
                return false;
            }
        }

        public override string BatchSettingFormId
        {
            get
            {
                return DepartmentHandler.DepartmentMembersFormId;
            }
        }

        public override string CombinationFormId
        {
            get
            {
                return DepartmentHandler.CombinationDepartmentFormId;
            }
        }

        public override string FormId
        {
            get
            {
                return DepartmentHandler.CombinationDepartmentFormId;
            }
        }

        public override string EntityKey
        {
            get
            {
                return "FDepartments";
            }
        }

        public override string FieldKey
        {
            get
            {
                return "FDepartmentKey";
            }
        }

        public string NameFieldKey
        {
            get
            {
                return "FDepartmentName";
            }
        }

        public FlowDesignContextData FlowDesignContextData
        {
            get
            {
                return this._flowDesignContextData;
            }
            set
            {
                this._flowDesignContextData = value;
            }
        }

        /// <summary>
        /// With a null view, returns a new list holding the same member objects as _members.
        /// Otherwise it builds members from the grid rows, and the layout decides which columns are
        /// read.
        /// </summary>
        public override List<IMember> GetReceivers(IDynamicFormView view)
        {
            List<IMember> list = new List<IMember>();
            if (view == null)
            {
                list.AddRange(this._members);
                return list;
            }
            // No FDepartmentType field means the base-data layout, which GetDepartmentOfReceiver
            // reads and gives a composite display name.
            Field field = view.BusinessInfo.GetField("FDepartmentType");
            if (field == null)
            {
                DepartmentHandler.GetDepartmentOfReceiver(view, list);
                return list;
            }
            DynamicObjectCollection dynamicObjectCollection = (DynamicObjectCollection)view.Model.DataObject[EntityKey];
            for (int index = 0; index < dynamicObjectCollection.Count; ++index)
            {
                DynamicObject dynamicObject = dynamicObjectCollection[index];
                // A lone row with an empty key is the blank row that SetReceivers creates for an
                // empty member list, so it yields no members. Empty rows among several rows are
                // skipped by the next test instead.
                if (dynamicObjectCollection.Count == 1 && ObjectUtils.IsNullOrEmptyOrWhiteSpace(dynamicObject[FieldKey]))
                    break;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(dynamicObject[FieldKey]))
                {
                    string id = dynamicObject[FieldKey].ToString();
                    string name = ObjectUtils.Object2String(dynamicObject[NameFieldKey]);
                    // A row that has a department but no latitude stops the whole read with a
                    // validation exception; it is not skipped.
                    if(ObjectUtils.IsNullOrEmptyOrWhiteSpace(dynamicObject["FDepartLatitude"]))
                        throw new KDExceptionValidate("wf", "wf", ResManager.LoadKDString("参与人-部门请选择纬度。", "002406030025356", SubSystemType.WF));

                    // Latitude and department type are stored as integers in the row and cast to
                    // their enums, and SetReceivers writes them back as (int).
                    DepartmentLatitude departmentLatitude = (DepartmentLatitude)Convert.ToInt32(dynamicObject["FDepartLatitude"]);
                    bool includeSubs = Convert.ToBoolean(dynamicObject["FIncludeSubs"]);
                    if (!includeSubs)
                        ResManager.LoadKDString("不包含下级部门", "002406030017497", SubSystemType.WF);
                    else
                        ResManager.LoadKDString("包含下级部门", "002406030017494", SubSystemType.WF);
                    // In this layout Name is the plain text of FDepartmentName, unlike the
                    // bracketed name built in the base-data layout.
                    DepartmentMemeber departmentMemeber = new DepartmentMemeber()
                    {
                        Id = id,
                        InculdeSubs = includeSubs,
                        DepartmentLatitude = departmentLatitude,
                        Name = name
                    };
                    if (field != null)
                    {
                        DepartmentMemeberType departmentMemeberType = (DepartmentMemeberType)Convert.ToInt32(dynamicObject["FDepartmentType"]);
                        departmentMemeber.DepartmentMemeberType = departmentMemeberType;
                    }
                    list.Add(departmentMemeber);
                }
            }
            return list;
        }

        /// <summary>
        /// Counts rows that have both a department and a non-empty latitude. For example, three
        /// rows where one lacks a latitude and another lacks a department give 1. A null view
        /// returns the stored member count.
        /// </summary>
        public override int GetEntityRowCount(IDynamicFormView view)
        {
            if (view == null)
                return this._members.Count;
            Field field = view.BusinessInfo.GetField("FDepartmentType");
            int num = 0;
            foreach (DynamicObject dynamicObject in (DynamicObjectCollection)view.Model.DataObject[EntityKey])
            {
                // A department is present when FBaseDepartment is set in the base-data layout, or
                // when the key field is set otherwise.
                if (field == null)
                {
                    if (dynamicObject["FBaseDepartment"] == null)
                        continue;
                }
                else if (dynamicObject[FieldKey] == null)
                    continue;
                if (dynamicObject["FDepartLatitude"] != null && !(dynamicObject["FDepartLatitude"].ToString() == ""))
                    ++num;
            }
            return num;
        }

        /// <summary>
        /// Replaces the stored members first, so they are kept even when no view is given, and then
        /// rewrites the grid from them.
        /// </summary>
        public override void SetReceivers(IDynamicFormView view, IEnumerable<IMember> imembers)
        {
            this._members.Clear();
            this._members.AddRange(imembers);
            if (view == null)
                return;
            IMember[] array = imembers.ToArray<IMember>();
            // Existing rows are removed first, and the values below are then written by row index,
            // matching the loop index.
            ParticipantHelper.DeleteEntryRows(view, EntityKey);
            if (array.Length == 0)
            {
                // An empty member list still leaves one blank row, which GetReceivers and
                // CheckParticipant recognise and treat as no members.
                view.Model.CreateNewEntryRow(EntityKey);
            }
            else
            {
                Field field = view.BusinessInfo.GetField("FDepartmentType");
                for (int index = 0; index < array.Length; ++index)
                {
                    // Each member is read as DepartmentMemeber. Which columns get its id, name and
                    // type depends on the same layout test as in GetReceivers.
                    DepartmentMemeber departmentMemeber = array[index] as DepartmentMemeber;
                    view.Model.CreateNewEntryRow(EntityKey);
                    if (field == null)
                    {
                        view.Model.SetItemValueByID("FBaseDepartment", departmentMemeber.Id, index);
                    }
                    else
                    {
                        view.Model.SetItemValueByID("FDepartmentType", (int)departmentMemeber.DepartmentMemeberType, index);
                        view.Model.SetItemValueByID(FieldKey, departmentMemeber.Id, index);
                        view.Model.SetItemValueByID(NameFieldKey, departmentMemeber.Name, index);
                    }
                    // The include-subs flag and the latitude are written in both layouts, the
                    // latitude as its integer value.
                    view.Model.SetItemValueByID("FIncludeSubs", departmentMemeber.InculdeSubs, index);
                    view.Model.SetItemValueByID("FDepartLatitude", (int)departmentMemeber.DepartmentLatitude, index);
                }
            }
        }

        /// <summary>
        /// Copies Member and Remark from data, which is read as a CombinationMemberRow, onto
        /// memberRow.
        /// </summary>
        public override void SetMemberRowValue(CombinationMemberRow memberRow, object data)
        {
            CombinationMemberRow combinationMemberRow = data as CombinationMemberRow;
            memberRow.Member = combinationMemberRow.Member;
            memberRow.Remark = combinationMemberRow.Remark;
        }

        /// <summary>
        /// Returns the department part of the designer context data, serialized to JSON with
        /// Json.NET.
        /// </summary>
        public string GetContextDataString()
        {
            if (this._flowDesignContextData == null)
                throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WF, new object[0]));
            return JsonConvert.SerializeObject(_flowDesignContextData.DesignContextDataForDepartment);
        }

        /// <summary>
        /// Reads the base-data layout. The department name comes from the referenced base-data
        /// object through the field's NameProperty, the id from the FBaseDepartment_Id column, and
        /// the latitude label from the combo field's enum item name.
        /// </summary>
        private static void GetDepartmentOfReceiver(IDynamicFormView view, List<IMember> receivers)
        {
            DynamicObjectCollection dynamicObjectCollection = (DynamicObjectCollection)view.Model.DataObject["FDepartments"];
            BaseDataField departmentField = view.BusinessInfo.GetField("FBaseDepartment") as BaseDataField;
            ComboField latitudeField = view.BusinessInfo.GetField("FDepartLatitude") as ComboField;
            for (int index = 0; index < dynamicObjectCollection.Count; ++index)
            {
                DynamicObject departmentRow = dynamicObjectCollection[index];
                // Same rule as the typed layout: a single row with no department is the blank
                // placeholder row and yields nothing.
                if (dynamicObjectCollection.Count == 1 && departmentRow["FBaseDepartment"] == null)
                    break;
                DynamicObject baseDepartment = departmentRow["FBaseDepartment"] as DynamicObject;
                // Rows whose department value is not a base-data object are skipped.
                if (baseDepartment == null)
                    continue;
                string departmentName = Convert.ToString(baseDepartment[departmentField.NameProperty.PropertyName]);
                string departmentId = departmentRow["FBaseDepartment_Id"].ToString();
                DepartmentLatitude departmentLatitude = (DepartmentLatitude)Convert.ToInt32(departmentRow["FDepartLatitude"]);
                string enumItemName = latitudeField.GetEnumItemName((int)departmentLatitude);
                bool withSubs = Convert.ToBoolean(departmentRow["FIncludeSubs"]);
                string includeSubsText = !withSubs ? ResManager.LoadKDString("不包含下级部门", "002406030017497", SubSystemType.WF) : ResManager.LoadKDString("包含下级部门", "002406030017494", SubSystemType.WF);
                // Name has the form [department]-[include-subs text]-[latitude label]; for
                // example, a department named Sales gives [Sales]-[...]-[...] with the two
                // localized labels filled in.
                DepartmentMemeber departmentMemeber = new DepartmentMemeber()
                {
                    Id = departmentId,
                    InculdeSubs = withSubs,
                    DepartmentLatitude = departmentLatitude,
                    Name = string.Format("[{0}]-[{1}]-[{2}]", departmentName, includeSubsText, enumItemName)
                };
                receivers.Add(departmentMemeber);
            }
        }

        /// <summary>
        /// Checks rows in order and stops at the first bad one, showing a message with its 1-based
        /// row number num and returning false. A null view or a lone blank row passes.
        /// </summary>
        public override bool CheckParticipant(IDynamicFormView view)
        {
            if (view == null)
                return true;
            int num = 1;
            DynamicObjectCollection dynamicObjectCollection = (DynamicObjectCollection)view.Model.DataObject[EntityKey];
            Field field = view.BusinessInfo.GetField("FDepartmentType");
            foreach (DynamicObject dynamicObject in dynamicObjectCollection)
            {
                // Base-data layout: every path in this branch ends in continue, break or return,
                // so the code after it handles only the typed layout.
                if (field == null)
                {
                    if (dynamicObjectCollection.Count == 1 && dynamicObject["FBaseDepartment"] == null)
                        break;
                    if (dynamicObject["FBaseDepartment"] == null)
                    {
                        view.ShowMessage(ResManager.LoadKDString("参与人部门:第", "002406030017503", SubSystemType.WF, new object[0]) + num.ToString() + ResManager.LoadKDString("行部门未选择!", "002406030017506", SubSystemType.WF, new object[0]), MessageBoxType.Advise);
                        return false;
                    }
                    // A missing or empty latitude fails the row here, whereas GetReceivers in the
                    // typed layout throws instead.
                    if (dynamicObject["FDepartLatitude"] == null || dynamicObject["FDepartLatitude"].ToString() == "")
                    {
                        view.ShowMessage(ResManager.LoadKDString("参与人部门：第", "002406030017503", SubSystemType.WF, new object[0]) + num.ToString() + ResManager.LoadKDString("行部门纬度未选择!", "002406030017509", SubSystemType.WF, new object[0]), MessageBoxType.Advise);
                        return false;
                    }
                    string str = dynamicObject["FBaseDepartment_Id"].ToString();
                    DepartmentLatitude departmentLatitude = (DepartmentLatitude)Convert.ToInt32(dynamicObject["FDepartLatitude"]);
                    // The HR lookup runs for every row that reaches this point. Rows with latitude
                    // PersonsResponsible or DirectlyUnder pass only when the department is an HR
                    // department, and all other latitudes pass.
                    bool isHrDepartment = ServiceProvider.Participant.IsHRDepartment(view.Context, str);
                    if (isHrDepartment || departmentLatitude != DepartmentLatitude.PersonsResponsible && departmentLatitude != DepartmentLatitude.DirectlyUnder)
                    {
                        ++num;
                        continue;
                    }
                    view.ShowMessage(ResManager.LoadKDString("参与人部门：第", "002406030017503", SubSystemType.WF, new object[0]) + num.ToString() + ResManager.LoadKDString("行部门不是HR部门，不能选择负责人或直属员工", "002406030017512", SubSystemType.WF, new object[0]), MessageBoxType.Advise);
                    return false;
                }
                // Typed layout: only the department key is checked here. Latitude is not checked,
                // and GetReceivers throws when it is missing.
                if (dynamicObjectCollection.Count == 1 && dynamicObject[FieldKey] == null)
                    break;
                if (dynamicObject[FieldKey] == null)
                {
                    view.ShowMessage(ResManager.LoadKDString("参与人部门:第", "002406030017503", SubSystemType.WF, new object[0]) + num.ToString() + ResManager.LoadKDString("行部门未选择!", "002406030017506", SubSystemType.WF, new object[0]), MessageBoxType.Advise);
                    return false;
                }
                // num advances only after a row passes, so it always names the row being checked.
                ++num;
            }
            return true;
        }
    }
}
