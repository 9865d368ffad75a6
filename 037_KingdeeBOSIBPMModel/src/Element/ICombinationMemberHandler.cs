/*
 * Declares what a member handler must offer so that form code can edit participant lists through
 * dynamic form views: it opens an edit view under a parent view, reads the members back as IMember
 * objects, writes members into a view, counts the entity rows, fills one member row from a
 * selection's return value and checks the participants. The complex variant adds a display-format
 * field key and a context data string. How the form, entity, field and filter keys are used
 * depends on each implementation.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.IBPM.Model.Element
{
	/// <summary>
	///  组合成员处理器
	/// </summary>
	public interface IMemberHandler
	{
		bool SimpleMember { get; }
		string CombinationFormId { get; }
		string BatchSettingFormId { get; }
		string BatchSettingPageId { get; set; }
		string EntityKey { get; }
		string FieldKey { get; }
		string Filter { get; }
		Type MemberType { get; }
		IDynamicFormView GetMembersEditView(IDynamicFormView parentView);
		List<IMember> GetReceivers(IDynamicFormView view);
		int GetEntityRowCount(IDynamicFormView view);
		/// <summary>
		/// Receives an explicit member sequence, while the overload below takes only the view and
		/// so must find its members some other way.
		/// </summary>
		void SetReceivers(IDynamicFormView view, IEnumerable<IMember> imembers);
		void SetReceivers(IDynamicFormView view);
		/// <summary>
		/// The return value comes in untyped as object, so each implementation must cast it to
		/// whatever its selection form returns.
		/// </summary>
		void SetMemberRowValue(CombinationMemberRow memberRow, object f8ReturnData);
		bool CheckParticipant(IDynamicFormView view);
	}

	/// <summary>
	/// 复杂成员处理器
	/// </summary>
	public interface IComplexMemberHandler : IMemberHandler
	{ 
		/// <summary>
		/// BD数组显示格式
		/// </summary>
		string NameFieldKey { get; }
		
		string GetContextDataString();
	}

}
