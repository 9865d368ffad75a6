/*
 * Keeps the image and option caches for one print template. Three thread-safe dictionaries hold
 * Image objects for metadata, design and runtime use, and a fourth maps package-image keys to
 * strings. Each cache has its own contains, get and set methods, and set overwrites any earlier
 * entry for the key. A separate two-level map keeps per-control property values. Recycyle disposes
 * the cached images and empties the four caches, but it leaves the control property map as it is.
 */
using Kingdee.BOS.Util;
using System.Collections.Concurrent;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.Resources
{
    public class StaticResource
    {
        /// <summary>
        /// Backing field for TemplateKey, set only once, in the constructor.
        /// </summary>
        private string app;
        private readonly ConcurrentDictionary<string, Image> _metaDataResCache = new ConcurrentDictionary<string, Image>();
        private readonly ConcurrentDictionary<string, Image> _designImageResCache = new ConcurrentDictionary<string, Image>();
        private readonly ConcurrentDictionary<string, Image> _runtimeImageResCache = new ConcurrentDictionary<string, Image>();
        private readonly ConcurrentDictionary<string, string> _packageImageResCache = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// Outer key is the control key; inner dictionary maps a property key to its value for that
        /// control.
        /// </summary>
        private ConcurrentDictionary<string, ConcurrentDictionary<string, object>> ControlOptions = new ConcurrentDictionary<string, ConcurrentDictionary<string, object>>();

        #region Constructor

        /// <summary>
        /// The template id is stored as TemplateKey without any check, so null or blank ids are
        /// accepted.
        /// </summary>
        public StaticResource(string templateId)
        {
            this.TemplateKey = templateId;
        }
        #endregion
        #region Properties

        internal string TemplateKey
        {
            get { return app; }
            private set { app = value; }
        }

        #endregion

        #region Cache operations

        internal bool MetaDataContainsKey(string key)
        {
            return this._metaDataResCache.ContainsKey(key);
        }

        /// <summary>
        /// Returns null for a missing key, so a stored null and an absent key look the same here;
        /// use MetaDataContainsKey to tell them apart.
        /// </summary>
        internal Image GetMetaData(string key)
        {
            if (this._metaDataResCache.ContainsKey(key))
            {
                return this._metaDataResCache[key];
            }
            else return null;

        }

        /// <summary>
        /// AddOrUpdate inserts the image or replaces the existing entry with the same value; the
        /// returned value is not used.
        /// </summary>
        internal void SetMetaData(string key, Image value)
        {
            var val = _metaDataResCache.AddOrUpdate(key, value, (sKey, sImage) => value);
        }

        internal bool DesignImageContainsKey(string key)
        {
            return this._designImageResCache.ContainsKey(key);
        }

        internal Image GetDesignImage(string key)
        {
            if (this._designImageResCache.ContainsKey(key))
            {
                return this._designImageResCache[key];
            }
            else return null;
        }

        internal void SetDesignImage(string key, Image value)
        {
            var val = _designImageResCache.AddOrUpdate(key, value, (sKey, sImage) => value);
        }

        internal bool RuntimeImageContainsKey(string key)
        {
            return this._runtimeImageResCache.ContainsKey(key);
        }

        internal Image GetRuntimeImage(string key)
        {
            if (this._runtimeImageResCache.ContainsKey(key))
            {
                return this._runtimeImageResCache[key];
            }
            else return null;
        }

        internal void SetRuntimeImage(string key, Image value)
        {
            var val = _runtimeImageResCache.AddOrUpdate(key, value, (sKey, sImage) => value);
        }

        internal bool PackageImageContainsKey(string key)
        {
            return this._packageImageResCache.ContainsKey(key);
        }

        internal string GetPackageImage(string key)
        {
            if (this._packageImageResCache.ContainsKey(key))
            {
                return this._packageImageResCache[key];
            }
            else return null;
        }

        internal void SetPackageImage(string key, string value)
        {
            var val = _packageImageResCache.AddOrUpdate(key, value, (sKey, sVaule) => value);

        }

        #endregion

        /// <summary>
        /// For each of the three image caches, every non-null image is disposed and its slot set to
        /// null before the cache is cleared. Any Image returned earlier by a getter is therefore
        /// disposed afterwards and must not be drawn. The package cache holds strings, so it is
        /// only cleared. ControlOptions keeps its entries.
        /// </summary>
        public void Recycyle()
        {
            foreach (string key in this._metaDataResCache.Keys)
            {
                if (this._metaDataResCache[key] != null)
                {
                    this._metaDataResCache[key].Dispose();
                    this._metaDataResCache[key] = null;
                }
            }
            this._metaDataResCache.Clear();

            foreach (string key in this._designImageResCache.Keys)
            {
                if (this._designImageResCache[key] != null)
                {
                    this._designImageResCache[key].Dispose();
                    this._designImageResCache[key] = null;
                }
            }
            this._designImageResCache.Clear();
            foreach (string key in this._runtimeImageResCache.Keys)
            {
                if (this._runtimeImageResCache[key] != null)
                {
                    this._runtimeImageResCache[key].Dispose();
                    this._runtimeImageResCache[key] = null;
                }
            }
            this._runtimeImageResCache.Clear();
            this._packageImageResCache.Clear();
        }

        /// <summary>
        /// Silently ignores null, empty or whitespace keys. The first property for a control
        /// creates that control's inner dictionary, and later writes replace the value. For
        /// example, ("c1","Font",a) followed by ("c1","Font",b) leaves b.
        /// </summary>
        internal void RegisProperty(string controlKey, string propKey, object propVal)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(controlKey) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(propKey)) return;

            if (!ControlOptions.ContainsKey(controlKey))
            {
                ControlOptions[controlKey] = new ConcurrentDictionary<string, object>();
            }
            ControlOptions[controlKey][propKey] = propVal;
        }

        /// <summary>
        /// Returns null for blank keys, an unknown control or an unknown property, and also when
        /// the stored value is itself null; TryGetProperty separates these cases.
        /// </summary>
        internal object GetProperty(string controlKey, string propKey)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(controlKey) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(propKey)) return null;
            if (!ControlOptions.ContainsKey(controlKey)) return null;
            if (!ControlOptions[controlKey].ContainsKey(propKey)) return null;
            return ControlOptions[controlKey][propKey];
        }

        /// <summary>
        /// Returns true only when both keys are non-blank and the property was registered, even if
        /// the registered value is null; otherwise propVal stays null.
        /// </summary>
        internal bool TryGetProperty(string controlKey, string propKey, out object propVal)
        {
            propVal = null;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(controlKey) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(propKey)) return false;
            if (!ControlOptions.ContainsKey(controlKey)) return false;
            if (!ControlOptions[controlKey].ContainsKey(propKey)) return false;
            propVal = ControlOptions[controlKey][propKey];
            return true;
        }
    }

}
