/*
 * Represents one progress step with an integer value, a description and a creation time. It also
 * acts as its own comparer, so sets and sorted lists of steps can be matched and ordered by
 * CreateTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceFacade.BrariRia
{
    [Serializable]
    public class ProgressInfo : IEqualityComparer, IComparable
    {
        /// <summary>
        /// Leaves CreateTime at its default value, so callers must assign it before comparing or
        /// ordering steps.
        /// </summary>
        public ProgressInfo(int progress, string desc)
        {
            Progress = progress;
            ProgressDesc = desc;
        }

        public DateTime CreateTime { get; set; }

        public int Progress { get; set; }

        public string ProgressDesc { get; set; }

        public bool Equals(object x, object y)
        {
            // Two steps count as equal when their CreateTime values match, whatever their Progress
            // and ProgressDesc.
            return (x as ProgressInfo).CreateTime.Equals((y as ProgressInfo).CreateTime);
        }

        public int GetHashCode(object obj)
        {
            return obj.GetHashCode();
        }

        public int CompareTo(object obj)
        {
            // Orders by CreateTime, so an ascending sort puts earlier steps first.
            return this.CreateTime.CompareTo((obj as ProgressInfo).CreateTime);
        }
    }
}
