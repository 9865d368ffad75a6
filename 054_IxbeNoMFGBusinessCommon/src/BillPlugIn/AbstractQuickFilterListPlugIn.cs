/*
 * Builds a quick filter panel for a list when the list is initialized, and handles F7 lookups on
 * that panel's fields. CreateQuickFilterLayout gathers fields from GetQuickFilterFields and from
 * the fields a subclass adds in CreateCustomQuickFilterField. It registers each field in the
 * list's business info and layout, and places new fields on a fixed three-column grid inside the
 * filter container. An F7 on a lookup-type quick field first checks view permission, then opens a
 * lookup list and writes the chosen rows back to the field. The shared QuickFilterFields list is
 * removed from the list, cleared and rebuilt on every layout build, so custom fields must be added
 * during CreateCustomQuickFilterField.
 */
using System;
using Kingdee.BOS;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Permission;
using Container = Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.Container;
namespace IxbeNo.MFG.BusinessCommon.BillPlugIn
{
    /// <summary>
    /// 制造领域快捷列表界面构建插件的逻辑实现
    /// </summary>
    [Description("制造领域快捷列表界面构建插件的逻辑实现")]
    public abstract class AbstractQuickFilterListPlugIn : AbstractMFGListPlugIn
    {
        /// <summary>
        /// Treats two field appearances as equal when their Key values match, even if they are
        /// different objects. Two nulls are equal, and a null and a non-null appearance are not.
        /// </summary>
        internal class ApComparer : IEqualityComparer<FieldAppearance>
        {
            /// <summary>
            /// 判断 Key 相等
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            /// <returns></returns>
            public bool Equals(FieldAppearance x, FieldAppearance y)
            {
                if (x == null && y == null)
                {
                    return true;
                }

                if (x != null && y != null && x.Key == y.Key)
                {
                    return true;
                }

                return false;
            }

            #region GetHashCode

            public int GetHashCode(FieldAppearance obj)
            {
                if (obj == null)
                {
                    // A null appearance hashes to this comparer instance's own hash code. That
                    // value is the same for every null passed to the same comparer, which keeps it
                    // consistent with Equals treating two nulls as equal.
                    return GetHashCode();
                }

                // An appearance whose Key is null hashes to 0.
                return obj.Key == null ? 0 : obj.Key.GetHashCode();
            }

            #endregion
        }

        #region ShowQuickFilterPanel

        /// <summary>
        /// 是否显示快捷面板
        /// </summary>
        protected virtual bool IsShowQuickFilterPanel
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 是否自动布局，如果返回false 则使用 CreateCustomQuickFilterField 上的布局；
        /// 否则创建固定的布局。
        /// </summary>
        protected virtual bool AutoLayoutQuickFilterField
        {
            // When true, CreateQuickFilterLayout positions each newly added field with
            // LayoutQuickField. When false, new fields keep whatever Left and Top their appearance
            // already carries, for example values set in CreateCustomQuickFilterField.
            get
            {
                return true;
            }
        }

        private const string FEKY_HEAD = "FBillHead";
        /// <summary>
        /// Key of the container control that OnInitialize fills with the quick layout. It is also
        /// the Container given to every newly added quick filter appearance.
        /// </summary>
        private const string FKEY_FILTERCONTAINER = "FFilterContainer";
        // 垂直方向 间填充值
        private const int CST_VPADDING = 4;
        // 水平方向 间填充值
        private const int CST_HPADDING = 16;
        // 左边距
        private const int CST_LEFTMARGIN = 4;
        // 顶边距
        private const int CST_TOPMARGIN = 8;
        // 字段宽度
        private const int CST_FIELDWIDTH = 318;
        //字段高度
        private const int CST_FIELDHEIGHT = 21;
        private const int CST_FIELDLABELWIDTH = 100;
        // 字段总数/行数
        private const int CST_FIELDCOUNTPERROW = 3;
        /// <summary>
        /// 快捷面板基础字段
        /// </summary>
        protected virtual IEnumerable<FieldAppearance> GetQuickFilterFields()
        {
            // The base returns null, which CreateDefaultQuickFilterFields treats as having no
            // system-supplied quick fields.
            return null;
        }

