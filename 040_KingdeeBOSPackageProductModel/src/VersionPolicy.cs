/*
 * Decides whether a version is compatible by looking it up in two lists of version patterns.
 * Compatible versions are checked first, so a version found in both lists counts as Compatible,
 * and one found in neither is NotDetermined; a null list matches nothing. Both lists are marked
 * XmlIgnore, so XmlSerializer never reads or writes them.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Kingdee.BOS.Package.ProductModel
{
    [Serializable]
    public class VersionPolicy
    {
        [XmlIgnore]
        public ReadOnlyCollection<Version> CompatibleVersions { get; set; }

        [XmlIgnore]
        public ReadOnlyCollection<Version> NonCompatibleVersions { get; set; }

        private bool FindVerInCollection(ReadOnlyCollection<Version> vers, Version ver)
        {
            if (vers == null)
            {
                return false;
            }
            foreach (Version version in vers)
            {
                if (IncludeVer(version, ver))
                {
                    return true;
                }
            }
            return false;
        }

        private bool IncludeVer(Version src, Version target)
        {
            bool included = src == target;
            if (((!included && (src != null)) && ((target != null) && (src.Major == target.Major))) && (src.Minor == -1))
            {
                included = true;
                return included;
            }
            if (((included || (src == null)) || ((target == null) || (src.Major != target.Major))) || ((src.Minor != target.Minor) || (src.Build != -1)))
            {
                if (!((included || (src == null)) || ((target == null) || (src.Major != target.Major))))
                {
                    if ((src.Minor != target.Minor) || (src.Build != target.Build))
                    {
                        return included;
                    }
                    if (src.Revision == -1)
                    {
                        included = true;
                    }
                }
                return included;
            }
            included = true;
            return included;
        }

        public Compatibility CompatibleWith(Version ver)
        {
            if (this.FindVerInCollection(this.CompatibleVersions, ver))
            {
                return Compatibility.Compatible;
            }
            if (this.FindVerInCollection(this.NonCompatibleVersions, ver))
            {
                return Compatibility.Incompatible;
            }
            return Compatibility.NotDetermined;
        }
    }
}
