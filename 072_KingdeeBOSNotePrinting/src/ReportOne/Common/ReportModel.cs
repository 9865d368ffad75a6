/*
 * Keeps the report page and its data manager, and is the one place where the element tree is
 * changed: adding, removing, renaming, assigning ids, sorting and validating. Most queries build a
 * small scanner that implements IScanModel and pass it to ScanContainer. ScanContainer walks the
 * page depth first and calls the scanner on each child, and also on the sub-elements of composite
 * objects when asked. It then recurses into containers and into the sub-containers of composite
 * containers. Changes are announced through ModelChanged, with a KEY_ constant as the event name,
 * and each add, remove or rename also sets IsDirty, which raises its own event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

using Kingdee.BOS.Util;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property.Check;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model;
using Kingdee.BOS.NotePrinting.Framework.Metadata;

using Kingdee.BOS.NotePrinting.Framework.WaterMark;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Function;
using AbstractR1DataManager = Kingdee.BOS.NotePrinting.ReportOne.Print.AbstractR1DataManager;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common
{

    /*
     *  模板有一个基础数据模型ReportModel，报表设计时，不管是元素增删改还是属性修改都会在这里体现。
     *  
     *  系统使用MVC框架，框架分为：Element层，核心层以及设计器GUI层。
     *  核心层提供数据模型操作，GUI层主要进行数据的表现，属性编辑。
     *  GUI层通过获取到的element元素对应的ReportModel，获取到数据模型，然后进行相应的数据修改，数据改变以后GUI原有的相应刷新会传播过来，实现数据与表现的分离。
     *  当然有的时候需要自己刷新的就另外添加通知机制了
     *  
     *  特别注意：
     *  对模型的所有的操作都通过Model类进行操作，同时该模型类不涉及UI操作，只是提供数据模型接口给GUI层、数据层。（GUI层属性刷新之类的操作请自行处理）
     *  
     */
    /// <summary>
    /// 模型数据管理内核
    /// </summary>
    public class ReportModel
    {

        #region 常量定义
        /// <summary>
        /// 有改变属性key
        /// </summary>
        public const string KEY_DIRTY = "dirty";
        /// <summary>
        /// 页面改变key
        /// </summary>
        public const string KEY_PAGE = "page";
        /// <summary>
        /// 数据管理类改变key
        /// </summary>
        public const string KEY_DATA = "data";
        /// <summary>
        /// 添加元素key
        /// </summary>
        public const string KEY_ADD_ELEMENT = "addElement";
        /// <summary>
        /// 删除元素Key
        /// </summary>
        public const string KEY_DEL_ELEMENT = "delElement";
        /// <summary>
        /// tree节点重新命名key
        /// </summary>
        public const string KEY_RENAME_ELEMENT = "renElement";
        #endregion 常量定义

        #region 属性
        /// <summary>
        /// 报表页
        /// </summary>
        private IR1Page _page;

        /// <summary>
        /// Cache 数据管理。
        /// 数据管理同时管理整个模板的所有数据源信息
        /// </summary>
        private IR1DataManager _dataManager;

        /// <summary>
        /// 是否改变
        /// </summary>
        private bool _isDirty;

        /// <summary>
        /// 自定义属性
        /// </summary>
        private Hashtable _extProperty;

        /// <summary>
        /// 数据Xml的转换
        /// </summary>
        private IDataXmlTrans _dataXmlTrans;

        #endregion


        #region 附加字段

        /// <summary>
        /// Element ids reserved from outside through SetOldElementds. GetUniqueId treats every id
        /// in this list as taken, even when no element on the page carries it any more, so new
        /// elements never reuse these ids.
        /// </summary>
        private List<string> oldElementds;

        /// <summary>
        /// 老的配置id
        /// </summary>
        private string dbTemplateId;

        /// <summary>
        /// 是否为新增打印模板
        /// </summary>
        private bool _isAddNewNotePrintTemplate;

        /// <summary>
        /// 是否从Print的撤销和恢复的命令执行过来的SetPrintTemplate
        /// </summary>
        private bool isFromUndoOrRedoOperation;
        #endregion



        #region 模型改变事件声明

        /// <summary>
        /// 模型改变事件声明
        /// </summary>
        public event ReportModelChangedHandler ModelChanged;


        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dm">the data model corerspond to this report.</param>
        public ReportModel(IR1DataManager dm)
        {
            // Assigns through the DataManager property rather than the field, so that an
            // AbstractR1DataManager gets its ReportModel back-reference pointed at this model.
            this.DataManager = dm;
        }
        #endregion

        #region 公开方法

        #region 附加方法

        /// <summary>
        /// Plain stored value; nothing in this class reads it.
        /// </summary>
        public String DBTemplateId
        {
            set
            {
                this.dbTemplateId = value;
            }
            get
            {
                return this.dbTemplateId;
            }
        }

        /// <summary>
        /// Plain stored flag; this class never reads or sets it itself.
        /// </summary>
        public bool IsAddNewNotePrintTemplate
        {
            set
            {
                this._isAddNewNotePrintTemplate = value;
            }
            get
            {
                return this._isAddNewNotePrintTemplate;
            }
        }

        /// <summary>
        /// 是否从Print的撤销和恢复的命令执行过来的SetPrintTemplate
        /// </summary>
        public bool IsFromUndoOrRedoOperation
        {
            // Plain flag with no side effects; setting it fires no model event.
            get
            {
                return isFromUndoOrRedoOperation;
            }
            set
            {
                isFromUndoOrRedoOperation = value;
            }
        }

        private List<string> OldElementds
        {
            get
            {
                return oldElementds;
            }
            set
            {
                oldElementds = value;
            }
        }

        /// <summary>
        /// Adds to the reserved id list. Repeated calls build on it until ClearOldElementds is
        /// called. Each entry is converted with Convert.ToString and duplicates are skipped, so
        /// passing [5, "5"] stores one entry "5". A null list is ignored and leaves any earlier
        /// entries alone.
        /// </summary>
        public void SetOldElementds(IList ids)
        {
            if (ids != null)
            {
                if (OldElementds == null)
                    OldElementds = new List<string>();
                string item;
                foreach (object id in ids)
                {
                    item = Convert.ToString(id);
                    if (!OldElementds.Contains(item))
                        OldElementds.Add(item);
                }
            }
        }

        /// <summary>
        /// Empties the reserved list but keeps the list object, so GetUniqueId's Count &gt; 0 check
        /// makes it skip the reserved-id merge afterwards.
        /// </summary>
        public void ClearOldElementds()
        {
            if (OldElementds != null)
            {
                OldElementds.Clear();
            }
        }
        #endregion

        /// <summary>
        /// 是否改变
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return _isDirty;
            }
            set
            {
                // The KEY_DIRTY event is raised on every assignment, even when the value does not
                // change, so listeners can be called repeatedly with the same value.
                this._isDirty = value;
                this.FireChangeEvent(this, KEY_DIRTY, null, value);
            }
        }

        /// <summary>
        /// Cache 数据管理类。
        /// 数据管理同时管理整个模板的所有数据源信息
        /// </summary>
        public IR1DataManager DataManager
        {
            get
            {
                return this._dataManager;
            }
            set
            {
                // Before switching managers, the old manager's back-reference to this model is
                // cleared, so a detached manager no longer points here. Managers that are not
                // AbstractR1DataManager get no back-reference either way.
                AbstractR1DataManager tempDm = this._dataManager as AbstractR1DataManager;
                if (tempDm != null)
                {
                    tempDm.ReportModel = null;
                }
                this._dataManager = value;
                AbstractR1DataManager dataManger = value as AbstractR1DataManager;
                if (dataManger != null)
                {
                    dataManger.ReportModel = this;
                }
            }
        }



        /// <summary>
        /// 报表页
        /// </summary>
        public IR1Page Page
        {
            get
            {
                return _page;
            }
            set
            {
                // Assigning the same page again does nothing: no event is raised and the dirty
                // flag is left alone.
                if (_page != value)
                {
                    object old = this._page;
                    this._page = value;
                    // The page event is raised before the dirty flag changes, so listeners see
                    // KEY_PAGE first and then KEY_DIRTY. The first page ever set (old value null)
                    // counts as a fresh load and marks the model clean. Replacing an existing page
                    // marks it dirty.
                    this.FireChangeEvent(this, KEY_PAGE, old, this._page);
                    if (old == null)
                        this.IsDirty = false;
                    else
                        this.IsDirty = true;

                }
            }
        }

        /// <summary>
        /// Data Xml Transformer
        /// </summary>
        public IDataXmlTrans DataXmlTrans
        {
            set
            {
                this._dataXmlTrans = value;
            }
            get
            {
                return _dataXmlTrans;
            }
        }


        /// <summary>
        /// 获取指定元素及其（元素）子元素的元素Id集合
        /// </summary>
        /// <param name="ro">元素</param>
        /// <param name="isToElement">是否包含自元素的自元素</param>
        /// <returns>IList</returns>
        public IList GetReportObjectIds(IReportObject ro, bool isToElement)
        {
            // Collects the ids of ro itself, then of its composite sub-elements (only when
            // isToElement is true), then of everything below it through ScanContainer. A null ro
            // gives an empty list rather than an exception.
            IList idList = new ArrayList();
            if (ro == null)
            {
                return idList;
            }
            ScanId scanModel = new ScanId();
            scanModel.setList(idList);
            //增加子元素处理
            scanModel.DoSomethingOnElement(ro, null);
            IElement[] ss;
            if (isToElement && ro is ICompositeObject)
            {
                ss = ((ICompositeObject)ro).getAllSubElements();
                if (ss != null)
                {
                    for (int i = 0; i < ss.Length; i++)
                    {
                        // This scanner never has an except element set, so GetExceptElement
                        // returns null here and no sub-element is skipped.
                        if (ss[i] != scanModel.GetExceptElement())
                        {
                            scanModel.DoSomethingOnElement(ss[i], ro);
                        }
                    }
                }
            }
            // A plain container is scanned directly. A composite container has no children of its
            // own here, so each of its sub-containers is scanned in turn.
            if (ro is IContainer)
            {
                ScanContainer((IContainer)ro, scanModel, isToElement);
            }
            else if (ro is ICompositeContainer)
            {
                IContainer[] sub = ((ICompositeContainer)ro).getSubContainers();
                if (sub != null)
                {
                    for (int i = 0; i < sub.Length; i++)
                    {
                        ScanContainer(sub[i], scanModel, isToElement);
                    }
                }
            }
            return idList;
        }

        /// <summary>
        /// 获取指定元素以外的所有元素的元素Id集合
        /// </summary>
        /// <param name="except">指定元素</param>
        /// <returns>IList</returns>
        public IList GetExistIds(IElement except)
        {
            // Lists the ids of every element on the page except `except`. GetUniqueId uses this
            // list as the set of taken ids.
            IList idList = new ArrayList();
            ScanId scanmodel = new ScanId();
            // At this point the scanner has no list yet, so the page's own id is not added by this
            // call. The setters below take effect only for the ScanContainer walk.
            scanmodel.DoSomethingOnElement(this.Page, null);
            scanmodel.setList(idList);
            scanmodel.setExceptElement(except);
            // The except element is skipped only as a callback target. ScanContainer still
            // descends into its children and sub-elements, so their ids are included.
            ScanContainer(this.Page, scanmodel, true);
            return idList;
        }

        /// <summary>
        /// 元素属性验证
        /// </summary>
        /// <returns>IList</returns>
        public IList GetValidateInfo()
        {
            // Gathers checkProperty errors from the page and from each report object in its tree,
            // without composite sub-elements because isToElement is false.
            ScanCheckProperty scan = new ScanCheckProperty();
            scan.DoSomethingOnElement(this.Page, null);
            ScanContainer(this.Page, scan, false);
            IList ret = scan.getList();
            ErrorInfo[] error = this._dataManager.CheckError();
            if (error != null)
            {
                // Data manager errors are moved to the front while keeping their order. For errors
                // [A, B] and element errors [X], inserting B and then A at index 0 gives [A, B,
                // X].
                for (int i = error.Length - 1; i >= 0; i--)
                {
                    ret.Insert(0, error[i]);
                }
            }
            return ret;
        }

        /// <summary>
        /// 通过元素Id获取指定元素
        /// </summary>
        /// <param name="id">元素Id</param>
        /// <returns>IElement</returns>
        public IElement GetElementById(string id)
        {
            // With an appointed id, the scanner remembers each element whose id matches. The page
            // is checked first and then its tree, including composite sub-elements. If several
            // elements match, the last one visited is returned. If none match, the result is null.
            ScanId scan = new ScanId();
            scan.setAppointId(id);
            scan.DoSomethingOnElement(this.Page, null);
            ScanContainer(this.Page, scan, true);
            return scan.getElementAppointedId();
        }

        /// <summary>
        /// 更新模型针对于模型内部所有元素的字段变化
        /// </summary>
        public void UpdateFieldInfo()
        {
            // Lets every IBind element refresh its field information from the current data
            // manager. Composite sub-elements are not visited because isToElement is false.
            ScanField s = new ScanField(this._dataManager);
            this.ScanContainer(this.Page, s, false);
        }

        /// <summary>
        /// 保存之前对模型内部所有元素进行预处理
        /// </summary>
        internal void BeforeSave()
        {
            // Registers the field of each bound element and each data grid cell with the data
            // manager before saving. Composite sub-elements are included, so grid cells inside
            // composite objects are registered too.
            ScanBeforeSave s = new ScanBeforeSave(this._dataManager);
            this.ScanContainer(this.Page, s, true);
        }

        /// <summary>
        ///用户权限使用一次
        /// </summary>
        /// <param name="ds">查找的数据源</param>
        /// <returns>IList</returns>
        public IList GetUsedFieldInfo(string ds)
        {
            // Walks the whole tree, including composite sub-elements, and records per data source
            // which field names are bound. The watermark fields are added next, so they appear in
            // the returned list even when no element binds them.
            ScanUsedField s = new ScanUsedField(this._dataManager);
            this.ScanContainer(this.Page, s, true);

            // 将打印机中的所有的打印选项设置的字段统一注册到当前的数据源上
            RegistWaterMarkUseField(s, ds);

            // Returns the scanner's own list for ds, or null when nothing is bound to ds. ds must
            // not be null, because the lookup calls Dictionary.ContainsKey, which throws on a null
            // key.
            return s.getUsedFields(ds);
        }

        /// <summary>
        /// Same walk as GetUsedFieldInfo. Afterwards statOnceFields is always overwritten: with the
        /// stat-once names recorded for ds by data grid cells, or with null when there are none.
        /// </summary>
        public IList NewGetUsedFieldInfo(string ds, ref List<string> statOnceFields)
        {
            ScanUsedField s = new ScanUsedField(this._dataManager);
            this.ScanContainer(this.Page, s, true);
            RegistWaterMarkUseField(s, ds);
            statOnceFields = s.getUsedStatOnceFields(ds);
            return s.getUsedFields(ds);
        }

        /// <summary>
        /// Returns the Field objects rather than their names. Unlike the name lists, this list is
        /// not de-duplicated, so a field bound by two elements appears twice. A null ds returns
        /// null instead of throwing.
        /// </summary>
        public IList GetUsedFieldObjects(string ds)
        {
            ScanUsedField s = new ScanUsedField(this._dataManager);
            this.ScanContainer(this.Page, s, true);
            RegistWaterMarkUseField(s, ds);
            return s.GetUsedFieldObjects(ds);
        }

        /// <summary>
        /// Registers the fields that the watermark setting of the model's print info reads, so the
        /// data for them is fetched along with the template's own fields. Missing print info or a
        /// missing setting adds nothing.
        /// </summary>
        private void RegistWaterMarkUseField(ScanUsedField scan, string dataSource)
        {
            // Any failure while reading the watermark setting is logged and swallowed, so the
            // element fields already collected are still returned to the caller.
            try
            {
                // 取出打印选项
                R1PrintInfo defaultPrintInfo = R1PrintModelHelper.GetPrintInfo(this);
                if (null == defaultPrintInfo)
                    return;
                WaterMarkSetting setting = defaultPrintInfo.WaterMarkSetting;
                if (null == setting)
                    return;

                string ds;
                string fName;
                Field field;
                // In binding mode both the data source and the field key must be non-blank;
                // otherwise nothing is registered. uniqueInsert is true, so a field that an
                // element already binds is not listed twice by name.
                if (setting.ContentType == WaterMarkContentType.Binding)
                {
                    ds = setting.DataSource;
                    fName = setting.FieldKey;
                    if (string.IsNullOrWhiteSpace(ds) || string.IsNullOrWhiteSpace(fName))
                        return;
                    field = Field.ValueOf(fName, null);
                    scan.DoActionOnField(ds, fName, field, true);
                }
                else if (setting.ContentType == WaterMarkContentType.Dynamic)
                {
                    if (string.IsNullOrWhiteSpace(setting.DynamicField))
                        return;
                    // GetValueFunctionHelper.GetControlBindData parses the dynamic expression into
                    // (data source, field name) pairs. Each pair with a non-blank data source is
                    // registered with a DynamicField. Null pairs and pairs with a blank source are
                    // skipped.
                    List<Tuple<string/*数据源*/, string/*字段名*/>> controls = GetValueFunctionHelper.GetControlBindData(setting.DynamicField);
                    // 按照控件来注册
                    if (null != controls && controls.Count > 0)
                    {
                        foreach (Tuple<string/*数据源*/, string/*字段名*/> item in controls)
                        {
                            if (null == item)
                                continue;
                            ds = item.Item1;
                            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(ds))
                                continue;
                            fName = item.Item2;
                            DynamicField dm = DynamicField.create(fName, fName);
                            scan.DoActionOnField(ds, fName, dm, true);
                        }
                    }
                    else
                    {
                        // When the expression yields no control pairs, the whole DynamicField
                        // string is registered as one field name. It goes under the setting's data
                        // source, or under the literal "FBillHead" when that source is blank.
                        ds = string.IsNullOrWhiteSpace(setting.DataSource) ? "FBillHead" : setting.DataSource;
                        fName = setting.DynamicField;
                        field = Field.ValueOf(fName, null);
                        scan.DoActionOnField(ds, fName, field, true);
                    }
                }
            }
            catch (Exception exception)
            {
                Kingdee.BOS.Log.Logger.Error("NotePrint.ReportModel", "Scan Field in WaterMark Error", exception);
            }
        }

        #endregion

        #region 内部私有方法

        #region 遍历算法

        /// <summary>
        /// 遍历容器， 并执行一定操作
        /// </summary>
        /// <param name="c">容器</param>
        /// <param name="scan">操作</param>
        public void ScanContainer(IContainer c, IScanModel scan, bool isToElement, int deep = 1)
        {
            // The container passed in is never itself given to the scanner; only what lies below
            // it is. Callers that need the root included call DoSomethingOnElement on it first.
            if (c.getChildrenCount() == 0)
                return;
            foreach (object r in c.getChildren())
            {
                IReportObject ro = (IReportObject)r;
                // The except element is only left out of the callback. Its sub-elements and
                // contents are still walked, unless they are themselves the except element.
                if (ro != scan.GetExceptElement())
                {
                    scan.DoSomethingOnElement(ro, null);
                }
                //增加子元素处理
                if (isToElement && ro is ICompositeObject)
                {
                    // Composite sub-elements are reported with ro as the parent argument.
                    // ScanUsedField relies on this parent when asking cells for their bound data.
                    IElement[] ss = ((ICompositeObject)ro).getAllSubElements();
                    for (int i = 0; i < ss.Length; i++)
                    {
                        if (ss[i] != scan.GetExceptElement())
                        {
                            scan.DoSomethingOnElement(ss[i], ro);
                        }
                    }
                }
                if (ro is IContainer)
                {
                    int currDepth = deep;
                    // Each recursive call goes through RecursionLimitUtils.Run with a limit of
                    // 200. The depth is passed by reference to a local, and the lambda reads that
                    // same local, so whatever value Run leaves in it is what the nested call
                    // receives as deep.
                    RecursionLimitUtils.Run(ref currDepth, 200, () => this.ScanContainer((IContainer)ro, scan, isToElement, currDepth), "ScanContainer", null);
                }
                else if (ro is ICompositeContainer)
                {
                    IContainer[] ctns = ((ICompositeContainer)ro).getSubContainers();
                    for (int i = 0; i < ctns.Length; i++)
                    {
                        int currDepth = deep;
                        // A composite container's sub-containers are each walked the same way, and
                        // each gets its own copy of the current depth.
                        RecursionLimitUtils.Run(ref currDepth, 200, () => this.ScanContainer(ctns[i], scan, isToElement, currDepth), "ScanContainer", null);
                    }
                }
            }
        }
        #endregion

        #region 事件
        /// <summary>
        /// 会触发模型改变的操作发生的事件处理函数
        /// </summary>
        /// <param name="source">事件发生源</param>
        /// <param name="name">事件名</param>
        /// <param name="oldValue">老的元素</param>
        /// <param name="newValue">新的元素</param>
        protected void FireChangeEvent(object source, string name, object oldValue, object newValue)
        {
            // Handlers run synchronously on the caller's thread. With no subscribers, no event
            // args object is created.
            if (this.ModelChanged != null)
            {
                ReportModelEventArgs arg = new ReportModelEventArgs(name, oldValue, newValue);
                this.ModelChanged(source, arg);
            }
        }


        /// <summary>
        /// 删除的时候触发一个节点删除的通知
        /// </summary>
        /// <param name="ep">ElementPath</param>
        public void FireRemoveEvent(ElementPath ep)
        {
            // The removal is announced first and the model is then marked dirty, so listeners see
            // KEY_DEL_ELEMENT before KEY_DIRTY.
            this.FireChangeEvent(this, KEY_DEL_ELEMENT, null, ep);
            this.IsDirty = true;
        }

        /// <summary>
        /// 修改名称的时候触发节点更名的事件
        /// </summary>
        /// <param name="ep">ElementPath</param>
        /// <param name="oldId">老的元素Id</param>
        /// <param name="newId">新的元素Id</param>
        public void FireRenameEvent(ElementPath ep, string oldId, string newId)
        {
            // Unlike the other notifications, the source of this event is the element path rather
            // than the model. The old and new ids travel as the event's old and new values.
            this.FireChangeEvent(ep, KEY_RENAME_ELEMENT, oldId, newId);
            this.IsDirty = true;
        }

        /// <summary>
        /// 添加节点的时候触发添加的事件处理函数
        /// </summary>
        /// <param name="ep">ElementPath</param>
        private void FireAddElementEvent(ElementPath ep)
        {
            this.FireChangeEvent(this, KEY_ADD_ELEMENT, null, ep);
            this.IsDirty = true;
        }
        #endregion

        #region 添加
         /// <summary>
         /// With no composite parent, the child goes straight into parent using the layout
         /// parameter. Otherwise the composite container places it into its sub-container parent,
         /// and layoutParm is not used. The child is attached before AfterAddReportObject runs, so
         /// the id scans done there can already see it and its subtree.
         /// </summary>
         public void AddReportObject(ICompositeContainer parentObj, IContainer parent, IReportObject childObj,
                                            string layoutParm)
        {

            if (parentObj == null)
            {
                parent.addChild(childObj, layoutParm);
            }
            else
            {
                parentObj.addChild(parent, childObj);
            }
            this.AfterAddReportObject(parent, childObj);
        }



        /// <summary>
        /// 添加完元素以后，处理一定的逻辑
        /// </summary>
        /// <param name="ctn">容器</param>
        /// <param name="childObj">元素</param>
        private void AfterAddReportObject(IContainer ctn, IReportObject childObj)
        {
            // A container that does not let its fill flags be edited forces those flags onto each
            // child added to it.
            IRequestFill ctnRf;
            if (ctn is IRequestFill)
            {
                ctnRf = (IRequestFill)ctn;
                if (!ctnRf.isHFillEditable())
                {
                    childObj.setHorizontalFill(ctnRf.isInitHFill());
                }
                if (!ctnRf.isVFillEditable())
                {
                    childObj.setVerticalFill(ctnRf.isInitVFill());
                }
            }

            // 添加的是，设置Layer 相关信息
            if (childObj is LayerObject && childObj is IRequestFill)
            {
                IRequestFill lRf = (IRequestFill)childObj;
                if (!lRf.isHFillEditable())
                {
                    childObj.setHorizontalFill(lRf.isInitHFill());
                }
                if (!lRf.isVFillEditable())
                {
                    childObj.setVerticalFill(lRf.isInitVFill());
                }
            }

            // Ids are assigned before the add event is raised, so listeners receive a path to an
            // element whose ids are already final.
            this.AllotAddedElementId(childObj);
            this.FireAddElementEvent(new ElementPath(childObj));
        }

        /// <summary>
        /// 分配添加元素的ID
        /// 如果添加的是复合元素，要遍历这个复合元素所持有的子元素
        /// </summary>
        /// <param name="addedObj">元素</param>
        private void AllotAddedElementId(IReportObject addedObj)
        {
            // Works together with AllotAddedElementIdWithChildren as a mutual recursion. Each
            // element gets an id before its contents do. A composite object's sub-elements are
            // then handled, and each container's children go back through this method so that
            // their own sub-elements are covered too.
            this.AllotAddedElementIdWithChildren(addedObj);
            if (addedObj is ICompositeObject)
            {
                IElement[] subElements = ((ICompositeObject)addedObj).getAllSubElements();
                for (int i = 0; i < subElements.Length; i++)
                {
                    this.AllotAddedElementIdWithChildren(subElements[i]);
                }
            }
        }

        /// <summary>
        /// 分配与元素有关的元素的ID
        /// </summary>
        /// <param name="ele">元素</param>
        private void AllotAddedElementIdWithChildren(IElement ele)
        {
            // Because the element is already in the page, each id assigned here is seen by the
            // GetExistIds scan for the next one. Two new siblings therefore cannot receive the
            // same id.
            this.AllotElementId(ele);
            if (ele is IContainer)
            {
                IContainer container = (IContainer)ele;
                if (container.getChildrenCount() > 0)
                {
                    foreach (Object child in container.getChildren())
                    {
                        IReportObject childElement = (IReportObject)child;
                        this.AllotAddedElementId(childElement);
                    }
                }
            }
        }
        #endregion

        #region 删除
        public bool RemoveAllChildren(IContainer container)
        {
            // Returns false for an empty container. Otherwise it returns the result of the last
            // removal; RemoveReportObject always returns true, so the result is then true.
            if (container.getChildrenCount() == 0)
            {
                return false;
            }

            bool rm = false;
            IList children = container.getChildren();
            // Removes from the end backwards, because each removal shrinks the same children list
            // that is being indexed.
            for (int i = children.Count - 1; i >= 0; i--)
            {
                IReportObject ro = (IReportObject)children[i];
                rm = this.RemoveReportObject(ro);
            }
            return rm;
        }

        /// <summary>
        /// 删除元素
        /// </summary>
        /// <param name="targetObj">元素</param>
        /// <returns>true：成功 false：失败</returns>
        public bool RemoveReportObject(IReportObject targetObj)
        {

            // The removal is announced, with the path built from the still-attached element,
            // before the element is detached.
            this.FireRemoveEvent(new ElementPath(targetObj));

            ElementPath parentNodes = targetObj.getParent();
            // The last component of the parent path is the element's direct container. If that
            // container is itself a report object, the element is removed from it directly.
            // Otherwise it is a sub-container of a composite container, taken from the path's
            // root, which performs the removal.
            IContainer parent = (IContainer)parentNodes.getLastPathComponent();
            if (parent is IReportObject)
            {
                parent.removeChild(targetObj);
            }
            else
            {
                ICompositeContainer compositeParent = (ICompositeContainer)parentNodes.getRootPathComponent();
                compositeParent.removeChild(parent, targetObj);
            }
            return true;
        }

        /// <summary>
        /// 删除复合元素持有的子元素
        /// </summary>
        /// <param name="targetObj">复合元素</param>
        /// <param name="targetEle">子元素</param>
        /// <returns>true：成功 false：失败</returns>
        public bool removeElement(ICompositeObject targetObj, IElement targetEle)
        {
            // If the composite refuses the removal, no events are fired and false is returned.
            // Otherwise removal events go out for the element's own sub-sub-elements first, then
            // for the element itself, and only then is it removed. The composite's own result is
            // returned.
            if (targetObj.isSubElementCanRemove(targetEle))
            {
                IElement[] removeSubSubEles = targetObj.getSubSubElements(targetEle);
                if (removeSubSubEles != null)
                {
                    for (int i = 0; i < removeSubSubEles.Length; i++)
                    {
                        this.FireRemoveEvent(targetObj.makeElementPath(removeSubSubEles[i]));
                    }
                }
                this.FireRemoveEvent(targetObj.makeElementPath(targetEle));
                return targetObj.removeSubElement(targetEle);
            }
            return false;
        }

        #endregion
        #region Id

        /// <summary>
        /// 分配子元素ID并通知
        /// </summary>
        /// <param name="co">父元素</param>
        /// <param name="ele">子元素</param>
        public void AllotSubElementIdWidthFire(ICompositeObject co, IElement ele)
        {
            // Ids are assigned before the add event is raised, and the add event also marks the
            // model dirty.
            this.AllotSubElementId(co, ele);
            ElementPath ep = co.makeElementPath(ele);
            this.FireAddElementEvent(ep);
        }

        /// <summary>
        /// 分配子元素ID
        /// </summary>
        /// <param name="co">父元素</param>
        /// <param name="ele">子元素</param>
        public void AllotSubElementId(ICompositeObject co, IElement ele)
        {
            // Gives ids to the sub-element and to the sub-sub-elements that belong to it, which
            // the composite supplies, in that order.
            this.AllotElementId(ele);
            IElement[] subSubEle = co.getSubSubElements(ele);
            if (subSubEle != null)
            {
                for (int i = 0; i < subSubEle.Length; i++)
                {
                    this.AllotElementId(subSubEle[i]);
                }
            }
        }

        /// <summary>
        /// 分配子元素ID
        /// </summary>
        /// <param name="co">父元素</param>
        public void AllotSubElementId(ICompositeObject co)
        {

            // Reassigns ids for every sub-element of the composite. It raises no event and leaves
            // the dirty flag alone.
            IElement[] allSubEle = co.getAllSubElements();
            for (int i = 0; i < allSubEle.Length; i++)
            {
                this.AllotElementId(allSubEle[i]);
            }
        }

        /// <summary>
        /// 分配元素Id
        /// </summary>
        /// <param name="ele">元素</param>
        private void AllotElementId(IElement ele)
        {
            // Overwrites the element's id with the result of GetUniqueId. An element whose current
            // id is still free keeps it.
            string s = this.GetUniqueId(ele);
            ele.SetId(s);
        }

        /// <summary>
        /// 获取唯一Id
        /// </summary>
        /// <param name="ele">元素</param>
        /// <returns>元素Id</returns>
        public string GetUniqueId(IElement ele)
        {
            // When the element already has an id, it is excluded from the scan so that its own id
            // does not count as a clash with itself. Reserved old ids are then added to the taken
            // list when no element currently uses them.
            IList ids = this.GetExistIds(!string.IsNullOrEmpty(ele.GetId()) ? ele : null);
            IList unliki;
            if (this.OldElementds != null && this.OldElementds.Count > 0)
            {
                unliki = new ArrayList();
                bool flag;
                foreach (string id in this.OldElementds)
                {
                    flag = false;
                    foreach (object current in ids)
                    {
                        if (Convert.ToString(current) == id)
                        {
                            flag = true;
                            break;
                        }
                    }
                    if (!flag)
                    {
                        unliki.Add(id);
                    }
                }
                if (unliki != null && unliki.Count > 0)
                {
                    foreach (object current in unliki)
                    {
                        ids.Add(current);
                    }
                }
            }
            // A non-empty id that clashes with neither another element nor a reserved id is
            // returned unchanged.
            if (!string.IsNullOrEmpty(ele.GetId()))
            {
                if (!ids.Contains(ele.GetId()))
                    return ele.GetId();
            }
            // Otherwise the element's prefix is tried with 1, 2, 3 and so on until a free id is
            // found. For example, with prefix P and taken ids P1 and P2, the result is P3. Ids
            // left free by deleted elements are reused, except those held in the reserved list.
            int uid = 1;
            StringBuilder sb;
            do
            {
                sb = new StringBuilder(ele.GetIdPrefix());
                sb.Append(uid++);
            } while (ids.Contains(sb.ToString()));
            return sb.ToString();
        }
        #endregion
       
        #region 扫描元素

        /// <summary>
        /// 扫描一个容器里面的所有元素
        /// </summary>
        public interface IScanModel
        {
            /// <summary>
            /// 针对父元素和子元素执行一定操作
            /// </summary>
            /// <param name="ele">子元素</param>
            /// <param name="parent">父元素</param>
            void DoSomethingOnElement(IElement ele, IElement parent);

            /// <summary>
            /// 获取排除元素
            /// </summary>
            /// <returns>元素</returns>
            IElement GetExceptElement();
        }

        /// <summary>
        /// 扫描Id
        /// </summary>
        class ScanId : IScanModel
        {
            /// <summary>
            /// When list is set, every visited id is appended to it. When id is set, the last
            /// visited element with that id is remembered in element. Both can be active at once.
            /// </summary>
            private IList list;
            private IElement except;
            private string id;
            private IElement element;

            public void setList(IList list)
            {
                this.list = list;
            }

            public void setExceptElement(IElement ele)
            {
                this.except = ele;
            }

            public void setAppointId(string id)
            {
                this.id = id;
            }

            public IElement getElementAppointedId()
            {
                return this.element;
            }

            public void DoSomethingOnElement(IElement ele, IElement parent)
            {
                if (this.list != null)
                {
                    this.list.Add(ele.GetId());
                }
                if (this.id != null)
                {
                    if (this.id == ele.GetId())
                    {
                        this.element = ele;
                    }
                }
            }

            public IElement GetExceptElement()
            {
                return this.except;
            }
        }

        /// <summary>
        /// 扫描检查属性
        /// </summary>
        class ScanCheckProperty : IScanModel
        {
            /// <summary>
            /// Created on first use, so getList never returns null even when no element reported an
            /// error.
            /// </summary>
            private IList list;

            public void setList(IList list)
            {
                this.list = list;
            }

            public IList getList()
            {
                if (list == null)
                {
                    list = new ArrayList();
                }
                return list;
            }

            /// <summary>
            /// Only report objects are checked. Plain sub-elements passed in by composite walks are
            /// ignored.
            /// </summary>
            public void DoSomethingOnElement(IElement ele, IElement parent)
            {
                if (ele is IReportObject)
                {
                    IReportObject target = (IReportObject)ele;
                    ReportEleErrorInfo einfo = target.checkProperty();
                    if (einfo != null)
                    {

                        this.getList().Add(einfo);
                    }
                }
            }

            public IElement GetExceptElement()
            {
                return null;
            }
        }

        /// <summary>
        /// 扫描已使用的字段
        /// </summary>
        class ScanUsedField : IScanModel
        {
            /// <summary>
            /// Three lookups keyed by data source: bound field names, bound Field objects, and the
            /// names of stat-once fields that data grid cells report.
            /// </summary>
            private IR1DataManager dm;
            private IDictionary<string, List<string>> _listFieldName;
            private IDictionary<string, List<Field>> _listFieldObjs;
            private IDictionary<string, List<string>> _listStatOnceFieldName;

            public ScanUsedField(IR1DataManager dm)
            {
                this.dm = dm;
                this._listFieldName = new Dictionary<string, List<string>>();
                this._listFieldObjs = new Dictionary<string, List<Field>>();
                this._listStatOnceFieldName = new Dictionary<string, List<string>>();
            }
            public IList getUsedFields(string ds)
            {
                if (_listFieldName.ContainsKey(ds))
                {
                    return _listFieldName[ds];
                }
                else
                {
                    return null;
                }
            }


            public IList GetUsedFieldObjects(string ds)
            {
                if (ds != null && _listFieldObjs.ContainsKey(ds))
                {
                    return _listFieldObjs[ds];
                }
                else
                {
                    return null;
                }
            }

            public void DoActionOnField(String dataSource, String fieldName, Field bindField, bool uniqueInsert)
            {
                AddFieldName(dataSource, fieldName, uniqueInsert);
                AddFieldObject(dataSource, bindField);
            }

            /// <summary>
            /// 处理待绑定字段
            /// </summary>
            /// <param name="actionParam"></param>
            private void NewDoActionOnField(ActionParams actionParam)
            {
                String dataSource = actionParam.DataSource;
                string fieldName = actionParam.FieldName;
                Field bindField = actionParam.BindField;
                bool uniqueInsert = actionParam.UniqueInsert;
                AddFieldName(dataSource, fieldName, uniqueInsert);
                AddFieldObject(dataSource, bindField);
                if (actionParam.IsStatOnceField)
                {
                    AddStatOnceFieldName(dataSource, fieldName, uniqueInsert);
                }
            }

            /// <summary>
            /// Data grid cells report through the ActionParams callback, which can also mark a
            /// field as stat-once. Every other AbstractElement uses the plain callback. Both
            /// callbacks receive the composite parent passed in by the walk.
            /// </summary>
            public void DoSomethingOnElement(IElement ele, IElement parent)
            {
                AbstractElement abs = ele as AbstractElement;
                if (abs == null)
                    return;
                if (abs is AbstractDataGridCell)
                {
                    abs.NewActionControlBindData(parent, NewDoActionOnField);
                }
                else
                {
                    abs.ActionControlBindData(parent, DoActionOnField);
                }
            }

            /// <summary>
            /// Null names or sources are ignored. With uniqueInsert, a name already listed for that
            /// source is not added again.
            /// </summary>
            private void AddFieldName(string dataSource, string fieldName, bool uniqueInsert)
            {
                if (fieldName == null || dataSource == null)
                    return;
                if (!_listFieldName.ContainsKey(dataSource))
                {
                    _listFieldName.Add(dataSource, new List<string>());
                }
                if (uniqueInsert && _listFieldName[dataSource].Contains(fieldName))
                    return;
                _listFieldName[dataSource].Add(fieldName);
            }

            private void AddFieldObject(string dataSource, Field bindField)
            {

                if (bindField == null || dataSource == null)
                    return;
                if (!_listFieldObjs.ContainsKey(dataSource))
                {
                    _listFieldObjs.Add(dataSource, new List<Field>());
                }

                // The bound field takes its decimal flag, and possibly its flex-group flag, from
                // the first field of the same name that the data manager holds for this source,
                // when the data manager returns a List of Field for it.
                List<Field> sourceFields = this.dm.GetObject(dataSource) as List<Field>;
                if (sourceFields != null)
                {
                    foreach (Field sourceField in sourceFields)
                    {
                        if (sourceField.Name.Equals(bindField.Name))
                        {
                            bindField.IsDecimal = sourceField.IsDecimal;
                            // When that first match lacks the flex-group flag but several source
                            // fields share the name, the flag is set if any of them has it. For
                            // example, with two source fields named F where only the second is
                            // flagged, the bound field ends up flagged. With a single match, the
                            // flag is copied only when the bound field does not have it already.
                            if (!sourceField.IsRelatedFlexGroupFieldExtend && sourceFields.FindAll(p => p.Name.Equals(bindField.Name)).Count() > 1)
                            {
                                bool isRelatedFlexGroupField = sourceField.IsRelatedFlexGroupFieldExtend;
                                var find = sourceFields.FindAll(p => p.Name.Equals(bindField.Name));
                                foreach (Field item in find)
                                {
                                    isRelatedFlexGroupField = item.IsRelatedFlexGroupFieldExtend | isRelatedFlexGroupField;
                                    if (isRelatedFlexGroupField)
                                    {
                                        break;
                                    }
                                }
                                bindField.IsRelatedFlexGroupFieldExtend = isRelatedFlexGroupField;
                            }
                            else if (!bindField.IsRelatedFlexGroupFieldExtend)
                            {
                                bindField.IsRelatedFlexGroupFieldExtend = sourceField.IsRelatedFlexGroupFieldExtend;
                            }
                            break;
                        }
                    }
                }

                // Appended even when no source field matched, and without checking for duplicates.
                _listFieldObjs[dataSource].Add(bindField);
            }

            private void AddStatOnceFieldName(string dataSource, string fieldName, bool uniqueInsert)
            {
                if (fieldName == null || dataSource == null)
                    return;
                if (!_listStatOnceFieldName.ContainsKey(dataSource))
                {
                    _listStatOnceFieldName.Add(dataSource, new List<string>());
                }
                if (uniqueInsert && _listStatOnceFieldName[dataSource].Contains(fieldName))
                    return;
                _listStatOnceFieldName[dataSource].Add(fieldName);
            }

            public List<string> getUsedStatOnceFields(string ds)
            {
                // Like getUsedFields, this returns the scanner's own list, or null when ds has no
                // stat-once fields.
                if (_listStatOnceFieldName != null && _listStatOnceFieldName.ContainsKey(ds))
                {
                    return _listStatOnceFieldName[ds];
                }
                else
                {
                    return null;
                }
            }

            public IElement GetExceptElement()
            {
                return null;
            }
        }

        /// <summary>
        /// 扫描预处理
        /// </summary>
        class ScanField : IScanModel
        {
            IR1DataManager dm;

            public ScanField(IR1DataManager dm)
            {
                this.dm = dm;
            }

            public void DoSomethingOnElement(IElement ele, IElement parent)
            {
                if (ele is IBind)
                {
                    IBind target = (IBind)ele;
                    target.UpdateFieldInfo(dm);
                }
            }

            public IElement GetExceptElement()
            {
                return null;
            }
        }

        /// <summary>
        /// 保存预处理
        /// </summary>
        class ScanBeforeSave : IScanModel
        {

            IR1DataManager Dm;

            public ScanBeforeSave(IR1DataManager dm)
            {
                this.Dm = dm;
            }

            public void DoSomethingOnElement(IElement ele, IElement parent)
            {
                // Bound elements give their field through their binding, and data grid cells give
                // it through their value. An element with neither, or with no field, registers
                // nothing.
                Field field = null;
                IBind bindElement = ele as IBind;
                AbstractDataGridCell dataGrid = ele as AbstractDataGridCell;
                if (bindElement != null)
                {
                    IBindField bindField = bindElement.GetBindField();
                    if (bindField == null)
                        return;
                    field = bindField.GetField();
                }
                else if (dataGrid != null)
                {
                    field = dataGrid.getValue() as Field;
                }
                if (field == null)
                    return;
                field.Regist(this.Dm);
            }

            public IElement GetExceptElement()
            {

                return null;
            }
        }

        /// <summary>
        /// 扫描绑定数据
        /// </summary>
        class ScanBindData : IScanModel
        {
            private string oldName;
            private string newName;
            public ScanBindData(string oldOne, string newOne)
            {
                this.oldName = oldOne;
                this.newName = newOne;

            }


            /// <summary>
            /// Moves every IBind element that points at data source oldName over to newName.
            /// Elements bound to other sources are left alone.
            /// </summary>
            public void DoSomethingOnElement(IElement ele, IElement parent)
            {
                if (ele is IBind)
                {
                    IBind target = (IBind)ele;
                    if (this.oldName == target.GetDataSource().GetDs())
                    {
                        target.GetDataSource().SetDs(this.newName);
                    }
                }
            }

            public IElement GetExceptElement()
            {
                return null;
            }
        }

        /// <summary>
        /// 扫描以便排序
        /// </summary>
        class ScanForSort : IScanModel
        {
            public void DoSomethingOnElement(IElement ele, IElement parent)
            {
                // Each container met during the walk has its direct children sorted. Together with
                // the call on the page in SortByPosition, this orders every level of the tree.
                if (ele is IContainer)
                {
                    Sort((IContainer)ele);
                }
            }

            public IElement GetExceptElement()
            {
                return null;
            }
        }
        #endregion
        #endregion

        #region 额外的属性
        /// <summary>
        /// 添加自定义属性
        /// </summary>
        /// <param name="key">添加属性的关键字</param>
        /// <param name="value">属性</param>
        public void SetExtendProperty(string key, object value)
        {
            // Any existing entry is removed first, so setting a key that is already present
            // replaces its value instead of throwing a duplicate key error.
            if (this.GetExtProStore().ContainsKey(key))
            {
                this.GetExtProStore().Remove(key);
            }
            this.GetExtProStore().Add(key, value);
        }

        /// <summary>
        /// 查询存储的属性
        /// </summary>
        /// <param name="key">要查询的值</param>
        /// <returns>Object</returns>
        public object GetExtendProperty(string key)
        {
            // A missing key returns null, because the Hashtable indexer returns null for absent
            // keys.
            return this.GetExtProStore()[key];
        }

        /// <summary>
        /// 获取自定义属性容器
        /// </summary>
        /// <returns>自定义属性容器</returns>
        private Hashtable GetExtProStore()
        {
            // The store is created lazily, so an untouched model carries no table.
            if (this._extProperty == null)
            {
                this._extProperty = new Hashtable();
            }
            return this._extProperty;
        }


        #endregion

        #region 工具方法

        /// <summary>
        /// 按位置排序所有元素
        /// </summary>
        public void SortByPosition()
        {
            // The page's direct children are sorted first, then every nested container, including
            // those among composite sub-elements, because isToElement is true. No change event is
            // raised and the dirty flag stays unchanged.
            Sort(this.Page);
            this.ScanContainer(this.Page, new ScanForSort(), true);
        }


        /// <summary>
        /// 排序
        /// </summary>
        /// <param name="container">容器</param>
        private static void Sort(IContainer container)
        {
            // Insertion sort on the list returned by getChildren, which is reordered in place. The
            // order is by Y and then by X. Each item moves in front of the first earlier item that
            // has a greater Y, or the same Y and a greater X. Items with equal positions keep
            // their order.
            if (container.getChildrenCount() < 2)
                return;
            IList list = container.getChildren();
            IReportObject ip;
            IReportObject j;
            // Example with positions (y10,x5), (y10,x2), (y3,x9). Step 1 moves (10,2) in front of
            // (10,5). Step 2 moves (3,9) to the front, which gives (3,9), (10,2), (10,5).
            for (int i = 1, size = list.Count; i < size; i++)
            {
                ip = (IReportObject)list[i];
                int moveTo = -1;
                for (int j1 = 0; j1 < i; j1++)
                {
                    j = (IReportObject)list[j1];
                    if (ip.getYLom() < j.getYLom())
                    {
                        moveTo = j1;
                        break;
                    }
                    if (ip.getYLom() == j.getYLom())
                    {
                        if (ip.getXLom() < j.getXLom())
                        {
                            moveTo = j1;
                            break;
                        }
                    }
                }
                if (moveTo != -1)
                {
                    list.Remove(ip);
                    list.Insert(moveTo, ip);
                }
            }
        }

        /// <summary>
        /// Empty hook for reading extra model data from XML; this class itself does nothing here.
        /// </summary>
        internal virtual void Load(XmlElement xmlRoot)
        {
        }

        /// <summary>
        /// Empty hook for writing extra model data to XML; this class itself does nothing here.
        /// </summary>
        internal virtual void Save(XmlElement xmlRoot)
        {
        }




        public void setParams(IList param)
        {
            // Report parameters live in the data manager, so these two methods only forward to it.
            this.DataManager.SetReportParameters(param);
        }

        public IList GetParams()
        {
            return this.DataManager.GetReportParameters();
        }

        /// <summary>
        /// 清空模板
        /// </summary>
        public void ClearPage()
        {

            // Removes the page's children from the end backwards. Each removal fires its own
            // delete event and sets the dirty flag. A final KEY_PAGE event with a null old value
            // then tells listeners to redraw the now-empty page.
            IList children = this.Page.getChildren();
            for (int i = children.Count - 1; i >= 0; i--)
            {
                IReportObject ro = (IReportObject)children[i];
                this.RemoveReportObject(ro);

            }
            this.FireChangeEvent(this, KEY_PAGE, null, this.Page);
        }

        #endregion

        #region 创建模型


        public static ReportModel CreateModel(IR1Page page, IR1DataManager dm)
        {
            // The page is written straight to the field rather than through the Page property.
            // This skips the dirty-flag change, so a newly created model raises only one KEY_PAGE
            // event after its page has received an id.
            ReportModel model = TemplateModelFactory.CreateReportModel(new CreateArg() { DataManager = dm });
            model._page = page;
            model.AllotElementId(page);
            model.FireChangeEvent(model, KEY_PAGE, null, page);

            return model;
        }
        #endregion
    }
}