        /// <summary>
        /// 创建快捷面板自定义字段 必须调用 AddQkSearchField 添加自定义字段
        /// </summary>
        protected virtual void CreateCustomQuickFilterField()
        {
        }

        /// <summary>
        /// Created lazily on first access. It holds both system and custom quick fields, and every
        /// layout build removes its current entries from the list and then refills it.
        /// </summary>
        private List<QkFilterField> _quickFilterFields;

        /// <summary>
        /// 快捷查询字段集合
        /// </summary>
        protected List<QkFilterField> QuickFilterFields
        {
            get
            {
                if (_quickFilterFields == null)
                {
                    _quickFilterFields = new List<QkFilterField>();
                }
                return _quickFilterFields;
            }
        }
        /// <summary>
        /// 创建快捷过滤面板布局信息
        /// </summary>
        /// <returns></returns>
        protected LayoutInfo CreateQuickFilterLayout()
        {
            // This layout receives only appearances that were not already in the list layout.
            // Fields found there are reused in place and are not added here.
            LayoutInfo layoutInfo = new LayoutInfo("FQuickFilterLayout");
            // iRow goes up each time colIndex hits a multiple of three, and iColumn cycles 1 to 3.
            // So fields 1 to 3 land on row 1, columns 1 to 3, and field 4 starts row 2, column 1.
            // Every field takes a slot, including ones reused from the list layout.
            int iRow = 0, iColumn = 0; // 起始行列值
            int colIndex = 0;
            //首先，创建默认的调查项
            CreateDefaultQuickFilterFields();

            foreach (var item in QuickFilterFields)
            {
                //每一行有3个布局
                if ((colIndex % CST_FIELDCOUNTPERROW) == 0)
                {
                    iRow++;
                }

                iColumn = (colIndex % CST_FIELDCOUNTPERROW) + 1;
                colIndex++;
                // 在当前单据视图的布局中查找相关字段外观
                FieldAppearance fieldAP = this.ListView.LayoutInfo.GetFieldAppearance(item.QkFieldAppearance.Key);
                // The field already has an appearance in the list layout, so it keeps its existing
                // position and is not moved by auto layout.
                if (fieldAP != null)
                {
                    //当前字段已经添加到布局中，但未添加到业务信息中，则添加它
                    Field f = this.ListView.BusinessInfo.GetField(fieldAP.Field.Key);
                    // The business info may lack a field whose appearance is in the layout; adding
                    // it lets the list model hold that field's value.
                    if (f == null)
                    {
                        this.ListView.BusinessInfo.Add(fieldAP.Field);
                    }
                }
                else
                {
                    //quickfilter的字段外观容器属于"FFilterContainer"，
                    fieldAP = item.QkFieldAppearance;
                    // New quick appearances go into the filter container, so OnInitialize's
                    // container is where they show up.
                    fieldAP.Container = FKEY_FILTERCONTAINER;
                    layoutInfo.Add(fieldAP); // 添加到布局中

                    //添加到业务对象 DynamicObjectType中，方便加载值。
                    this.ListView.BusinessInfo.Add(fieldAP.Field);
                    //添加到列表的布局中
                    this.ListView.LayoutInfo.Add(fieldAP);

                    // 快捷查询的字段自动布局
                    if (this.AutoLayoutQuickFilterField)
                    {
                        // Only newly added appearances get the fixed grid position; reused
                        // appearances are left where they are.
                        this.LayoutQuickField(fieldAP, iRow, iColumn);
                    }
                }
            }
            // Regenerates the list's dynamic object type after fields were added, so the model can
            // carry values for the new quick fields.
            this.ListView.BusinessInfo.GetDynamicObjectType(true);

            return layoutInfo;
        }

