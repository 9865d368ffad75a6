using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;



namespace Kingdee.BOS.Core.Objects.CardLayout
{
    /// <summary>
    /// 卡片布局控件(卡片列表)配置信息
    /// </summary>
    public class KDCardLayoutConfig
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public KDCardLayoutConfig()
        {
            // A new config starts with a minimum card height of 221 and a column width of 430;
            // callers override these through the setters.
            this.DefaultCardMinHeight = 221;
            this.ColumnWidth = 430;
            // CardFormList starts empty, not null, so lookups work before any card is added,
            // though the setter can still put null back.
            this.CardFormList = new Dictionary<int, List<KDCardLayoutSignleConfig>>();
        }

        /// <summary>
        /// 是否启用整行
        /// </summary>
        public bool UseFullScreenWidth { get; set; }

        /// <summary>
        /// 卡片布局列表的宽度
        /// </summary>
        public int LayoutWidth { get; set; }

        /// <summary>
        /// 卡片布局列表的列宽
        /// </summary>
        public int ColumnWidth { get; set; }

        /// <summary>
        /// 卡片布局列表的父级[标签页ID]
        /// </summary>
        public string ParentPageId { get; set; }

        /// <summary>
        /// 卡片布局列表的父级[容器Key]
        /// </summary>
        public string ParentContainerKey { get; set; }

        /// <summary>
        /// 卡片子界面的默认最小高度,只有当子单据体内部行数为0时,此属性才起作用,否则按照单据体的行数计算高度.
        /// </summary>
        public int DefaultCardMinHeight { get; set; }

        /// <summary>
        /// 卡片布局列表当前显示处于第几列
        /// </summary>
        public int ShowColumnNum { get; private set; }
        /// <summary>
        /// Internal so that only code in this assembly, such as the helper that reads the count
        /// from the layout form, sets the displayed column count.
        /// </summary>
        internal void SetShowColumnNum(int cols)
        {
            ShowColumnNum = cols;
        }

        /// <summary>
        /// 卡片布局列表数据集
        /// </summary>
        public Dictionary<int, List<KDCardLayoutSignleConfig>> CardFormList { get; set; }

        /// <summary>
        /// 卡片布局列表委托
        /// </summary>
        public KDCardLayoutDelegate CardLayoutDelegate { get; set; }

        /// <summary>
        /// 卡片列表弹出时的页ID
        /// </summary>
        public string ShowFormPageId { get; set; }

