/*
 * Defines an assistant-data lookup field. It fixes its element and lookup type codes. Its source
 * find and display columns always read as FNumber and FDataValue. It builds the lookup list
 * parameters, adding a controller-built filter only for the assistant-data select form. In WebApi
 * contexts it sets values in a way that also clears the fields that depend on this one.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.BasedataController;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
	/// 辅助资料字段
	/// </summary>
	[Serializable]
	public class AssistantField : BaseDataField
	{
		#region 变量
		/// <summary>
		/// Backing value for Editlen; zero or a negative number counts as unset.
		/// </summary>
		private int _editlen;
		#endregion

		#region 构造方法
		/// <summary>
		/// 构造方法
		/// </summary>
		public AssistantField() : this("")
		{
		}

		/// <summary>
		/// 构造方法
		/// </summary>
		public AssistantField(string key) : base(key)
		{
			// Fixed type codes for this field kind; ElementType matches the DefaultValue(30) on
			// the override below.
			LookUpType = 401;
		    ElementType = 30;
		}

	    #endregion

		#region 属性值

	    /// <summary>
	    /// 元素类型
	    /// </summary>
        [SimpleProperty]
        [DefaultValue(30)]
        public override int ElementType
	    {
	        get
	        {
	            return base.ElementType;
	        }
	        set
	        {
	            base.ElementType = value;
	        }
	    }
		/// <summary>
		/// 编辑长度
		/// </summary>
		[SimpleProperty]
		public virtual int Editlen
		{
			// A value of zero or less is replaced by 36 and stored, so setting Editlen to -5 and
			// then reading it yields 36 from then on.
			get
			{
				if (this._editlen <= 0)
				{
					this._editlen = 36;
                }
				return this._editlen;
			}
			set
			{
				this._editlen = value;
			}
		}
		/// <summary>
		/// 枚举类型引用项
		/// </summary>
		[Obsolete("该属性已废弃")]
		public DynamicObjectCollection EnumObjects
		{
			get;
			set;
		}
		#endregion

		#region 方法

		/// <summary>
		/// 构造控制器
		/// </summary>
		protected override IBasedataController BuildController()
		{
			return new AssistantController();
		}

		/// <summary>
		/// 返回查询表单的参数定义
		/// </summary>
		/// <param name="model">数据模型</param>
		/// <param name="activeRow">激活行数据</param>
		public override DynamicFormShowParameter GetLookUpListParameter(IDynamicFormModel model, DynamicObject activeRow)
		{
			DynamicFormShowParameter listParameter = null;

			string resStr = ResManager.LoadKDString("没有正确配置引用的基础资料，无法进行检索！请到BOS设计器中配置。", "002022030011770", SubSystemType.BOS);
			// Throws before building anything when no lookup object is configured.
			if (this.LookUpObject == null)
			{//抛出异常
				throw new Exception(resStr);
			}

			// Lookup lists open in selection mode at 800 wide by 600 high.
			listParameter = new ListShowParameter() { IsLookUp = true, Height = 600, Width = 800 };

			if (this.LookUpObject.FormId == "BOS_ASSISTANTDATA_SELECT") {//辅助资料分类
				listParameter.FormId = "BOS_ASSISTANTDATA_SELECT";

				// Only the assistant-data select form gets a core filter, built by the controller
				// from the model, this field and the active row. Other lookup forms get no filter
				// here.
				var filter = Controller.BuildCoreFilter(new Core.BasedataController.Args.BuildCoreFilterArgs(model, this as BaseDataField, activeRow));
                ((ListShowParameter)listParameter).ListFilterParameter.Filter = filter;
			}
			else
			{
                listParameter.FormId = this.LookUpObject.FormId;
			}
			// Each lookup list, whatever its form, carries the same permission item id.
			listParameter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
	        return listParameter;
		}

		/// <summary>
		/// 源显示字段
		/// </summary>
		public override string SrcDisplayFieldName
		{
			get
			{
				// Reads ignore anything assigned: the setter stores into the base, but the getter
				// returns FDataValue every time.
				return "FDataValue";
			}
			set
			{
				base.SrcDisplayFieldName = value;
			}
		}

		/// <summary>
		/// 源查找字段
		/// </summary>
		public override string SrcFindFieldName
		{
			get
			{
				// Same pattern as the display name: the getter returns FNumber whatever was
				// assigned.
				return "FNumber";
			}
			set
			{
				base.SrcFindFieldName = value;
			}
		}

		/// <summary>
		/// Outside WebApi the base setter runs unchanged. In WebApi, when a control field key is
		/// set and the value is a DynamicObject, only its Id is stored. If the new value differs
		/// from the value read before the write, every child field is then cleared: on the same
		/// entity by the active row, on non-data entities (type 0) by key, and on other entities on
		/// every row.
		/// </summary>
		internal override void SetFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
		{
			// 给WebApi模式模式设置F7值，尽量模拟界面点击选择的场景
			if (model.Context.ServiceType != WebType.WebApi)
			{
				base.SetFieldValue(model, activeRow, value);
				return;
			}

			// F7控件为上级字段时特殊处理
			// 给WebApi模式模式设置F7值，尽量模拟界面点击选择的场景
			object oldValue = this.GetFieldValue(activeRow);
			if (!string.IsNullOrWhiteSpace(this.ControlFieldKey) && value is DynamicObject dynamicObject)
			{
				object FID = dynamicObject["Id"];
				base.SetFieldValue(model, activeRow, FID);
			}
			else
			{
				base.SetFieldValue(model, activeRow, value);//设置值
			}

			//关联字段赋值
			if (!object.Equals(value, oldValue))
			{
				#region 联动赋值字段清理
				try
				{
                    // With no child fields there is nothing to clear, and returning ends the
                    // method because clearing is its last step.
                    var children = this.ChildrenFields;
					if (children.Count == 0)
					{
						return;
					}

					foreach (var element in children)
					{
						if (StringUtils.EqualsIgnoreCase(element.EntityKey, this.EntityKey))
						{
							//主实体
							model.SetValue(element, activeRow, null);
						}
						else if (element.Entity.EntityType == 0)
						{
							//非数据实体
							model.SetValue(element.Key, null);
						}
						else
						{
							//设置分录中所有行,引用生成字段使用
							DynamicObjectCollection owncolls = model.GetEntityDataObject(element.Entity);
							if (owncolls == null || owncolls.Count == 0)
							{
								continue;
							}
							for (int i = 0; i < owncolls.Count; i++)
							{
								DynamicObject rowData = owncolls[i];
								model.SetValue(element, rowData, null, i);

							}
						}
					}

				}
				catch (Exception ex)
				{
					// Clearing failures are logged with the context instead of thrown, so the
					// value already written stays set.
					LoggerWithContext.Error(model.Context, "AssistantField", "SetFieldValue", ex);
				}
				#endregion
			}
		}
		#endregion
	}
}
