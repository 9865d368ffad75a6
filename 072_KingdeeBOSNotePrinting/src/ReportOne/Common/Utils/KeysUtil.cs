/*
 * Helpers for property panel keys. getCommonKeys finds the keys that every selected element
 * offers, using an IGetKeys strategy to ask each element, and mergeKeys joins two key arrays.
 * getKeysFromElement passes the element's root report object as the composite context when it is
 * composite, and it turns a null answer into an empty array so the loops can always read Length.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Utils
{
    public class KeysUtil
    {
        /// <summary>
        /// Starts from the first path's keys and drops any key that some path lacks, keeping the
        /// first path's order. For example, keys A,B,C on the first element and C,A on the second
        /// leave A,C. elePaths must be non-empty. Keys are fetched again for each candidate key and
        /// path, so the getter runs about keys times paths times.
        /// </summary>
        public static String[] getCommonKeys(ElementPath[] elePaths,
                IGetKeys getter)
        {

            IReportObject ro = (IReportObject)elePaths[0].getRootPathComponent();
            IElement ele = (IElement)elePaths[0].getLastPathComponent();
            string[] commonKeys = getKeysFromElement(ele, ro, getter);

            List<string> keys = new List<string>();
            if (commonKeys != null && commonKeys.Length != 0)
            {
                keys.AddRange(commonKeys);
            }
            for (int i = commonKeys.Length - 1; i >= 0; i--)
            {
                for (int j = 0; j < elePaths.Length; j++)
                {
                    ro = (IReportObject)elePaths[j].getRootPathComponent();
                    ele = (IElement)elePaths[j].getLastPathComponent();
                    string[] eleKeys = getKeysFromElement(ele, ro, getter);

                    bool find = false;
                    for (int m = eleKeys.Length - 1; m >= 0; m--)
                    {
                        if (string.Equals(commonKeys[i], eleKeys[m]))
                        {
                            find = true;
                            break;
                        }
                    }

                    // One path that lacks the key is enough to drop it, so the remaining paths are
                    // not checked for that key.
                    if (!find)
                    {
                        keys.Remove(commonKeys[i]);
                        break;
                    }
                }
            }
                    
            return keys.ToArray();
        }

        /**
         * 从Element中获取Keys
         */
        private static String[] getKeysFromElement(IElement ele, IReportObject ro, IGetKeys getter)
        {
            String[] keys;
            if (ro is ICompositeObject)
            {
                keys = getter.getKeys(ele, (ICompositeObject)ro);
            }
            else
            {
                keys = getter.getKeys(ele, null);
            }
            if (keys == null)
            {
                keys = new String[0];
            }
            return keys;
        }

        /// <summary>
        /// Concatenates without removing duplicates: for example, A,B and B give A,B,B. When one
        /// side is null or empty, the other array itself is returned, not a copy. When both are, a
        /// new empty array is returned, so the result is never null.
        /// </summary>
        public static String[] mergeKeys(String[] keys1, String[] keys2)
        {
            if (keys1 == null || keys1.Length == 0)
            {
                if (keys2 == null || keys2.Length == 0)
                {
                    return new String[0];
                }
                else
                {
                    return keys2;
                }
            }
            else
            {
                if (keys2 == null || keys2.Length == 0)
                {
                    return keys1;
                }
            }
            List<String> keys = new List<String>(keys1);
            List<String> tempKeys = new List<String>(keys2);
            keys.AddRange(tempKeys);
            return keys.ToArray();
        }

        public interface IGetKeys
        {
            String[] getKeys(IElement ele, ICompositeObject co);
        }
    }
}