        /// <summary>
        /// 查找指定的卡片配置
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public KDCardLayoutSignleConfig FindCardFormConfig(string id)
        {
            // CardFormList has a public setter and can be null, so a lookup on it returns null
            // instead of throwing.
            if (CardFormList == null)
            {
                return null;
            }
            // Columns are searched in dictionary order and the first match wins; AddCard refuses
            // duplicate Ids, so at most one card should match.
            foreach (var list in CardFormList.Values)
            {
                // The match uses ordinal string equality, so Ids that differ only in case count as
                // different cards.
                KDCardLayoutSignleConfig kDCardLayoutSignleConfig = list.FirstOrDefault(x => x.Id == id);
                if (kDCardLayoutSignleConfig != null)
                {
                    return kDCardLayoutSignleConfig;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// 卡片布局信息信息
    /// </summary>
    public class KDCardLayoutSignleConfig
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public KDCardLayoutSignleConfig()
        {
            //卡片默认可见
            this.Visible = true;
        }

        /// <summary>
        /// 表单标识
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 卡片在该列中显示的排序,最近更新的卡片会置顶到该列最上面
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// 此处的列号是相对的，即for循环中的下标,第几列
        /// </summary>
        public int ColumnIdx { get; set; }

        /// <summary>
        /// 保留字段,开发者可以自定义一些值传入，例如PC端用json保存样式。
        /// </summary>
        public string OtherParameter { get; set; }

        /// <summary>
        /// 卡片显示完成之前,是否可见,如果invisibleCards函数中配置本卡片不可见,则不参与模式切换
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// 卡片的唯一标识
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 卡片被点击的时候,是否发送单据体的Click事件
        /// </summary>
        public bool IsSendCustomEvent { get; set; }

        /// <summary>
        /// 卡片左侧本体的缩略图
        /// </summary>
        public string Thumb { get; set; }

        /// <summary>
        /// 卡片高度是否自动撑开布局,需要设置IsSendCustomEvent为false
        /// </summary>
        public bool IsAutoHeight { get; set; }

        /// <summary>
        /// 卡片列中的左下角名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 卡片对应的InfoItem属性值
        /// </summary>
        public string InfoItemId { get; set; }

        /// <summary>
        /// 卡片对应的OpenFormShowParameter.PageId属性值
        /// </summary>
        public string PageId { get; set; }
    }

    /// <summary>
    /// 卡片布局元素出现的自定义事件
    /// </summary>
    public class KDCardLayoutFormEventArgs : EventArgs
    {
        /// <summary>
        /// 信息流元素元信息
        /// </summary>
        public KDCardLayoutSignleConfig SignleConfig { get; set; }

        /// <summary>
        /// 卡片布局列表当前显示的列数
        /// </summary>
        public int ShowColumnNum { get; set; }

        /// <summary>
        /// 单据详情透明层的PageId
        /// </summary>
        public string LaytoutFormPageId { get; set; }

        /// <summary>
        /// 信息流元素具体打开的参数信息
        /// </summary>
        public DynamicFormShowParameter OpenFormShowParameter { get; set; }

        /// <summary>
        /// 取消触发
        /// </summary>
        public bool Cancle { get; set; }

        /// <summary>
        /// 卡片内部单据体的视图实例
        /// </summary>
        public IDynamicFormView CardItemView { get; set; }

        /// <summary>
        /// 返回卡片内部单据体视图的触发类型
        /// </summary>
        public string CardItemViewTriggerFlag { get; set; }
    }

    /// <summary>
    /// 卡片布局容器创建完成,触发UI更新.
    /// </summary>
    public class KDCardLayoutBuilderEventArgs : EventArgs
    {
        /// <summary>
        /// 卡片所占宽度，让布局器更新卡片宽度
        /// </summary>
        public double CardAllWidth { get; set; }

        /// <summary>
        /// 卡片布局信息
        /// </summary>
        public JSONArray ColumnList { get; set; }

        /// <summary>
        /// 卡片布局子界面的容器PageId
        /// </summary>
        public string LaytoutFormPageId { get; set; }
    }

    /// <summary>
    /// 卡片布局平铺编辑模式变更事件参数
    /// </summary>
    public class KDCardLayoutEditModeChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 当前编辑模式
        /// </summary>
        public string EditModel { get; set; }

        /// <summary>
        /// 卡片布局列表的父级[容器Key]
        /// </summary>
        public string CardLayoutPageId { get; set; }

        /// <summary>
        /// 卡片布局列表子界面的容器PageId
        /// </summary>
        public string InfoItemPageId { get; set; }
    }

    /// <summary>
    /// 卡片布局委托
    /// </summary>
    public class KDCardLayoutDelegate
    {
        /// <summary>
        /// 卡片布局元素出现的自定义事件
        /// </summary>
        public event EventHandler<KDCardLayoutFormEventArgs> InfoItemShowForm;

        /// <summary>
        /// 卡片布局配置数据集初始化
        /// </summary>
        public event EventHandler<KDCardLayoutFormEventArgs> InitCardFormList;

        /// <summary>
        /// 卡片布局元素（卡片子单据）列表渲染完成事件,可在此事件中自行修改编辑状态范围.
        /// </summary>
        public event EventHandler<KDCardLayoutFormEventArgs> InfoItemsFormShowed;

        /// <summary>
        /// 卡片能改触发的事件替代该控件的viewTrigger事件
        /// </summary>
        public event EventHandler<KDCardLayoutFormEventArgs> InfoItemsViewTriggerEvnet;

        /// <summary>
        /// 卡片布局容器创建完成,用户可在此事件更新布局容器UI.
        /// </summary>
        public event EventHandler<KDCardLayoutBuilderEventArgs> CardLayoutContainerBuilder;

        /// <summary>
        /// 卡片布局平铺编辑模式发生变更时，由框架触发。
        /// </summary>
        public event EventHandler<KDCardLayoutEditModeChangedEventArgs> CardLayoutEditModelChanged;

        /// <summary>
        /// 引发信息流元素出现自定义事件
        /// </summary>
        /// <param name="args"></param>
        public void ReaiseInfoItemShowFormEvent(KDCardLayoutFormEventArgs args)
        {
            // Each raiser calls the handlers only when at least one is attached, so raising an
            // event with no subscribers does nothing.
            if (this.InfoItemShowForm != null)
            {
                // The handlers run on the caller's thread and get this delegate object as sender;
                // an exception from a handler reaches the caller.
                this.InfoItemShowForm(this, args);
            }
        }

        /// <summary>
        /// 引发卡片布局元素初始化完成自定义事件
        /// </summary>
        /// <param name="args"></param>
        public void ReaiseInitCardFormList(KDCardLayoutFormEventArgs args)
        {
            if (this.InitCardFormList != null)
            {
                this.InitCardFormList(this, args);
            }
        }

        /// <summary>
        /// 引发卡片布局元素（卡片子单据）列表渲染完成事件
        /// </summary>
        /// <param name="args"></param>
        public void ReaiseInfoItemsFormShowed(KDCardLayoutFormEventArgs args)
        {
            if (this.InfoItemsFormShowed != null)
            {
                this.InfoItemsFormShowed(this, args);
            }
        }

        /// <summary>
        /// 卡片能改触发的事件替代该控件的viewTrigger事件
        /// </summary>
        /// <param name="args"></param>
        public void ReaiseInfoItemsViewTriggerEvnet(KDCardLayoutFormEventArgs args)
        {
            if (this.InfoItemsViewTriggerEvnet != null)
            {
                this.InfoItemsViewTriggerEvnet(this, args);
            }
        }

        /// <summary>
        /// 引发卡片布局容器创建完成事件
        /// </summary>
        /// <param name="args"></param>
        public void ReaiseCardLayoutContainerBuilder(KDCardLayoutBuilderEventArgs args)
        {
            if (this.CardLayoutContainerBuilder != null)
            {
                this.CardLayoutContainerBuilder(this, args);
            }
        }

        /// <summary>
        /// 引发卡片布局平铺编辑模式发生变更时
        /// </summary>
        /// <param name="args"></param>
        public void ReaiseCardLayoutEditModelChanged(KDCardLayoutEditModeChangedEventArgs args)
        {
            if (this.CardLayoutEditModelChanged != null)
            {
                this.CardLayoutEditModelChanged(this, args);
            }
        }

    }
}
