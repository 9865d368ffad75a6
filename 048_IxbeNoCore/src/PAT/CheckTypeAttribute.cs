using System;

namespace IxbeNo.Core.PAT
{
    /// <summary>
    /// 检查项特性，描述检查项的名称、描述、排序、参数表单及类型
    /// </summary>
    public class CheckTypeAttribute : Attribute
    {
        /// <summary>
        /// Backs the check item's name, form, type, description and sort order.
        /// </summary>
        private string _name;
        private string _showFormId;
        private string _itemType;
        private string _discription;
        private int _sort;

        /// <summary>
        /// 无参构造函数
        /// </summary>
        public CheckTypeAttribute() { _name = ""; }
        /// <summary>
        /// 带自定义文本的构造函数
        /// </summary>
        /// <param name="name">检查项名称</param>
        /// <param name="discription">检查项描述</param>
        /// <param name="sort">排序号</param>
        /// <param name="showFormId">参数配置</param>
        /// <param name="itemtype"></param>
        public CheckTypeAttribute(string name, string discription = "", int sort = 0, string showFormId = "HS_DefaultPatroParam", string itemtype = "")
        {
            _name = name;
            _showFormId = showFormId;
            _discription = discription;
            _sort = sort;
            _itemType = itemtype;
        }
        /// <summary>
        /// 带自定名称、排序的构造函数 
        /// </summary>
        /// <param name="name"></param>
        /// <param name="sort"></param>
        public CheckTypeAttribute(string name, int sort)
        {
            _name = name;
            _showFormId = "HS_DefaultPatroParam";
            _discription = "";
            _sort = sort;
            _itemType = "";
        }

        /// <summary>
        /// 检查项名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// 显示表单
        /// </summary>
        public string ShowFormId
        {
            get { return _showFormId; }
            set { _showFormId = value; }
        }
        /// <summary>
        /// 检查项类型 财务预警 OR 检查项
        /// </summary>
        public string ItemType
        {
            get { return _itemType; }
            set { _itemType = value; }
        }

        /// <summary>
        /// 检查项描述
        /// </summary>
        public string Discription
        {
            get { return _discription; }
            set { _discription = value; }
        }
        /// <summary>
        /// 排序字段
        /// </summary>
        public int Sort
        {
            // Sort defaults to 0, so items that leave it unset share the same position.
            get { return _sort; }
            set { _sort = value; }
        }
    }

    /// <summary>
    /// 特性类，应该添加到程序集上。
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class SupportsWhatsNewAttribute : Attribute
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SupportsWhatsNewAttribute() { }
    }
}