        /// <summary>
        /// 布局快捷字段 - 固定布局
        /// </summary>
        /// <param name="fieldAP"></param>
        private void LayoutQuickField(FieldAppearance fieldAP, int iRow, int iCol)
        {
            if (fieldAP == null)
            {
                return;
            }

            fieldAP.Width = new LocaleValue(CST_FIELDWIDTH.ToString(), this.Context.UserLocale.LCID);
            fieldAP.Height = new LocaleValue(CST_FIELDHEIGHT.ToString(), this.Context.UserLocale.LCID);
            fieldAP.LabelWidth = new LocaleValue(CST_FIELDLABELWIDTH.ToString(), this.Context.UserLocale.LCID);
            // Left equals 4 plus (column minus 1) times 334, so columns 1, 2 and 3 start at 4, 338
            // and 672. Top equals 8 plus (row minus 1) times 25, so rows 1, 2 and 3 start at 8, 33
            // and 58.
            fieldAP.Left = new LocaleValue((CST_LEFTMARGIN + (iCol - 1) * (CST_FIELDWIDTH + CST_HPADDING)).ToString(), this.Context.UserLocale.LCID);
            fieldAP.Top = new LocaleValue((CST_TOPMARGIN + (iRow - 1) * (CST_FIELDHEIGHT + CST_VPADDING)).ToString(), this.Context.UserLocale.LCID);
        }


        /// <summary>
        /// First removes every field and appearance left by the previous build from the list's
        /// business info and layout, matched by key, and then empties QuickFilterFields. After that
        /// it refills the list from GetQuickFilterFields and finally calls
        /// CreateCustomQuickFilterField. Custom fields therefore survive only because they are
        /// added after the clear.
        /// </summary>
        private void CreateDefaultQuickFilterFields()
        {
            // 从布局中清除
            foreach (var item in QuickFilterFields)
            {
                Field field = this.ListView.BusinessInfo.GetField(item.QkFieldAppearance.Key);
                if (field != null)
                {
                    this.ListView.BusinessInfo.Remove(field);
                }
                FieldAppearance ap = this.ListView.LayoutInfo.GetFieldAppearance(item.QkFieldAppearance.Key);
                if (ap!=null)
                {
                    this.ListView.LayoutInfo.Remove(ap);
                }
            }

            QuickFilterFields.Clear();
            // 获取系统的
            var list = GetQuickFilterFields();
            if (list != null)
            {
                foreach (var item in list)
                {
                    var filterField = new QkFilterField();
                    // Base data appearances become QuickFilterLookupField, with their field cast
                    // to ILookUpField. Only this kind gets the lookup-list handling in
                    // BeforeF7Select; every other appearance becomes a plain QkFilterField.
                    if (item is BaseDataFieldAppearance)
                    {
                        filterField = new QuickFilterLookupField();
                        (filterField as QuickFilterLookupField).LookUpField = item.Field as ILookUpField;
                    }
                    filterField.Caption = item.Caption;
                    filterField.FieldName = item.Field.FieldName;
                    // The field's ListTabIndex becomes the quick field's sequence value.
                    filterField.Seq = item.Field.ListTabIndex;
                    filterField.EntityKey = item.EntityKey;
                    filterField.EntityCaption = item.Field.Entity.Name;
                    filterField.ElementTypeID = item.ElementType;
                    filterField.LinkFieldAppearance = item;
                    QuickFilterFields.Add(filterField);
                }
            }
            //从扩展方法中获取自定义添加的
            CreateCustomQuickFilterField();
        }
        #endregion

        #region  初始化快捷面板
        //初始化快捷过滤面板
        public override void OnInitialize(InitializeEventArgs e)
        {
            // The base initialization runs first, and only then is the filter container fetched
            // and filled with the quick layout.
            base.OnInitialize(e);
            //创建快捷筛选项面板容器，它包括所有快捷筛选面板
            Container container = this.View.GetControl<Container>(FKEY_FILTERCONTAINER);
            //创建快捷面板的布局（ FQuickFilterLayout）
            LayoutInfo layout = this.CreateQuickFilterLayout();
            if (layout == null)
            {
                return;
            }
            container.AddControls(layout);//将面板添加到面板容器中
        }

