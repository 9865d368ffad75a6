/*
 * Keeps a form's fields and control appearances in two lists, which are the serialized
 * collections, plus two case-insensitive dictionaries that index each list by Key. The
 * dictionaries are built lazily: each lookup and change method first rebuilds the index it uses
 * when that index is empty but its list is not. This covers lists filled directly through the
 * Fields and Appearances getters. Adding, removing and updating then keep each list and its index
 * in step.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 控件与字段的组合元数据
    /// </summary>
    [Serializable]
    public class CombinedInfo
    {
        public CombinedInfo()
        {
            // Keys compare without regard to case, so "Key" and "KEY" count as the same key.
            this._appearanceInfo = new Dictionary<string, Appearance>(StringComparer.InvariantCultureIgnoreCase);
            this._appearances = new List<Appearance>();
            this._fields = new List<Field>();
            this._fieldInfo = new Dictionary<string, Field>(StringComparer.InvariantCultureIgnoreCase);

        }
        void BuildFieldInfo()
        {
            foreach (Field field in _fields)
            {
                // Dictionary.Add throws on a duplicate key, so the Fields list must not hold two
                // fields whose keys match, even only in letter case.
                this._fieldInfo.Add(field.Key, field);
            }

        }
        void BuildAppearanceInfo()
        {
            // Casts each appearance to FieldAppearance and binds its Field by the same key, so
            // every item in Appearances must be a FieldAppearance; an appearance with no matching
            // field gets null.
            foreach (Appearance appearance in _appearances)
            {
                ((FieldAppearance)appearance).Field = GetField(appearance.Key);
                this._appearanceInfo.Add(appearance.Key, appearance);
            }
        }
        public Field GetField(string key)
        {
            // Rebuilding only when the index is empty means items appended to the Fields list
            // after the index exists are not indexed; AddField keeps both in step.
            if (_fieldInfo.Count == 0 && _fields.Count > 0)
                BuildFieldInfo();

            if (_fieldInfo.ContainsKey(key))
            {
                return _fieldInfo[key];
            }
            return null;
        }
        public Appearance GetAppearance(string key)
        {
            if (_appearanceInfo.Count == 0 && _appearances.Count > 0)
                BuildAppearanceInfo();
            if (_appearanceInfo.ContainsKey(key))
            {
                return _appearanceInfo[key];
            }
            return null;
        }
        /// <summary>
        /// 包含的控件
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.CollectionPropertyAttribute()]
        public List<Appearance> Appearances
        {
            get { return this._appearances; }

        }
        /// <summary>
        /// 包含的字段
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.CollectionPropertyAttribute()]
        public List<Field> Fields
        {
            get { return this._fields; }

        }
        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="key"></param>
        public void Remove(string key)
        {
            if (_fieldInfo.Count == 0 && _fields.Count > 0)
                BuildFieldInfo();
            if (_appearanceInfo.Count == 0 && _appearances.Count > 0)
                BuildAppearanceInfo();
            // Both indexes are built first, so a key naming an appearance, a field or both is
            // removed from every list where it appears.
            if (this._appearanceInfo.ContainsKey(key))
            {
                Appearance appearance;
                this._appearanceInfo.TryGetValue(key, out appearance);
                this._appearanceInfo.Remove(key);
                this._appearances.Remove(appearance);
            }
            if (this._fieldInfo.ContainsKey(key))
            {
                Field field;
                this._fieldInfo.TryGetValue(key, out field);
                this._fieldInfo.Remove(key);
                this._fields.Remove(field);
            }
        }
        /// <summary>
        /// 增加窗体控件
        /// </summary>
        /// <param name="appearance"></param>
        public void AddAppearance(Appearance appearance)
        {
            if (_appearanceInfo.Count == 0 && _appearances.Count > 0)
                BuildAppearanceInfo();
            if (this._appearanceInfo.ContainsKey(appearance.Key))
            {
                return;
            }
            // Unlike BuildAppearanceInfo, adding here does not bind the appearance to its field.
            this._appearances.Add(appearance);
            this._appearanceInfo.Add(appearance.Key, appearance);
        }
        /// <summary>
        /// 增加字段
        /// </summary>
        /// <param name="field"></param>
        public void AddField(Field field)
        {
            if (_fieldInfo.Count == 0 && _fields.Count > 0)
                BuildFieldInfo();
            // A field whose key is already present, in any letter case, is ignored rather than
            // replaced; UpdateField is the way to replace one.
            if (this._fieldInfo.ContainsKey(field.Key))
            {
                return;
            }
            this._fields.Add(field);
            this._fieldInfo.Add(field.Key, field);
        }
        /// <summary>
        /// 刷新元数据对象
        /// </summary>
        /// <param name="field"></param>
        public void UpdateField(Field field)
        {
            if (_fieldInfo.Count == 0 && _fields.Count > 0)
                BuildFieldInfo();
            // Keys not yet present are ignored, not added. The old field is removed and the new
            // one appended, so order changes: fields A, B, C updated with a new B become A, C, B.
            if (_fieldInfo.ContainsKey(field.Key))
            {
                var originalField = _fieldInfo[field.Key];
                _fields.Remove(originalField);
                _fields.Add(field);
                _fieldInfo[field.Key] = field;
            }
        }
        private Dictionary<string, Appearance> _appearanceInfo;//控件集合
        private List<Appearance> _appearances;
        private Dictionary<string, Field> _fieldInfo;//字段
        private List<Field> _fields;
    }
}
