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
            bool flag = src == target;
            if (((!flag && (src != null)) && ((target != null) && (src.Major == target.Major))) && (src.Minor == -1))
            {
                flag = true;
                return flag;
            }
            if (((flag || (src == null)) || ((target == null) || (src.Major != target.Major))) || ((src.Minor != target.Minor) || (src.Build != -1)))
            {
                if (!((flag || (src == null)) || ((target == null) || (src.Major != target.Major))))
                {
                    if ((src.Minor != target.Minor) || (src.Build != target.Build))
                    {
                        return flag;
                    }
                    if (src.Revision == -1)
                    {
                        flag = true;
                    }
                }
                return flag;
            }
            flag = true;
            return flag;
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
