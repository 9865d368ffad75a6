// Stand-in for the DevExpress library's editor registration, painter and view-info types, written
// from this program's callers: the facts that tie an editor class to its settings class.
using System;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;

namespace DevExpress.XtraEditors.Registrator
{
	public enum EditImageIndexes
	{
		TextEdit,
		ButtonEdit,
		PopupEdit,
		ComboBoxEdit,
		DateEdit,
		CheckEdit,
		MemoEdit,
		LookUpEdit
	}

	/// <summary>Editor name, editor type, settings type, view-info type and painter of one editor kind.</summary>
	public class EditorClassInfo
	{
		public EditorClassInfo(string name, Type editorType, Type propertiesType, Type viewInfoType, BaseEditPainter painter, bool designTimeVisible, EditImageIndexes imageIndex, Type accessibleType)
		{
			Name = name;
			EditorType = editorType;
			PropertiesType = propertiesType;
			ViewInfoType = viewInfoType;
			Painter = painter;
			DesignTimeVisible = designTimeVisible;
			ImageIndex = imageIndex;
			AccessibleType = accessibleType;
		}

		public EditorClassInfo(string name, Type editorType, Type propertiesType, Type viewInfoType, BaseEditPainter painter, bool designTimeVisible)
			: this(name, editorType, propertiesType, viewInfoType, painter, designTimeVisible, EditImageIndexes.TextEdit, null)
		{
		}

		public string Name { get; }

		public Type EditorType { get; }

		public Type PropertiesType { get; }

		public Type ViewInfoType { get; }

		public BaseEditPainter Painter { get; }

		public bool DesignTimeVisible { get; }

		public EditImageIndexes ImageIndex { get; }

		public Type AccessibleType { get; }
	}

	/// <summary>The registered editor kinds by name.</summary>
	public class EditorRegistrationInfo
	{
		public static EditorRegistrationInfo Default { get; } = new EditorRegistrationInfo();

		public System.Collections.Generic.Dictionary<string, EditorClassInfo> Editors { get; } = new System.Collections.Generic.Dictionary<string, EditorClassInfo>();
	}
}

namespace DevExpress.XtraEditors.Drawing
{
	/// <summary>The button that a click or press refers to.</summary>
	public class EditorButtonObjectInfoArgs : DevExpress.Utils.Drawing.ObjectInfoArgs
	{
		public EditorButtonObjectInfoArgs(EditorButton button)
		{
			Button = button;
		}

		public EditorButton Button { get; }
	}

	public class BaseEditPainter
	{
	}

	public class TextEditPainter : BaseEditPainter
	{
	}

	public class ButtonEditPainter : TextEditPainter
	{
	}
}

namespace DevExpress.XtraEditors.ViewInfo
{
	public class BaseEditViewInfo
	{
	}

	public class ButtonEditViewInfo : BaseEditViewInfo
	{
	}

	public class PopupContainerEditViewInfo : ButtonEditViewInfo
	{
	}
}

namespace DevExpress.Accessibility
{
	public class BaseAccessible
	{
	}

	public class PopupEditAccessible : BaseAccessible
	{
	}
}
