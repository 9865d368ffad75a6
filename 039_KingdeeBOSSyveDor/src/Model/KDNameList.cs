/*
 * Maps name strings to KDName entries, and adds a copy operation and a lookup that can create
 * missing names.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.Model
{
    public class KDNameList : Dictionary<string,KDName>
    {
        /// <summary>
        /// Builds a new KDName per entry, so edits to the copy leave the source entries alone; each
        /// copy takes its name from the dictionary key, not from the source entry's Name.
        /// </summary>
        public KDNameList Clone()
        {
            KDNameList result = new KDNameList();
            foreach (KeyValuePair<string, KDName> kvName in this)
            {
                KDName name = new KDName(kvName.Key);
                name.Hidden = kvName.Value.Hidden;
                name.RefersTo = kvName.Value.RefersTo;
                name.MacroType = kvName.Value.MacroType;
                result[kvName.Key] = name;
            }
            return result;
        }

        /// <summary>
        /// With bCreate, a missing key gets a new hidden name with an empty RefersTo, stored under
        /// that key; without it the lookup returns null instead of throwing.
        /// </summary>
        public KDName this[string sKey, bool bCreate]
        {
            get
            {
                if (!ContainsKey(sKey))
                {
                    if (bCreate)
                    {
                        KDName name = new KDName(sKey);
                        name.Hidden = true;
                        name.RefersTo = "";
                        base[sKey] = name;
                        return base[sKey];
                    }
                    return null;
                }
                return base[sKey];
            }
        }
    }
}