        /// <summary>
        /// F7 select 事件
        /// </summary>
        /// <param name="e"></param>
        public sealed override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // Sealed, so subclasses customise F7 behaviour through QkFilterFieldF7Select and
            // QkFilterFieldF7ButtonClick instead of overriding this method.
            base.BeforeF7Select(e);
            // Finds the first quick field whose Key matches the event's field key, ignoring case.
            // With no match, field is null, the type test fails, and the event goes to
            // QkFilterFieldF7Select.
            QkFilterField field = QuickFilterFields.FirstOrDefault(o => o.Key.EqualsIgnoreCase(e.FieldKey));
            if (field is QuickFilterLookupField)
            {
                // F7过滤面板
                var value = Convert.ToString(this.ListModel.GetValue(e.FieldKey));
                this.QkFilterFieldF7ButtonClick(e.FieldKey, value, field as QuickFilterLookupField);
                return;
            }
            this.QkFilterFieldF7Select(e);
        }


        /// <summary>
        /// 快捷面板字段F7事件
        /// </summary>
        protected virtual void QkFilterFieldF7Select(BeforeF7SelectEventArgs e)
        {
        }


        /// <summary>
        /// F7 按钮点击事件
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="field"></param>
        protected virtual void QkFilterFieldF7ButtonClick(string key, string value, QuickFilterLookupField field)
        {
            if (field == null)
            {
                return;
            }
            // The lookup field builds the list parameter from the current list model; when it
            // returns null, no form is shown.
            DynamicFormShowParameter parameter = field.LookUpField.GetLookUpListParameter(this.ListModel, null);
            if (parameter != null)
            {
                ListShowParameter listP = parameter as ListShowParameter;
                parameter.ParentPageId = this.ListView.PageId;
                // AllowMultSel on the quick field decides whether the lookup list allows several
                // rows to be picked.
                parameter.MultiSelect = field.AllowMultSel;
                parameter.SyncCallBackAction = true;

                #region 增加检查F7查询策略使用的表是否有查看权限
                // Stops before the lookup form opens when the user lacks permission on the form
                // the parameter targets; the check itself shows the notice.
                if (this.AuthPermissionBeforeShowF7Form(parameter.FormId, parameter.PermissionItemId, field.Caption) == false)
                {
                    return;
                }
                
                #endregion
                // The callback acts only when the form returns a ListSelectedRowCollection with at
                // least one row; any other result leaves the field unchanged.
                this.ListView.ShowForm(parameter, delegate(FormResult result)
                  {
                      object reData = result.ReturnData;
                      if (reData is ListSelectedRowCollection)
                      {
                          ListSelectedRowCollection rows = reData as ListSelectedRowCollection;
                          if (rows.Count > 0)
                          {
                              object setvalue = null;
                              // SrcFieldName picks the written value. The lookup object's name
                              // field gives every selected name joined by semicolons, and its
                              // number field gives the numbers joined the same way, for example
                              // "A01;A02".
                              if (field.SrcFieldName.EqualsIgnoreCase(field.LookUpField.LookUpObject.NameFieldName))
                              {
                                  setvalue = string.Join(";", rows.Select(w => w.Name));
                              }
                              else if (field.SrcFieldName.EqualsIgnoreCase(field.LookUpField.LookUpObject.NumberFieldName))
                              {
                                  setvalue = string.Join(";", rows.Select(w => w.Number));
                              }
                              else
                              {
                                  // For any other source field, its value is queried by primary
                                  // key for the first selected row only, even when several rows
                                  // were chosen.
                                  QueryBuilderParemeter paremeter = new QueryBuilderParemeter()
                                  {
                                      FormId = field.LookUpField.LookUpObject.FormId,
                                      SelectItems = SelectorItemInfo.CreateItems(field.SrcFieldName),
                                      FilterClauseWihtKey = string.Format("{0}=@pk", field.LookUpField.LookUpObject.PkFieldName),
                                  };
                                  List<SqlParam> sqlParam = new List<SqlParam>();
                                  // The key parameter is bound as a string or as a 64-bit integer,
                                  // depending on the lookup object's primary key type.
                                  sqlParam.Add(new SqlParam("@pk", field.LookUpField.LookUpObject.PkFieldType == EnumPkFieldType.String ? System.Data.DbType.String : System.Data.DbType.Int64, rows[0].PrimaryKeyValue));
                                  var dyColleciton = QueryServiceHelper.GetDynamicObjectCollection(this.Context, paremeter, sqlParam);
                                  if (dyColleciton.Count > 0)
                                  {
                                      // Takes the first column of the first row returned, which is
                                      // the single selected item, SrcFieldName.
                                      setvalue = dyColleciton[0][0];
                                  }
                              }
                              // If the query returned no row, setvalue is still null when it is
                              // written to the field.
                              this.ListModel.SetValue(field.Key, setvalue);
                          }
                      }
                  });
            }
        }

