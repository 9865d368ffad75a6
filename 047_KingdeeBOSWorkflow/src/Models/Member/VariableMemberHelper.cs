/*
 * Maps variable participants to the wrapper classes that resolve them. InitVariableInfo must run
 * first: it fills two case-insensitive maps from configuration rows, one keyed by base-data form
 * id and one by participant type. It then adds built-in wrapper type names for five participant
 * types that the rows did not cover. GroupMemberByType buckets members under the same key that
 * GetMemberWrapper tries first: the form id when set, otherwise the type name. GetMemberWrapper
 * looks up the form id, falls back to the participant type, and creates the named type by
 * reflection.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Workflow.Models.Member
{
	/// <summary>
	/// 变量包装获取的辅助类
	/// </summary>
	public class VariableMemberHelper
	{
		/// <summary>
		/// Keyed by the row's first column, matched ignoring case.
		/// </summary>
		private Dictionary<string, string> _dctWrapperClassByBDFormId;

		private Dictionary<string, string> _dctWrapperClassByType;

		public void InitVariableInfo(DynamicObject[] varMemberObjs)
		{
			_dctWrapperClassByType = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			_dctWrapperClassByBDFormId = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (DynamicObject obj in varMemberObjs)
			{
				string value = Convert.ToString(obj[0]);
				string participantTypeId = Convert.ToString(obj["FParticipantTypeId"]);
				string wrapperClass = Convert.ToString(obj["FWrapperClass"]);
				// A row with a blank form id, type id or class name is ignored; a later row with
				// the same key replaces the earlier one.
				if (!string.IsNullOrWhiteSpace(value) && !string.IsNullOrWhiteSpace(participantTypeId) && !string.IsNullOrWhiteSpace(wrapperClass))
				{
					_dctWrapperClassByBDFormId[value] = wrapperClass;
					_dctWrapperClassByType[participantTypeId] = wrapperClass;
				}
			}
			// Each built-in name is added only when its key is absent, so a configured row for
			// that type wins.
			if (!_dctWrapperClassByType.ContainsKey(ParticipantType.Contact.ToString()))
			{
				_dctWrapperClassByType[ParticipantType.Contact.ToString()] = "IxbeNo.BD.App.Core.WorkflowMemberWrapper.ContactMemberWrapper,IxbeNo.BD.App.Core";
			}
			if (!_dctWrapperClassByType.ContainsKey(ParticipantType.CustomerContact.ToString()))
			{
				_dctWrapperClassByType[ParticipantType.CustomerContact.ToString()] = "IxbeNo.BD.App.Core.WorkflowMemberWrapper.CustomerMemberWrapper,IxbeNo.BD.App.Core";
			}
			if (!_dctWrapperClassByType.ContainsKey(ParticipantType.SupplierContact.ToString()))
			{
				_dctWrapperClassByType[ParticipantType.SupplierContact.ToString()] = "IxbeNo.BD.App.Core.WorkflowMemberWrapper.SupplierMemberWrapper,IxbeNo.BD.App.Core";
			}
			if (!_dctWrapperClassByType.ContainsKey(ParticipantType.User.ToString()))
			{
				_dctWrapperClassByType[ParticipantType.User.ToString()] = "Kingdee.BOS.Workflow.App.Core.Participant.MemberWrapper.UserMemberWrapper,Kingdee.BOS.Workflow.App.Core";
			}
			if (!_dctWrapperClassByType.ContainsKey(ParticipantType.Posts.ToString()))
			{
				_dctWrapperClassByType[ParticipantType.Posts.ToString()] = "IxbeNo.BD.App.Core.WorkflowMemberWrapper.PostMemberWrapper,IxbeNo.BD.App.Core";
			}
		}

		public IMemberWrapper GetMemberWrapper(IVariableMember member)
		{
			// Before InitVariableInfo has run, both maps are null and the result is null.
			if (_dctWrapperClassByBDFormId == null || _dctWrapperClassByType == null)
			{
				return null;
			}
			string value = string.Empty;
			// Example: if RefBDFormId is set but not configured, TryGetValue returns false and the
			// participant-type map is tried next; a blank RefBDFormId goes straight there.
			if (string.IsNullOrWhiteSpace(member.RefBDFormId) || !_dctWrapperClassByBDFormId.TryGetValue(member.RefBDFormId, out value))
			{
				_ = _dctWrapperClassByType.TryGetValue(member.ParticipantType.ToString(), out value);
			}
			// Also catches the null that a failed TryGetValue leaves in value.
			if (string.IsNullOrWhiteSpace(value))
			{
				return null;
			}
			Type orRegister = TypesContainer.GetOrRegister(value);
			if (orRegister == null)
			{
				return null;
			}
			// Activator.CreateInstance needs a public parameterless constructor; a type that does
			// not implement IMemberWrapper yields null through the as cast.
			return Activator.CreateInstance(orRegister) as IMemberWrapper;
		}

		public Dictionary<string, List<IVariableMember>> GroupMemberByType(IEnumerable<IMember> members)
		{
			Dictionary<string, List<IVariableMember>> dictionary = new Dictionary<string, List<IVariableMember>>(StringComparer.OrdinalIgnoreCase);
			foreach (IMember member in members)
			{
				// Members that are not IVariableMember are dropped from the result.
				IVariableMember variableMember = member as IVariableMember;
				if (variableMember != null)
				{
					string text = variableMember.ParticipantType.ToString();
					// RefBDFormId takes priority over the participant type as the key, matching
					// the lookup order in GetMemberWrapper; keys compare ignoring case.
					if (!string.IsNullOrWhiteSpace(variableMember.RefBDFormId))
					{
						text = variableMember.RefBDFormId;
					}
					if (!dictionary.ContainsKey(text))
					{
						dictionary.Add(text, new List<IVariableMember>());
					}
					dictionary[text].Add(variableMember);
				}
			}
			return dictionary;
		}
	}
}
