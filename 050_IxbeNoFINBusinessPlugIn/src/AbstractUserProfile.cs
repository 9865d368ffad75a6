/*
 * Keeps a form's fields in step with a per-user parameter record. Before binding it loads the
 * current user's saved record, or a new instance, and copies it into the form model; the toolbar
 * save writes the model back through UserParamterServiceHelper, and reset reloads with user id -1.
 * SetValue walks the record's properties, copies only string, int, bool, long, DynamicObject and
 * DynamicObjectCollection values, and rebuilds entry collections row by row through recursion.
 * GetFieldKey maps a property name to the form field whose PropertyName matches. Closing with
 * unsaved changes is held back until the user answers a Yes/No/Cancel prompt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace IxbeNo.FIN.Business.PlugIn
{
    /// <summary>
    /// 用户参数抽象表插件父类
    /// 功能：基类没有和具体窗体框架绑定,
    /// 依赖：
    /// 		子类控件名称需要和基类属性名称一致
    /// 		子类控件类型需要是基础类控件，不能是套娃式控件
    /// 		子类保存需要继承标准保存表单操作的服务插件
    /// 		用户参数抽象表的实体编码和子类窗体matroid
    /// </summary>
    public abstract class AbstractUserProfile : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Cleared only when the user chooses to close from the prompt, so the View.Close issued
        /// inside the callback does not ask again.
        /// </summary>
        private bool _bNeedAsk = true;    //是否需要询问

        private bool bNeedAsk
        {
            get
            {
                return _bNeedAsk;
            }
        }

        private List<Type> _lstType;

        private List<Type> lstType
        {
            get
            {
                // Built once, on first use; SetValue skips any property whose type is not exactly
                // one of these, so derived types are skipped too.
                if (this._lstType == null)
                {
                    this._lstType = new List<Type>();
                    this._lstType.Add(typeof(string));
                    this._lstType.Add(typeof(int));
                    this._lstType.Add(typeof(bool));
                    this._lstType.Add(typeof(long));
                    this._lstType.Add(typeof(DynamicObject));
                    this._lstType.Add(typeof(DynamicObjectCollection));
                }
                return this._lstType;
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            string str;

            // Upper-casing makes the match case-insensitive, so "tbSave" and "TBSAVE" both save;
            // any other key does nothing here.
            str = e.BarItemKey.ToUpperInvariant();
            switch (str)
            {
                case "TBSAVE":
                    this.SaveUserProfile();
                    return;
                case "TBRESET":
                    this.LoadDefaultUserProfile();
                    return;
            }
        }

        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);

            // Runs before binding so the controls bind to the values just loaded.
            this.LoadUserProfile(this.Context.UserId);
        }

        public override void AfterBindData(EventArgs e)
        {
            this.BindControlData();
            // Values written by SetValue during the load mark the model as changed; resetting the
            // flag here means the close prompt reacts only to later edits.
            this.View.Model.DataChanged = false;
        }

        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            // The prompt is asynchronous: the callback runs after the user answers, so the close
            // is cancelled below and issued again from the callback.
            if (_bNeedAsk && this.GetChangeStatus())
            {
                this.View.ShowMessage(ResManager.LoadKDString("数据已改变，是否需要保存？", "003192000009315", SubSystemType.FIN), MessageBoxOptions.YesNoCancel, (result) =>
                {
                    if (result == MessageBoxResult.Cancel)
                    {
                        // Cancel keeps the form open and leaves _bNeedAsk set.
                        return;
                    }
                    bool bOk = true;
                    if (result == MessageBoxResult.Yes)
                    {
                        bOk = SaveUserProfile();
                    }

                    // No closes without saving; Yes closes only if the save succeeded, so a failed
                    // check or save leaves the form open.
                    if (result == MessageBoxResult.No || bOk)
                    {
                        this._bNeedAsk = false;
                        this.View.Close();
                    }
                });
                // 要等用户选择后再关闭窗体
                e.Cancel = true;
            }
        }

        #region virtual method

        /// <summary>
        /// 绑定数据
        /// </summary>
        public virtual void BindControlData()
        {
        }

        // <summary>
        // 检查插入参数
        // </summary>
        // <returns></returns>
        public virtual bool CheckUserProfile()
        {
            // Returning false stops SaveUserProfile before saving and without any message, so
            // overrides show their own.
            return true;
        }

        //// <summary>
        //// 生成默认参数，当生成时需要依赖其他数据才可把生成动作放到这里
        //// </summary>
        //// <returns></returns>
        public virtual void ProcessDefaultUserProfile(DynamicObject dyUser)
        {
        }

        // <summary>
        // 获取数据变化状态
        // </summary>
        // <returns></returns>
        public virtual bool GetChangeStatus()
        {
            // 如果子类自己管理数据状态请重写该方法
            return this.View.Model.DataChanged;
        }

        /// <summary>
        /// 需跳过处理的字段
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public virtual bool IsSkip(string key)
        {
            // Called for each property name in SetValue, including properties inside entry rows;
            // returning true leaves that field untouched.
            return false;
        }
        #endregion

        #region private method
        /// <summary>
        /// 保存用户参数
        /// </summary>
        private bool SaveUserProfile()
        {
            // 验证参数
            if (!CheckUserProfile())
            {
                return false;
            }

            // Saves the whole model data object under the form id and the current user id, the
            // same pair LoadUserProfile reads with.
            bool bOk = UserParamterServiceHelper.Save(this.Context, this.View.BusinessInfo, this.View.Model.DataObject, this.View.Model.BusinessInfo.GetForm().Id, this.Context.UserId);
            if (bOk)
            {
                this.View.ShowMessage(ResManager.LoadKDString("保存成功。", "003192000009316", SubSystemType.FIN));
                // Clearing the flag after a successful save keeps BeforeClosed from prompting.
                this.View.Model.DataChanged = false;
            }
            else
            {
                this.View.ShowMessage(ResManager.LoadKDString("保存失败。", "003192000009317", SubSystemType.FIN));
            }
            return bOk;
        }
        /// <summary>
        /// 加载用户已保存的用户参数，生成默认参数
        /// </summary>
        /// <param name="userId"></param>
        private void LoadUserProfile(long userId)
        {
            // 为保证兼容性，业务类型传空字符串
            DynamicObject dyUser = UserParamterServiceHelper.Load(this.Context, this.View.Model.BusinessInfo, userId, this.View.Model.BusinessInfo.GetForm().Id);
            if (dyUser == null)
            {
                // Without a saved record, a new instance of the form's data type is used, so
                // fields take that type's default values.
                dyUser = this.View.Model.BusinessInfo.GetDynamicObjectType().CreateInstance() as DynamicObject;
            }

            // Lets subclasses fill in defaults that depend on other data before the values reach
            // the model.
            ProcessDefaultUserProfile(dyUser);
            if (dyUser != null)
            {
                SetValue(dyUser);
            }
        }
        /// <summary>
        /// 遍历主表子表设置值
        /// </summary>
        private void SetValue(DynamicObject dyUser, int row = -1)
        {
            string strKey;


            foreach (DynamicProperty dyProperty in dyUser.DynamicObjectType.Properties)
            {
                Type entryType = dyProperty.PropertyType;
                strKey = dyProperty.Name;

                // The key property is never copied into the form.
                if (strKey.EqualsIgnoreCase("Id"))
                {
                    continue;
                }
                if (IsSkip(strKey))
                    continue;
                if (!lstType.Any(p => p == entryType))
                {
                    continue;
                }

                if (entryType == typeof(DynamicObjectCollection))
                {
                    DynamicObjectCollection dyCol = dyProperty.GetValue(dyUser) as DynamicObjectCollection;
                    var dyColEntity = View.Model.DataObject[strKey] as DynamicObjectCollection;
                    // The model's entry with the same property name is cleared and refilled with
                    // one empty row per saved row, for example three saved rows give rows 0, 1 and
                    // 2; the recursive call then writes each saved row's fields at its index.
                    dyColEntity.Clear();
                    int iRow = 0;
                    foreach (var dyItem in dyCol)
                    {
                        dyColEntity.Add(new DynamicObject(dyColEntity.DynamicCollectionItemPropertyType));
                        SetValue(dyItem, iRow);
                        iRow++;
                    }

                    continue;
                }
                // -1 marks header fields; values inside an entry row go through the row-indexed
                // SetValue.
                if (row == -1)
                {
                    this.View.Model.SetValue(GetFieldKey(strKey), dyProperty.GetValue(dyUser));
                }
                else
                {
                    this.View.Model.SetValue(GetFieldKey(strKey), dyProperty.GetValue(dyUser), row);
                }
            }
        }
        /// <summary>
        ///  加载默认的用户参数
        /// </summary>
        private void LoadDefaultUserProfile()
        {
            // Loads with user id -1 instead of the current user, and a fresh instance is used if
            // the service returns nothing; DataChanged is not reset here, so the reset counts as a
            // change for the close prompt.
            LoadUserProfile(-1);
        }

        private string GetFieldKey(string strPropertyName)
        {
            string strKey = strPropertyName;
            List<Field> fieldList = View.Model.BusinessInfo.GetFieldList();
            // Compares the property name with each field's PropertyName, ignoring case; when no
            // field matches, the property name itself is used as the key.
            Field field = fieldList.FirstOrDefault(p => p.PropertyName.EqualsIgnoreCase(strPropertyName));
            if (field != null)
            {
                strKey = field.Key;
            }
            return strKey;

        }
        #endregion
    }

}
