/*
 * Shared settings object for KDMultiLangBox editors. It registers the editor type with DevExpress
 * popup-edit view info and a button-edit painter, and stores four popup options. It links to one
 * KDMultiPopupContainerEdit in both directions. Display text passes through the QueryDisplayText
 * event so handlers can replace it. Assign copies options, the popup link and event handlers from
 * another item.
 */
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors;
using System.ComponentModel;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.Utils.Menu;
using System.Windows.Forms;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Popup.Events;
using DevExpress.Utils.Paint;
using DevExpress.Accessibility;
using DevExpress.Utils.Serializing;
using DevExpress.XtraEditors.Frames;
using DevExpress.XtraEditors.Popup;
using DevExpress.Data;
using DevExpress.XtraEditors.Controls;

namespace Kingdee.BOS.WinForm.Ctrl.Repository
{
    public class RepositoryItemKDMultiLangBox : RepositoryItemButtonEdit
    {
        KDMultiPopupContainerEdit popupControl = null;
        bool popupSizeable = true, showPopupCloseButton = true, closeOnLostFocus = true, closeOnOuterMouseClick = true;

        public RepositoryItemKDMultiLangBox()
        {
            popupControl = null;
            this.fTextEditStyle = TextEditStyles.Standard;
            this.popupSizeable = true;
            this.showPopupCloseButton = true;
            this.closeOnLostFocus = true;
            this.closeOnOuterMouseClick = true;
        }

        /// <summary>
        /// Static keys into the component's Events list. The keys are shared by all instances,
        /// while each instance keeps its own handlers under them.
        /// </summary>
        private static readonly object queryResultValue = new object();
        private static readonly object queryDisplayText = new object();

        /// <summary>
        /// Returns the item itself, so code written against an editor's Properties reaches these
        /// settings directly.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new RepositoryItemKDMultiLangBox Properties
        {
            get { return this; }
        }
        protected new KDMultiLangBox OwnerEdit
        {
            get
            {
                return base.OwnerEdit as KDMultiLangBox;
            }
        }


        /// <summary>
        /// Base settings are copied first, and this type's options only when item is the same type.
        /// BeginUpdate and EndUpdate batch the changes into one change notification.
        /// </summary>
        public override void Assign(RepositoryItem item)
        {
            RepositoryItemKDMultiLangBox source = item as RepositoryItemKDMultiLangBox;
            this.BeginUpdate();
            try
            {
                base.Assign(item);
                if (source == null) return;
                this.closeOnLostFocus = source.CloseOnLostFocus;
                this.closeOnOuterMouseClick = source.CloseOnOuterMouseClick;
                // The field is set directly, bypassing the PopupControl setter, so the popup's
                // OwnerItem still points to the source item.
                this.popupControl = source.PopupControl;
                this.popupSizeable = source.PopupSizeable;
                this.showPopupCloseButton = source.ShowPopupCloseButton;
            }
            finally
            {
                this.EndUpdate();
            }
            // Merges the source's combined delegate for each event into this item's list, on top
            // of any handlers already attached here.
            this.Events.AddHandler(queryResultValue, source.Events[queryResultValue]);
            this.Events.AddHandler(queryDisplayText, source.Events[queryDisplayText]);
        }
        [Category("Behavior")]
        [DefaultValue(true)]
        public virtual bool CloseOnOuterMouseClick
        {
            get { return closeOnOuterMouseClick; }
            set
            {
                // Each option setter returns early on an unchanged value, so OnPropertiesChanged
                // fires only on a real change.
                if (CloseOnOuterMouseClick == value) return;
                closeOnOuterMouseClick = value;
                this.OnPropertiesChanged();
            }
        }
        [Category("Behavior")]
        [DefaultValue(true)]
        public virtual bool CloseOnLostFocus
        {
            get { return closeOnLostFocus; }
            set
            {
                if (CloseOnLostFocus == value) return;
                closeOnLostFocus = value;
                this.OnPropertiesChanged();
            }
        }
        [DefaultValue(null)]
        public KDMultiPopupContainerEdit PopupControl
        {
            get { return popupControl; }
            set
            {
                // The new popup's OwnerItem is set to this item, and that setter nulls the
                // PopupControl of the popup's previous item. A popup that is replaced, or cleared
                // with null, keeps its OwnerItem pointing here.
                if (PopupControl == value) return;
                // OnPopupControlChanging runs before the field changes and OnPopupControlChanged
                // after the link is made. Both are empty virtual hooks.
                this.OnPopupControlChanging();
                popupControl = value;
                if (value != null) PopupControl.OwnerItem = this;
                OnPopupControlChanged();
                this.OnPropertiesChanged();
            }
        }
        [DefaultValue(true), Category("Behavior")]
        public bool PopupSizeable
        {
            get { return popupSizeable; }
            set
            {
                if (PopupSizeable == value) return;
                popupSizeable = value;
                this.OnPropertiesChanged();
            }
        }
        [DefaultValue(true), Category("Behavior")]
        public bool ShowPopupCloseButton
        {
            get { return showPopupCloseButton; }
            set
            {
                if (ShowPopupCloseButton == value) return;
                showPopupCloseButton = value;
                this.OnPropertiesChanged();
            }
        }
        protected override EditorClassInfo EditorClassInfo
        {
            get
            {
                // The arguments are the registered name, the editor type, this item type, the view
                // info type, the painter, design-time visibility, the toolbox image index and the
                // accessibility type.
                return new EditorClassInfo("KDMultiLangBox", typeof(KDMultiLangBox), 
                    typeof(RepositoryItemKDMultiLangBox), typeof(PopupContainerEditViewInfo), new ButtonEditPainter(), true, EditImageIndexes.PopupEdit, typeof(PopupEditAccessible));                    
            }
        }

