/*
 * Two-way map between style ids and StyleAttributes, plus a map from layer ids to their hide
 * flags, shared by the XML readers and writers. Writers call cacheStyle to get one id per distinct
 * style, and readers fill the id map from a Styles element and look styles up by id.
 */
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using System;
using System.Collections;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO
{
    public class StyleCache
    {
        private Hashtable _styleCache;
        /// <summary>
        /// Reverse map from style to id, so an equal style gets back the id it was first given.
        /// </summary>
        private Hashtable _styleCache2;
        private int _styleID = 0;
        private Hashtable _layerCache = null;

        public Hashtable GetCache()
        {
            if (_styleCache == null)
            {
                _styleCache = new Hashtable();
            }
            return _styleCache;
        }

        private Hashtable GetCache2()
        {
            if (_styleCache2 == null)
            {
                _styleCache2 = new Hashtable();
            }
            return _styleCache2;
        }

        public Hashtable LayerCache
        {
            get
            {
                if (_layerCache == null)
                {
                    _layerCache = new Hashtable();

                }
                return _layerCache;
            }
        }

        private string GetStyleID()
        {
            // Ids are the counter as text: "0", "1", "2" in order of first caching.
            string styleID = _styleID.ToString();
            _styleID++;
            return styleID;
        }

        public void CacheStyleFromXml(XmlElement root)
        {
            XmlElement xmlStyles = root["Styles"];
            if (xmlStyles != null)
            {
                StyleParser.Upgrade(xmlStyles);
                foreach (XmlElement xmlStyle in xmlStyles)
                {
                    String id = xmlStyle.Attributes["id"].Value;
                    // Hashtable.Add throws if two Style elements share an id.
                    this.GetCache().Add(id, StyleParser.ParseSA(xmlStyle));
                }
            }
        }

        public void CacheLayerFromXml(XmlElement root)
        {
            XmlElement xmlLayer = root["Layers"];
            if (xmlLayer != null)
            {
                foreach (XmlElement layer in xmlLayer)
                {
                    String id = layer.Attributes["id"].Value;
                    // Only layers with a hide attribute are recorded; any other layer counts as
                    // not hidden.
                    if (layer.Attributes["hide"] != null)
                    {
                        LayerCache.Add(id, layer.Attributes["hide"].Value);
                    }
                }
            }
        }

        public string cacheStyle(StyleAttributes sa)
        {
            // The lookup relies on StyleAttributes equality and hashing; e.g. caching two equal
            // styles returns "0" both times and adds a single entry.
            string key = (string)GetCache2()[sa];
            if (key == null)
            {
                key = GetStyleID();
                GetCache().Add(key, sa);
                GetCache2().Add(sa, key);
            }
            return key;
        }

        public StyleAttributes GetStyle(string key)
        {
            return (StyleAttributes)GetCache()[key];
        }

        public bool IsHideByLayer(string key)
        {
            if (LayerCache.ContainsKey(key))
            {
                // The stored attribute text goes through Convert.ToBoolean, so "true" or "True"
                // gives true and text that is not a boolean throws.
                return Convert.ToBoolean(LayerCache[key]);
            }
            else
                return false;
        }
    }
}
