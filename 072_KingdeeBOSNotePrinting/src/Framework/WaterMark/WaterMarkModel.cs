/*
 * Holds a watermark's editable settings as change-notifying items and redraws the watermark image
 * from them. Each PropItem raises its own change event when its value changes. EndInit uses
 * reflection to connect every public PropItem field to one model-level event, which sets
 * HasChanged unless the model is frozen. The expected order is construct, optionally LoadSetting,
 * then EndInit. Before EndInit, changes notify no one and ReDrawWaterMark returns null.
 * ReDrawWaterMark converts the items to a WaterMarkSetting, lets a hook adjust it, generates the
 * image and clears HasChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Kingdee.BOS.NotePrinting.Framework.WaterMark
{
    internal class PropItem<T> : IPropItem
    {
        public readonly string Key;

        private T _value;

        /// <summary>
        /// When a container is given, the item adds itself to it; the model's own fields pass none.
        /// </summary>
        public PropItem(string key, T val, IPropContainer propContainer = null)
        {
            Key = key;
            // The first value goes through the private setter, so construction raises no change
            // event.
            Value = val;
            if (propContainer != null)
            {
                propContainer.AddProperty(this);
            }
        }

        public T Value
        {
            get => this._value;
            private set => this._value = value;
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", Key, Value);
        }

        internal void SetValue(T newVal)
        {
            // Equal values are skipped, but a null current value always triggers the event; for
            // example, setting a null Picture to null again still notifies.
            if (Value != null && Value.Equals(newVal)) return;
            Value = newVal;
            PropChanged();
        }

        private EventHandler PropertyChanged;

        public void RegistPropertyChanged(System.Action<PropertyChangedEventArgs> propChangedAct)
        {
            // Each call adds one more handler, and none is ever removed; arguments of any other
            // type are dropped.
            PropertyChanged += (sender, e) =>
            {
                if (!(e is PropertyChangedEventArgs argu)) return;
                propChangedAct(argu);
            };
        }

        private void PropChanged()
        {
            var eArg = new PropertyChangedEventArgs(Key);
            // Events carry a null sender, so handlers tell items apart only by the key in
            // PropertyName.
            PropertyChanged?.Invoke(null, eArg);
        }
    }

    internal class PropertyChangedEventArgs : EventArgs
    {
        public readonly string PropertyName;

        public PropertyChangedEventArgs(string name)
        {
            this.PropertyName = name;
        }
    }

    /// <summary>
    /// Collects every item that names it as its container, in the order they were created.
    /// </summary>
    internal class PropList : IPropContainer
    {
        public readonly List<IPropItem> List;

        public PropList()
        {
            List = new List<IPropItem>();
        }

        public void AddProperty(IPropItem propItem)
        {
            List.Add(propItem);
        }
    }


    internal class WaterMarkModel
    {
        /// <summary>
        /// True from construction until EndInit; while it is set, ReDrawWaterMark returns null.
        /// </summary>
        private bool Initing;

        /// <summary>
        /// Starts true, so the first redraw after EndInit happens even with no edits.
        /// </summary>
        public bool HasChanged;

        /// <summary>
        /// While set, changes still raise the model event but do not mark the model changed.
        /// </summary>
        private bool Freeze;

        /// <summary>
        /// LoadSetting never assigns PageSize, while ConvertToSetting does include it.
        /// </summary>
        public readonly PropItem<Size> PageSize = new PropItem<Size>("PageSize", Size.Empty);

        public readonly PropItem<WaterMarkContentType> ContentType =
            new PropItem<WaterMarkContentType>("ContentType", WaterMarkContentType.None);

        public readonly PropItem<string> PictureName = new PropItem<string>("PictureName", string.Empty);

        /// <summary>
        /// The key "Image" differs from the field name, so change events for Picture report
        /// "Image".
        /// </summary>
        public readonly PropItem<Image> Picture = new PropItem<Image>("Image", null);
        public readonly PropItem<string> Text = new PropItem<string>("Text", string.Empty);

        public readonly PropItem<string> DynamicField = new PropItem<string>("DynamicField", string.Empty);

        public readonly PropItem<string> DataSource = new PropItem<string>("DataSource", string.Empty);

        public readonly PropItem<string> FieldKey = new PropItem<string>("FieldKey", string.Empty);

        public readonly PropItem<Font> TextFont = new PropItem<Font>("TextFont", null);

        public readonly PropItem<int> Angle = new PropItem<int>("Angle", 0);

        public readonly PropItem<WaterMarkDisplayType> DisplayType =
            new PropItem<WaterMarkDisplayType>("DisplayType", WaterMarkDisplayType.None);

        public readonly PropItem<int> SplicInterval = new PropItem<int>("SplicInterval", 0);
        public readonly PropItem<int> Opacity = new PropItem<int>("Opacity", 0);

        public readonly PropItem<VerticalAlignment> VertAlig =
            new PropItem<VerticalAlignment>("VertAlig", VerticalAlignment.Center);

        public readonly PropItem<HorizontalAlignment> HortAlig =
            new PropItem<HorizontalAlignment>("HortAlig", HorizontalAlignment.Center);

        public WaterMarkModel()
        {
            Initing = true;
            HasChanged = true;
        }

        public void RegistChangedAct(Action<EventArgs> propChangedAct)
        {
            // A null action is ignored; each call adds another handler.
            if (propChangedAct == null) return;
            this.WaterMarkPropertyChanged += (sender, e) => { propChangedAct(e); };
        }

        private void PropertyChanged(EventArgs e)
        {
            if (!Freeze)
            {
                HasChanged = true;
            }

            // The event fires whether or not the model is frozen.
            this.WaterMarkPropertyChanged?.Invoke(null, e);
        }

        private EventHandler WaterMarkPropertyChanged;

        public Action<WaterMarkSetting> PrepareSettingAct;


        public Image ReDrawWaterMark()
        {
            if (Initing) return null;
            try
            {
                // Each redraw builds a new setting from the current item values.
                var setting = ConvertToSetting();
                
                setting.DrawBackColor = Color.White;
                // The hook runs after the white background is set, so it can override it.
                PrepareSettingAct?.Invoke(setting);
                return setting.Generate();
            }
            finally
            {
                // Cleared in finally, so even a failed Generate marks the model unchanged.
                HasChanged = false;
            }
        }


        public void EndInit()
        {
            this.Initing = false;
            Type type = this.GetType();
            // GetFields returns public fields only; every PropItem field here is public, so each
            // one gets wired. Calling EndInit twice wires each item twice.
            FieldInfo[] fieldInfos = type.GetFields();
            for (int i = 0; i < fieldInfos.Length; i++)
            {
                FieldInfo fieldInfo = fieldInfos[i];
                if (!(fieldInfo.GetValue(this) is IPropItem propItem)) continue;
                propItem.RegistPropertyChanged((e) => { PropertyChanged(e); });
            }
        }

        public void SetFreeze(bool val)
        {
            Freeze = val;
            // Unfreezing always marks the model changed and raises one event with EventArgs.Empty,
            // not a PropertyChangedEventArgs.
            if (!Freeze)
            {
                HasChanged = true;
                PropertyChanged(EventArgs.Empty);
            }
        }

        public WaterMarkSetting ConvertToSetting()
        {
            return new WaterMarkSetting
            {
                PageSize = PageSize.Value,
                ContentType = ContentType.Value,
                PictureName = PictureName.Value,
                Picture = Picture.Value,
                Text = Text.Value,
                DynamicField = DynamicField.Value,
                DataSource = DataSource.Value,
                FieldKey = FieldKey.Value,
                TextFont = TextFont.Value,
                Angle = Angle.Value,
                DisplayType = DisplayType.Value,
                SplicInterval = SplicInterval.Value,
                Opacity = Opacity.Value,
                VertAlig = VertAlig.Value,
                HortAlig = HortAlig.Value,
            };
        }

        /// <summary>
        /// Each SetValue raises its own event when the value differs, so one load can fire up to
        /// fourteen events.
        /// </summary>
        public void LoadSetting(WaterMarkSetting setting)
        {
            if (setting == null)
            {
                LoadDefaultSetting();
                return;
            }

            ContentType.SetValue(setting.ContentType);
            PictureName.SetValue(setting.PictureName);
            Picture.SetValue(setting.Picture);
            Text.SetValue(setting.Text);
            DynamicField.SetValue(setting.DynamicField);
            DataSource.SetValue(setting.DataSource);
            FieldKey.SetValue(setting.FieldKey);
            TextFont.SetValue(setting.TextFont);
            Angle.SetValue(setting.Angle);
            DisplayType.SetValue(setting.DisplayType);
            SplicInterval.SetValue(setting.SplicInterval);
            Opacity.SetValue(setting.Opacity);
            VertAlig.SetValue(setting.VertAlig);
            HortAlig.SetValue(setting.HortAlig);
        }

        /// <summary>
        /// Only five items get defaults; text, font, picture, angle and the rest keep their current
        /// values.
        /// </summary>
        private void LoadDefaultSetting()
        {
            this.Opacity.SetValue(50);
            this.VertAlig.SetValue(VerticalAlignment.Center);
            this.HortAlig.SetValue(HorizontalAlignment.Center);
            this.ContentType.SetValue(WaterMarkContentType.Text);
            this.DisplayType.SetValue(WaterMarkDisplayType.Default);
        }
    }
}