        [Category("Behavior"), DefaultValue(TextEditStyles.HideTextEditor)]
        public override TextEditStyles TextEditStyle
        {
            get
            {
                return base.TextEditStyle;
            }
            set
            {
                base.TextEditStyle = value;
            }
        }

        protected virtual void OnPopupControlChanging()
        {
        }

        protected virtual void OnPopupControlChanged()
        {
        }

        /// <summary>
        /// The base display text is wrapped in event args so QueryDisplayText handlers can
        /// overwrite e.DisplayText. With no handler attached, the base text is returned unchanged.
        /// </summary>
        public override string GetDisplayText(DevExpress.Utils.FormatInfo format, object editValue)
        {
            string displayText = base.GetDisplayText(format, editValue);
            QueryDisplayTextEventArgs e = new QueryDisplayTextEventArgs(editValue, displayText);
            RaiseQueryDisplayText(e);
            return e.DisplayText;
        }

        #region Events

        [Category("Events")]
        public event QueryResultValueEventHandler QueryResultValue
        {
            add { this.Events.AddHandler(queryResultValue, value); }
            remove { this.Events.RemoveHandler(queryResultValue, value); }
        }

        [Category("Events")]
        public event QueryDisplayTextEventHandler QueryDisplayText
        {
            add { this.Events.AddHandler(queryDisplayText, value); }
            remove { this.Events.RemoveHandler(queryDisplayText, value); }
        }

        /// <summary>
        /// Both raise methods fetch the combined delegate by key and invoke it with
        /// GetEventSender() as sender. If no handler is attached, nothing is raised.
        /// </summary>
        protected internal virtual void RaiseQueryResultValue(QueryResultValueEventArgs e)
        {
            QueryResultValueEventHandler handler = (QueryResultValueEventHandler)Events[queryResultValue];
            if (handler != null) handler(GetEventSender(), e);
        }

        protected internal virtual void RaiseQueryDisplayText(QueryDisplayTextEventArgs e)
        {
            QueryDisplayTextEventHandler handler = (QueryDisplayTextEventHandler)Events[queryDisplayText];
            if (handler != null) handler(GetEventSender(), e);
        }
        #endregion
        [Browsable(false)]
        public override DevExpress.Utils.HorzAlignment DefaultAlignment
        {
            get
            {
                return DevExpress.Utils.HorzAlignment.Near;
            }
        }


    }
}