        #region  启动前授权检查
        
        /// <summary>
        /// 在打开F7页面前是否有查看权限
        /// </summary>
        /// <param name="strFormId"></param>
        /// <param name="strPermissionItemId"></param>
        /// <param name="strBaseItemName"></param>
        /// <returns></returns>        
        private bool AuthPermissionBeforeShowF7Form(string strFormId, string strPermissionItemId, string strBaseItemName)
        {
            #region  启动前授权检查
            // Builds one business object for the target form, with an empty pkId and the list's
            // subsystem, to ask for function permission on the given permission item.
            List<BusinessObject> authBusinessObjectList = new List<BusinessObject>();
            BusinessObject objTemp = new BusinessObject()
            {
                Id = strFormId,
                pkId = "",
                SubSystemId = this.ListView.OpenParameter.SubSystemId,
                PermissionControl = this.SupportPermissionControl(strFormId)
            };
            authBusinessObjectList.Add(objTemp);

            var authResultList = PermissionServiceHelper.FuncPermissionAuth(this.Context, authBusinessObjectList, strPermissionItemId);
            // Only results whose Id equals an empty string are examined. If there are none, the
            // check passes.
            var permisstion = authResultList.Where(p => p.Id.EqualsIgnoreCase(""));

            // Access is refused only when a matching result exists and the first such result has
            // not passed; the refusal shows a notice naming the item.
            if ((permisstion.Count() > 0) && !permisstion.FirstOrDefault().Passed)
            {
                this.ListView.ShowMessage(string.Format(ResManager.LoadKDString("没有{0}的“查看”权限！", "015065000002524", SubSystemType.BOS), strBaseItemName), MessageBoxType.Notice);
                return false;
            }
            #endregion
            return true;
        }

        /// <summary>
        /// Returns 1 when t_SEC_ObjectTypePermission has a row for this form with
        /// fpermissioncontrol '1', and 0 otherwise. The result becomes the business object's
        /// PermissionControl flag in the permission request.
        /// </summary>
        private int SupportPermissionControl(string strFormId)
        {
            string strSql = string.Format("select fpermissioncontrol from {0} where fobjecttypeid=@FormId and fpermissioncontrol='1'", "t_SEC_ObjectTypePermission");
            // The form id is bound as a string parameter, while the table name is written directly
            // into the SQL text.
            var dyCollecton = DBServiceHelper.ExecuteDynamicObject(this.Context, strSql, null, null, System.Data.CommandType.Text, new SqlParam("@FormId", System.Data.DbType.String, strFormId));
            if (!dyCollecton.IsEmpty())
            {
                return 1;
            }
            return 0;
        }

        #endregion
        #endregion
    }
}
