/*
 * Holds the state of a titled script editor: the script text, an edited flag, an optional data
 * manager and the Windows Forms panel returned by getUI. addHeavyColorInterface reads a type's
 * public method names through reflection and hands them to addHeavyColorKeywords as keywords to
 * highlight. The nested WizardDialog is a form that assembles a localized quick-start text
 * covering script syntax and pre- and post-processing scripts.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Script
{
	public class ScriptEditor
	{
		/// <summary>
		/// The title label is created with the field and gets its text in the constructor; initUI
		/// places it on the owner panel.
		/// </summary>
		private Label _labTitle = new Label();

		private Panel _panOwner;

		/// <summary>
		/// Holds the script content; setText replaces it with a string.
		/// </summary>
		private object _editor;

		private Button _btnWizard;

		private object _wizard;

		private object _groupOfDs;

		private object _editorOfwizard;

		private bool _isEdited;

		private IR1DataManager _dm;

		public ScriptEditor(string title)
		{
			_labTitle.Text = title;
			_editor = new object();
			_editorOfwizard = new object();
		}

		/// <summary>
		/// Builds the owner panel, which holds the title label, the wizard button and a further
		/// panel, added in that order; getUI returns this panel.
		/// </summary>
		private void initUI()
		{
			Control ctrl = new Control();
			// wizard 初始化
			ctrl.Controls[0].Height = 24;
			ctrl.Controls[0].Margin = new Padding(3);
			ctrl.Controls[1].Location = new System.Drawing.Point(1); 

			// 创建编辑器
			Control panSC = new Control();
			panSC.Controls[1].Location = new System.Drawing.Point(1);
			panSC.Controls[1].Location = new System.Drawing.Point(1);

			_panOwner = new Panel();
			_btnWizard = new Button();
			_panOwner.Controls.Add(_labTitle);
			_panOwner.Controls.Add(_btnWizard);
			_panOwner.Controls.Add(new Panel());
		}

		/// <summary>
		/// GetMethods returns public instance and static methods, including inherited ones and
		/// property accessors, and it does not merge overloads: a type with getValue() and
		/// getValue(int) passes "getValue" twice.
		/// </summary>
		public void addHeavyColorInterface(Type cls)
		{
			// reflect all methods
			ArrayList alMethod = new System.Collections.ArrayList();
			MethodInfo[] mtds = cls.GetMethods();
			int length = mtds.Length;
			for(int ct = 0;ct < length;ct++)
			{
				alMethod.Add(mtds[ct].Name);
			}
			// ToArray(typeof(string)) builds a typed array, which is what allows the cast to
			// string[].
			addHeavyColorKeywords((string[])alMethod.ToArray(typeof(string)));
		}

		private void addHeavyColorKeywords(string[] keywords)
		{
		}

		public bool isEdited()
		{
			return _isEdited;
		}

		/// <summary>
		/// Resets the flag that isEdited reports.
		/// </summary>
		public void clearEditedMark()
		{
			_isEdited = false;
		}

		/// <summary>
		/// Null until initUI has built the panel.
		/// </summary>
		public Control getUI()
		{
			return _panOwner;
		}

		public void setText(string text)
		{
			// This stores the supplied text as the editor's content.
			_editor = text ?? string.Empty;
		}

		/// <summary>
		/// Before any setText call, _editor is a plain object, so this returns "System.Object".
		/// </summary>
		public string getText()
		{
			// Returns the editor's ToString() result, which is the text set through setText.
			return _editor.ToString();
		}

		public void setEnabled(bool enabled)
		{
		}

		/// <summary>
		/// Stored for the helpers that group data sources.
		/// </summary>
		public void setDataManager(IR1DataManager dm)
		{
			_dm = dm;
		}

		private object createGroupOfDatasource()
		{
			return new object();
		}

		private void prepareGroupOfDatasource()
		{
		}

		/// <summary>
		/// Formats a value as its text followed by its runtime type name in brackets; for example,
		/// 5 gives "5 (System.Int32)".
		/// </summary>
		private static string makeNameToShow(object obj)
		{
			StringBuilder sb = new StringBuilder();
			if (obj != null)
			{
				sb.Append(obj.ToString());
			}
			sb.Append(" (");
			sb.Append(obj.GetType().ToString());
			sb.Append(")");
			return sb.ToString();
		}

		/// <summary>
		/// Wizard form. Both constructors take the owner, one also takes an index, and neither
		/// stores them.
		/// </summary>
		private class WizardDialog : System.Windows.Forms.Form
		{
			private Control wizardPane;
			private Button btnInfo;

			public WizardDialog(object owner)
			{
			}

			public WizardDialog(object owner, int index)
			{
			}

			/// <summary>
			/// Sets the form size to 800 by 600, adds the localized syntax-help button to a panel
			/// and builds the quick-start text. Each paragraph ends with StringUtil.RETURN, and the
			/// U+3000 ideographic space indents the items.
			/// </summary>
			protected void todoInit()
			{
				Size = new System.Drawing.Size(800, 600);
				btnInfo = new Button();
				btnInfo.Text = ResManager.LoadKDString("语法说明", "002024030007105", SubSystemType.BOS);
				Control hScrPan = new Control();
				hScrPan.Controls[0].Width = 60;
				hScrPan.Controls[1].Location = new System.Drawing.Point(1);

				hScrPan.Controls.Add(btnInfo);

				#region Quick Start

				var sb=new StringBuilder();
				// Each paragraph is loaded through ResManager.LoadKDString with its resource id
				// and the BOS subsystem, so its text can be localized.
				sb.Append(ResManager.LoadKDString("一、脚本语法", "002024030007108", SubSystemType.BOS));
				sb.Append(StringUtil.RETURN);
				sb.Append(ResManager.LoadKDString("\u30001、该脚本系统采用类Java/JavaScript的语法。","002024030007111", SubSystemType.BOS));
				sb.Append(StringUtil.RETURN);
				sb.Append(ResManager.LoadKDString("\u30002、面向对象的设计：调用一个对象(假设其名称为text1)的某个方法(假设为getValue)，书写为：text1.getValue()；如果是当前对象，则text1可省略，直接写为：getValue()。后续说明中，以“[对象ID].getValue()”描述，方括号表示可省略。对象相关的方法在第一栏中列出。","002024030007114", SubSystemType.BOS));
				sb.Append(StringUtil.RETURN);
				sb.Append(ResManager.LoadKDString("\u30003、对象无关的方法，称为静态方法。在第二栏中列出。","002024030007117", SubSystemType.BOS));
				sb.Append(StringUtil.RETURN);
				sb.Append(ResManager.LoadKDString("\u30004、大小写敏感。","002024030007120", SubSystemType.BOS));
				sb.Append(StringUtil.RETURN);
				sb.Append(ResManager.LoadKDString("\u30005、变量定义，示例：","002024030007123", SubSystemType.BOS));
				sb.Append(StringUtil.RETURN);
				sb.Append(ResManager.LoadKDString("\u3000\u3000var a = b + 1;","002024030007126", SubSystemType.BOS));
				sb.Append(StringUtil.RETURN);
				sb.Append(ResManager.LoadKDString("\u3000\u3000请注意，所定义变量的作用域最大只在当前脚本块，全局变量请使用set()、get()函数。","002024030007129", SubSystemType.BOS));
				sb.Append(StringUtil.RETURN);
				sb.Append(StringUtil.RETURN);
				sb.Append(ResManager.LoadKDString("二、什么是“前处理”/“后处理”？","002024030007132", SubSystemType.BOS));
				sb.Append(StringUtil.RETURN);
				sb.Append(ResManager.LoadKDString("\u3000\u3000执行引擎在解析模板过程中，处理目标对象之前运行的脚本，称为该对象的“前处理脚本”，通常可用于修改初始值。","002024030007135", SubSystemType.BOS));
				sb.Append(StringUtil.RETURN);
				sb.Append(ResManager.LoadKDString("\u3000\u3000执行引擎在解析模板过程中，处理目标对象之后运行的脚本，称为该对象的“后处理脚本”，通常可用于修改对象的输出结果。","002024030007138", SubSystemType.BOS));
				sb.Append(StringUtil.RETURN);
				sb.Append(ResManager.LoadKDString("\u3000\u3000函数说明中，会在“适用”条目中注明函数适用于前处理或后处理，未注明者为两者皆可。","002024030007141", SubSystemType.BOS));

				#endregion Quick Start

			}

			protected void todoAddControls(object parent, object thisCell)
			{
			}

			public object getWizardPane()
			{
				return wizardPane;
			}

			/// <summary>
			/// The argument is cast to Control, so any other object type throws
			/// InvalidCastException; null passes the cast.
			/// </summary>
			public void setWizardPane(object wizardPane)
			{
				this.wizardPane = (Control)wizardPane;
			}

			/// <summary>
			/// Returns true without showing anything.
			/// </summary>
			public bool showDialog()
			{
				return true;
			}
		}

	}
}
