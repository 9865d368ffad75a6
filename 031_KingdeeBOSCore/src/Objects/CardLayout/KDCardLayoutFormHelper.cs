/*
 * Helps a parent view change a card layout list described by a KDCardLayoutConfig. Cards live in
 * the config's CardFormList, keyed by column index. Adding and deleting are passed on to an
 * IKDCardLayoutForm plugin, found in the custom parameters of the view whose page id is
 * ShowFormPageId. That plugin is looked up on first need and then cached. GetInfoItemView maps a
 * card id to its child view through the card's PageId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.Objects.CardLayout
{
    /// <summary>
    /// 卡片布局控件帮助类
    /// </summary>
    public class KDCardLayoutFormHelper
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pview"></param>
        /// <param name="config"></param>
        public KDCardLayoutFormHelper(IDynamicFormView pview, KDCardLayoutConfig config)
        {
            // The helper keeps the config it is given, so changes it makes to CardFormList are
            // seen by every holder of that config.
            this._cardlayoutConfig = config;
            this._pview = pview;
        }

        /// <summary>
        /// 配置对象
        /// </summary>
        private KDCardLayoutConfig _cardlayoutConfig;

        /// <summary>
        /// 卡片列表窗体的容器
        /// </summary>
        private IDynamicFormView _pview;

        /// <summary>
        /// 获取指定卡片的视图对象.
        /// </summary>
        /// <returns></returns>
        public IDynamicFormView GetInfoItemView(string SignleConfigId)
        {
            // Returns null when the config or the parent view is missing, or when no card in any
            // column has that id.
            if (_cardlayoutConfig != null && _pview != null)
            {
                KDCardLayoutSignleConfig kDCardLayoutSignleConfig = _cardlayoutConfig.FindCardFormConfig(SignleConfigId);
                if (kDCardLayoutSignleConfig != null)
                {
                    // The card's PageId names its child page, which is looked up through the
                    // parent view.
                    return _pview.GetView(kDCardLayoutSignleConfig.PageId);
                }
            }
            return null;
        }

        /// <summary>
        /// 本次卡片列表窗体插件接口
        /// </summary>
        private IKDCardLayoutForm _iForm;

        /// <summary>
        /// Once _iForm is set it is not looked up again, so a later change of ShowFormPageId keeps
        /// the cached plugin. If the view or parameter is missing, _iForm stays null and the next
        /// call tries again.
        /// </summary>
        private void SetKDCardLayoutForm()
        {
            if (_iForm == null)
            {
                IDynamicFormView view = _pview.GetView(_cardlayoutConfig.ShowFormPageId);
                if (view != null)
                {
                    // The as cast leaves _iForm null when the parameter is absent or of another
                    // type.
                    var iForm = view.OpenParameter.GetCustomParameter("KDCardLayoutFormPlugin") as IKDCardLayoutForm;
                    _iForm = iForm;
                }
            }
        }
        /// <summary>
        /// 将新的卡片子单据添加到卡片布局最少的列
        /// </summary>
        /// <param name="cardconfig"></param>
        /// <returns></returns>
        public bool AddCardToNumLeast(KDCardLayoutSignleConfig cardconfig)
        {
            if (cardconfig == null || _pview == null)
            {
                return false;
            }
            // Only visible cards are counted. With columns {1: 3 visible, 2: 1 visible, 3: 1
            // visible}, column 2 is chosen: it is the first smallest count met while enumerating,
            // and a tie does not replace it because the test is strict. With no columns at all,
            // colidx stays 1.
            int minCols = int.MaxValue;
            int colidx = 1;
            // A CardFormList that was set to null is created here, as AddCard would do.
            if (this._cardlayoutConfig.CardFormList == null)
            {
                this._cardlayoutConfig.CardFormList = new Dictionary<int, List<KDCardLayoutSignleConfig>>();
            }
            foreach (var list in _cardlayoutConfig.CardFormList.Keys)
            {
                var cols = _cardlayoutConfig.CardFormList[list].Count(x => x.Visible);
                if (minCols > cols)
                {
                    minCols = cols;
                    colidx = list;
                }
            }
            // Because colidx comes from the existing keys, this adds a column only when the
            // dictionary was empty and colidx is still 1.
            if (!this._cardlayoutConfig.CardFormList.ContainsKey(colidx))
            {
                this._cardlayoutConfig.CardFormList.Add(colidx, new List<KDCardLayoutSignleConfig>());
            }
            cardconfig.ColumnIdx = colidx;
            return AddCard(cardconfig);
        }

        /// <summary>
        /// 向卡片布局列表添加一个新卡片子单据
        /// </summary>
        /// <param name="cardconfig"></param>
        /// <returns></returns>
        public bool AddCard(KDCardLayoutSignleConfig cardconfig)
        {
            // Column index 0 is rejected, so columns are numbered from 1. A rejected card or a
            // missing view returns false without touching the config.
            if (cardconfig == null || cardconfig.ColumnIdx == 0 || _pview == null)
            {
                return false;
            }
            if (this._cardlayoutConfig.CardFormList != null)
            {
                // A card id already used in any column throws a KDException instead of returning
                // false.
                if (this._cardlayoutConfig.FindCardFormConfig(cardconfig.Id) != null)
                {
                    throw new KDException("", string.Format(ResManager.LoadKDString("卡片Id[{0}]已经存在", "00215199000005337", SubSystemType.BOS, new object[0]), cardconfig.Id));
                }
            }
            else
            {
                _cardlayoutConfig.CardFormList = new Dictionary<int, List<KDCardLayoutSignleConfig>>();
            }
            // The empty column is created before the plugin is consulted, so it stays in
            // CardFormList even if the add then returns false.
            if (!this._cardlayoutConfig.CardFormList.ContainsKey(cardconfig.ColumnIdx))
            {
                this._cardlayoutConfig.CardFormList.Add(cardconfig.ColumnIdx, new List<KDCardLayoutSignleConfig>());
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this._cardlayoutConfig.ShowFormPageId))
            {
                SetKDCardLayoutForm();
                if (this._iForm != null)
                {
                    // The helper never puts cardconfig into CardFormList itself; the plugin's
                    // AddCard does the adding, and its result is returned.
                    return this._iForm.AddCard(cardconfig);
                }
            }
            return false;
        }

        /// <summary>
        /// 删除一个卡片
        /// </summary>
        /// <param name="cardconfig"></param>
        /// <returns></returns>
        public bool DeleteCard(KDCardLayoutSignleConfig cardconfig)
        {
            if (cardconfig == null || cardconfig.ColumnIdx == 0 || _pview == null)
            {
                return false;
            }
            // A card whose id is not in any column gives false without calling the plugin. The
            // plugin receives cardconfig exactly as passed.
            if (this._cardlayoutConfig.FindCardFormConfig(cardconfig.Id) == null)
            {
                return false;
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this._cardlayoutConfig.ShowFormPageId))
            {
                SetKDCardLayoutForm();
                if (this._iForm != null)
                {
                    return this._iForm.DeleteCard(cardconfig);
                }
            }
            return false;
        }

        /// <summary>
        /// 触发客户端 处理动态表单的数据变化
        /// </summary>
        public void InvokeSendDynamicAction()
        {
            // Asks the parent view to send the card list view's dynamic form action to the client;
            // nothing is sent if that view is not found.
            IDynamicFormView view = _pview.GetView(this._cardlayoutConfig.ShowFormPageId);
            if (view != null)
            {
                this._pview.SendDynamicFormAction(view);
            }
        }

        /// <summary>
        /// 发送卡片能触发的事件替代该控件的viewTrigger事件
        /// </summary>
        /// <param name="args"></param>
        public void ReaiseInfoItemsViewTriggerEvnet(KDCardLayoutFormEventArgs args)
        {
            if (_cardlayoutConfig != null)
            {
                // Passes args on to the config's delegate, so subscribers of its view-trigger
                // event receive them; nothing happens when the config is null.
                _cardlayoutConfig.CardLayoutDelegate.ReaiseInfoItemsViewTriggerEvnet(args);
            }
        }

        /// <summary>
        /// 设置当前卡片列表正在显示的列数
        /// </summary>
        public void SetShowColumnNum()
        {
            // Copies the plugin's current column count into the config's ShowColumnNum, whose
            // setter is internal; if no plugin is found the previous value is kept.
            SetKDCardLayoutForm();
            if (_iForm != null)
            {
                _cardlayoutConfig.SetShowColumnNum(_iForm.GetShowColumnNum());
            }
        }
    }
}
