using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG.PLN.Reserved;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.PLN.ParamOption
{
    /// <summary>
    /// 预留查询功能参数类，目前用于维护料品明细（按物料预留）报表，以及单据明细（按预留单据）报表
    /// </summary>
    [Serializable]
    public class ReserveQueryOption
    {
        public OperateOption Option { get; set; }

        public List<ReserveQueryBillInfo> BillInfos { get; set; }

        /// <summary>
        /// Event key for refreshing the Gantt chart.
        /// </summary>
        public const String CONST_EVEN_UPDATEGANTT = "UpdateGantt";

        /// <summary>
        /// 根据物料过滤，用于制造资源板甘特图的双击事件入口，双击甘特图可弹出物料预留
        /// 明细查询界面，但是需要过滤（制造资源板料品应该是有很多的），如非必须过滤，
        /// 可以为null
        /// </summary>
        public List<long> MaterialIds { get; set; }

        /// <summary>
        /// The setter stores the assigned value, so the menu can be switched off and back on.
        /// </summary>
        public Boolean IsShowMenu
        {
            get
            {
                return this._showMenu;
            }
            set
            {
                this._showMenu = value;
            }
        }

        /// <summary>
        /// The setter behaves as IsShowMenu's does: it stores the assigned value.
        /// </summary>
        public Boolean IsShowLeftTree
        {
            get
            {
                return this._showLeftTree;
            }
            set
            {
                this._showLeftTree = value;
            }
        }

        /// <summary>
        /// Both flags start true, so menu and tree show until something is assigned.
        /// </summary>
        private Boolean _showMenu = true;

        private Boolean _showLeftTree = true;

        public ReserveQueryOption()
        {
            this.Option = OperateOption.Create();
        }
    }
}
