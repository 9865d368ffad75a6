using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.Ctrl
{
    #region BarItemPropertyChangeEventArgs

    /// <summary>
    /// Defines the EventArgs used for BarItem's property change event.
    /// </summary> 
    /// <module name="BarItemPropertyChangeEventArgs" />
    public class BarItemPropertyChangeEventArgs: EventArgs
    {
        #region Field
        /// <summary>
        /// Starts as empty in BarItemPropertyChangeEventArgs only through the initializer; the
        /// constructor always overwrites it, so a null argument leaves it null.
        /// </summary>
        private Enu_BarItemProperty _propertyName;
        private object _propertyValue;
        private string _barItemName = "";
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="BarItemPropertyChangeEventArgs"/> class with the specified barItemName, propertyName, and propertyValue.
        /// </summary>
        /// <param name="baritemname"><see cref="System.String"/>.</param>
        /// <param name="propertyname"><see cref="Enu_BarItemProperty"/>.</param>
        /// <param name="propertyvalue"><see cref="System.Object"/>.</param>
        public BarItemPropertyChangeEventArgs(string baritemname, Enu_BarItemProperty propertyname, object propertyvalue)
        {
            this._barItemName = baritemname;
            this._propertyName = propertyname;
            this._propertyValue = propertyvalue;
        }
        #endregion

        #region Property

        /// <summary>
        /// Gets or sets the name of the barItem.
        /// </summary>
        /// <module name="BarItemPropertyChangeEventArgs" />
        public string BarItemName
        {
            get { return this._barItemName; }
            set { this._barItemName = value; }
        }

        /// <summary>
        /// Gets or sets the barItem's property which changed.
        /// </summary>
        /// <module name="BarItemPropertyChangeEventArgs" />
        public Enu_BarItemProperty PropertyName
        {
            get { return this._propertyName; }
            set { this._propertyName = value; }
        }

        /// <summary>
        /// Gets or sets the barItem's property's new value.
        /// </summary>
        /// <module name="BarItemPropertyChangeEventArgs" />
        public object PropertyValue
        {
            get { return this._propertyValue; }
            set { this._propertyValue = value; }
        }
        #endregion
    }
    #endregion

    #region BarItemClickEventArgs

    /// <summary>
    /// Defines the EventArgs used for BarItem's click event.
    /// </summary> 
    /// <module name="BarItemClickEventArgs" />
    public class BarItemClickEventArgs : EventArgs
    {
        #region Field
        private bool _isCancel;
        private string _barItemName;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="BarItemClickEventArgs"/> class with an empty barItemName.
        /// </summary>
        public BarItemClickEventArgs()
        {
            // The parameterless constructor starts with an empty name rather than null, so
            // handlers can compare the name without a null check until it is reassigned.
            this._barItemName = "";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BarItemClickEventArgs"/> class with the specified barItemName.
        /// </summary>
        /// <param name="baritemname"><see cref="System.String"/>.</param>
        public BarItemClickEventArgs(string baritemname)
        {
            this._barItemName = baritemname;
        }
        #endregion

        #region Property

        /// <summary>
        /// Gets or sets the barItem's name.
        /// </summary>
        /// <module name="BarItemClickEventArgs" />
        public string BarItemName
        {
            get { return this._barItemName; }
            set { this._barItemName = value; }
        }
        /// <summary>
        /// 是否取消菜单Item执行事件OnBarItemClick
        /// </summary>
        public bool Cancel
        {
            // A handler sets this to true to ask that the item's click action not run; it starts
            // false, so leaving it untouched lets the action proceed.
            get { return this._isCancel; }
            set { this._isCancel = value; }
        }
        #endregion
    }

    #endregion

    #region AddBarItemEventArgs

    /// <summary>
    /// Defines the EventArgs used when a BarItem is added.
    /// </summary>
    public class AddBarItemEventArgs : EventArgs
    {
        #region Field
        private string _barItemName;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="AddBarItemEventArgs"/> class with the specified barItemName.
        /// </summary>
        /// <param name="baritemname"><see cref="System.String"/>.</param>
        public AddBarItemEventArgs(string baritemname)
        {
            this._barItemName = baritemname;
        }
        #endregion

        #region Property

        /// <summary>
        /// Gets or sets the barItem's name.
        /// </summary>
        public string BarItemName
        {
            get { return this._barItemName; }
            set { this._barItemName = value; }
        }
        #endregion
    }

    #endregion 

    #region RemoveToolbarItemEventArgs

    /// <summary>
    /// Defines the EventArgs used when a BarItem is removed.
    /// </summary>
    public class RemoveBarItemEventArgs : EventArgs
    {
        #region Field
        private string _barItemName;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveBarItemEventArgs"/> class with the specified barItemName.
        /// </summary>
        /// <param name="baritemname"><see cref="System.String"/>.</param>
        public RemoveBarItemEventArgs(string baritemname)
        {
            this._barItemName = baritemname;
        }
        #endregion

        #region Property

        /// <summary>
        /// Gets or sets the barItem's name.
        /// </summary>
        public string BarItemName
        {
            get { return this._barItemName; }
            set { this._barItemName = value; }
        }
        #endregion
    }

    #endregion 

    #region BarAddLinkEventArgs

    /// <summary>
    /// 插入菜单时的渲染事件
    /// </summary>
    public class BarAddLinkEventArgs : EventArgs
    {
        #region Field
        private string _barName;
        private string _barItemName;
        #endregion

        #region Constructor

        /// <summary>
        /// Arguments arrive as bar name then item name; SubItemAddLinkEventArgs and the remove
        /// variants keep the same order, with the container first and the inserted or removed item
        /// second.
        /// </summary>
        public BarAddLinkEventArgs(string barName,string barItemName)
        {
            this._barItemName = barItemName;
            this._barName = barName;
        }
        #endregion

        #region Property
        /// <summary>
        /// 菜单栏名称
        /// </summary>
        public string BarName
        {
            get { return this._barName; }
            set { this._barName = value; }
        }
        /// <summary>
        /// 插入Item名称
        /// </summary>
        public string BarItemName
        {
            get { return this._barItemName; }
            set { this._barItemName = value; }
        }
        #endregion 
    }

    #endregion

    #region SubItemAddLinkEventArgs

    /// <summary>
    /// 插入菜单Item时的渲染事件
    /// </summary>
    public class SubItemAddLinkEventArgs : EventArgs
    {
        #region Field
        private string _barSubItemName;
        private string _barItemName;
        #endregion

        #region Constructor

        public SubItemAddLinkEventArgs(string barsubitemname, string baritemname)
        {
            this._barItemName = baritemname;
            this._barSubItemName = barsubitemname;
        }
        #endregion

        #region Property
        /// <summary>
        /// 菜单执行项名称
        /// </summary>
        public string BarSubItemName
        {
            get { return this._barSubItemName; }
            set { this._barSubItemName = value; }
        }
        /// <summary>
        /// 插入菜单名称
        /// </summary>
        public string BarItemName
        {
            get { return this._barItemName; }
            set { this._barItemName = value; }
        }
        #endregion 
    }

    #endregion

    #region BarRemoveLinkEventArgs

    /// <summary>
    /// 移除菜单时的渲染事件
    /// </summary>
    public class BarRemoveLinkEventArgs : EventArgs
    {
        #region Field
        private string _barName;
        private string _barItemName;
        #endregion

        #region Constructor

        public BarRemoveLinkEventArgs(string barName, string barItemName)
        {
            this._barItemName = barItemName;
            this._barName = barName;
        }
        #endregion

        #region Property
        /// <summary>
        /// 菜单栏名称
        /// </summary>
        public string BarName
        {
            get { return this._barName; }
            set { this._barName = value; }
        }
        /// <summary>
        /// 移除Item名称
        /// </summary>
        public string BarItemName
        {
            get { return this._barItemName; }
            set { this._barItemName = value; }
        }
        #endregion 
    }

    #endregion

    #region SubItemRemoveLinkEventArgs

    /// <summary>
    /// 移除菜单Item时的渲染事件
    /// </summary>
    public class SubItemRemoveLinkEventArgs : EventArgs
    {
        #region Field
        private string _barSubItemName;
        private string _barItemName;
        #endregion

        #region Constructor

        /// <summary>
        /// The parameters are capitalised like the properties, so inside this constructor the names
        /// refer to the arguments, not to the properties, and the assignments below store the
        /// arguments.
        /// </summary>
        public SubItemRemoveLinkEventArgs(string BarSubItemName, string BarItemName)
        {
            this._barItemName = BarItemName;
            this._barSubItemName = BarSubItemName;
        }
        #endregion

        #region Property
        /// <summary>
        /// 菜单执行项名称
        /// </summary>
        public string BarSubItemName
        {
            get { return this._barSubItemName; }
            set { this._barSubItemName = value; }
        }
        /// <summary>
        /// 移除菜单名称
        /// </summary>
        public string BarItemName
        {
            get { return this._barItemName; }
            set { this._barItemName = value; }
        }
        #endregion 
    }

    #endregion

    #region BOSBarItem

    /// <summary>
    /// define the BOS BarItem.
    /// </summary>
    /// <remarks>
    /// The BOSBarItem is used to do import &amp; export bar item's informations.
    /// </remarks>
    public class BOSBarItem
    {
        #region Field /*私有字段*/

        /// <summary>
        /// Item's dictionary.
        /// </summary>
        private Dictionary<string, object> m_dctItem;
        #endregion

        #region Helper /*辅助方法*/
        /// <summary>
        /// Fire &amp; trigger the handler of PropertyChanged event.
        /// </summary>
        /// <param name="propertyname"><see cref="Enu_BarItemProperty" />.</param>
        /// <param name="propertyvalue"><see cref="System.Object" />.</param>
        private void FireBarItemPropertyChange(Enu_BarItemProperty propertyname, object propertyvalue)
        {
            if (OnBarItemPropertyChange != null)
            {
                // The item name is read from the "Name" entry of m_dctItem, so that entry must
                // exist and be non-null whenever any setter runs, otherwise the lookup or ToString
                // throws before handlers are called; the check above also means setting a value
                // with no subscribers never touches "Name".
                this.OnBarItemPropertyChange(this, new BarItemPropertyChangeEventArgs(m_dctItem["Name"].ToString(), propertyname, propertyvalue));
            }
        }
        #endregion

        #region Property Attributes /*属性*/
        /// <summary>
        /// Gets or sets item's dictionary.
        /// </summary>
        public Dictionary<string, object> dctItem
        {
            // The dictionary is exposed and replaceable as a whole; writes made straight to it or
            // by swapping it raise no change event, and every typed getter assumes its key is
            // present in whatever dictionary is assigned.
            get { return m_dctItem; }
            set { m_dctItem = value; }
        }

        #endregion

        #region Event /*事件*/
        /// <summary>
        /// Occurs when the item's properties changed.
        /// </summary>
        public event BarItemPropertyChangeHandler OnBarItemPropertyChange;
        #endregion

        #region Method Attributes /*属性*/
        /// <summary>
        /// Gets or sets item's property's value according to its name. 
        /// </summary>
        /// <remarks>
        /// <code>
        /// <paramref name="PropertyName"/> can be one of <see cref="Enu_BarItemProperty"/>.<br/>
        /// <list type="bullet">
        /// <item><see cref="Enu_BarItemProperty"/>.Name</item>
        /// <item><see cref="Enu_BarItemProperty"/>.Caption</item> 
        /// <item><see cref="Enu_BarItemProperty"/>.Style</item> 
        /// <item><see cref="Enu_BarItemProperty"/>.Description</item> 
        /// <item><see cref="Enu_BarItemProperty"/>.ToolTipText</item> 
        /// <item><see cref="Enu_BarItemProperty"/>.Tag</item> 
        /// <item><see cref="Enu_BarItemProperty"/>.ImageKey</item> 
        /// <item><see cref="Enu_BarItemProperty"/>.Image</item> 
        /// <item><see cref="Enu_BarItemProperty"/>.ShortCut</item> 
        /// <item><see cref="Enu_BarItemProperty"/>.Enabled</item> 
        /// <item><see cref="Enu_BarItemProperty"/>.Visible</item> 
        /// <item><see cref="Enu_BarItemProperty"/>.BeginGroup</item> 
        /// </list>
        /// </code>
        /// </remarks>
        /// <param name="PropertyName"><see cref="Enu_BarItemProperty"/>.</param>
        /// <returns><see cref="System.Object"/>.</returns>
        public object this[Enu_BarItemProperty PropertyName]
        {
            // The dictionary key is the enum member's name, so Enu_BarItemProperty.Caption reads
            // and writes the same "Caption" entry as the Caption property; renaming an enum member
            // silently moves its key away from the string literals used by the typed properties.
            get { return m_dctItem[PropertyName.ToString()]; }
            // The store is written before the event is raised, so a handler that reads the item
            // back sees the new value; the event is raised even when the value is unchanged.
            set { m_dctItem[PropertyName.ToString()] = value; this.FireBarItemPropertyChange(PropertyName, value); }
        }

        /// <summary>
        /// Gets or sets the barItem's name.
        /// </summary>
        public string BarItemName
        {
            get { return m_dctItem["Name"].ToString(); }
            // Setting the name fires the change with the new name as both the item name in the
            // event args and the value, because the store is updated first.
            set { m_dctItem["Name"] = value; this.FireBarItemPropertyChange(Enu_BarItemProperty.Name, value); }
        }

        /// <summary>
        /// Gets or sets the barItem's title text.
        /// </summary>
        public string Caption
        {
            // String getters call ToString on the stored entry, so a key set to null throws here
            // even though the setter accepted null.
            get { return m_dctItem["Caption"].ToString(); }
            set { m_dctItem["Caption"] = value; this.FireBarItemPropertyChange(Enu_BarItemProperty.Caption, value); }
        }

        /// <summary>
        /// Gets or sets the barItem's style.
        /// </summary>
        public Enu_BarItemStyle Style
        {
            // The entry must already hold a boxed Enu_BarItemStyle (or a value of its underlying
            // type); a missing key throws KeyNotFoundException and a null or other type throws on
            // unboxing.
            get { return (Enu_BarItemStyle)m_dctItem["Style"]; }
            set { m_dctItem["Style"] = value; this.FireBarItemPropertyChange(Enu_BarItemProperty.Style, value); }
        }

        /// <summary>
        /// Gets or sets the barItem's description.
        /// </summary>
        public string Description
        {
            get { return m_dctItem["Description"].ToString(); }
            set { m_dctItem["Description"] = value; this.FireBarItemPropertyChange(Enu_BarItemProperty.Description, value); }
        }

        /// <summary>
        /// Gets or sets the barItem's tip.
        /// </summary>
        public string ToolTipText
        {
            get { return m_dctItem["ToolTipText"].ToString(); }
            set { m_dctItem["ToolTipText"] = value; this.FireBarItemPropertyChange(Enu_BarItemProperty.ToolTipText, value); }
        }

        /// <summary>
        /// Gets or sets the barItem's tag.
        /// </summary>
        public object Tag
        {
            // The getter returns the stored object itself, so a value assigned here round-trips.
            get { return m_dctItem["Tag"]; }
            set { m_dctItem["Tag"] = value; this.FireBarItemPropertyChange(Enu_BarItemProperty.Tag, value); }
        }

        /// <summary>
        /// Gets or sets the barItem's image's key.
        /// </summary>
        public string ImageKey
        {
            get { return m_dctItem["ImageKey"].ToString(); }
            set { m_dctItem["ImageKey"] = value; this.FireBarItemPropertyChange(Enu_BarItemProperty.ImageKey, value); }
        }


        /// <summary>
        /// Gets or sets the barItem's image .
        /// </summary>
        public object Image
        {
            // Like Tag, the getter returns the stored object itself.
            get { return m_dctItem["Image"]; }
            set { m_dctItem["Image"] = value; this.FireBarItemPropertyChange(Enu_BarItemProperty.Image, value); }
        }

        /// <summary>
        /// Gets or sets the barItem's shortcut key.
        /// </summary>
        public Keys ShortCut
        {
            // The stored value must be a boxed Keys (or its underlying int); a null entry throws
            // on unboxing rather than yielding Keys.None.
            get { return (Keys)m_dctItem["ShortCut"]; }
            set { m_dctItem["ShortCut"] = value; this.FireBarItemPropertyChange(Enu_BarItemProperty.ShortCut, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the item is usable. 
        /// </summary>
        public bool Enabled
        {
            // Enabled, Visible and BeginGroup unbox directly, so their entries must be present and
            // hold a bool; null or a missing key throws instead of defaulting to false.
            get { return (bool)m_dctItem["Enabled"]; }
            set { m_dctItem["Enabled"] = value; this.FireBarItemPropertyChange(Enu_BarItemProperty.Enabled, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the item is visible.
        /// </summary>
        public bool Visible
        {
            get { return (bool)m_dctItem["Visible"]; }
            set { m_dctItem["Visible"] = value; this.FireBarItemPropertyChange(Enu_BarItemProperty.Visible, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the item begins a new group.
        /// </summary>
        public bool BeginGroup
        {
            get { return (bool)m_dctItem["BeginGroup"]; }
            set { m_dctItem["BeginGroup"] = value; this.FireBarItemPropertyChange(Enu_BarItemProperty.BeginGroup, value); }
        }
        #endregion
    }
    #endregion
}
