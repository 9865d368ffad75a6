/*
 * Base types that give entity objects value equality on their key Id plus the extra fields each
 * subclass adds. Every Equals override calls base.Equals first, so equality means Id and all
 * fields along the inheritance chain match, and the other object must be at least the receiver's
 * type. GetHashCode XORs the hash of Id with the hashes of the non-null compared fields, so
 * objects that are equal hash alike. ToString likewise appends its own field to the base text. All
 * are [Serializable], so they can pass through BinaryFormatter.
 */
using System;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 包含主键属性的基类
    /// </summary>
    [Serializable]
    public abstract class IdObject
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 重载Equals
        /// </summary>
        /// <param name="obj">对象</param>
        /// <returns>判断结果</returns>
        public override bool Equals(object obj)
        {
            // The as-cast rejects null and values that are not IdObject. Only Id is checked here,
            // whatever the concrete types.
            var objDst = obj as IdObject;
            return objDst != null && objDst.Id == this.Id;
        }

        /// <summary>
        /// 重载HashCode
        /// </summary>
        /// <returns>HashCode</returns>
        public override int GetHashCode()
        {
            // Id is settable and feeds the hash. An object whose Id, or any field a subclass
            // compares, changes while it is a dictionary key or set member will no longer be found
            // there.
            return this.Id.GetHashCode();
        }

        /// <summary>
        /// 重载ToString
        /// </summary>
        /// <returns>字符窜</returns>
        public override string ToString()
        {
            return string.Format("ID={0}", this.Id);
        }
    }

    /// <summary>
    /// 包含主键和编码属性的基类
    /// </summary>
    [Serializable]
    public class IdNumberObject : IdObject
    {
        /// <summary>
        /// 编码
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 重载Equals
        /// </summary>
        /// <param name="obj">对象</param>
        /// <returns>判断结果</returns>
        public override bool Equals(object obj)
        {
            // Id must match first, then the other object must also be an IdNumberObject. An
            // instance of another IdObject subclass with the same Id gives false here, although
            // IdObject.Equals alone would say true.
            var result = base.Equals(obj);
            if (result == true)
            {
                var objDst = obj as IdNumberObject;
                if (objDst != null)
                {
                    // String == compares ordinally and treats two null Numbers as equal.
                    return objDst.Number == this.Number;
                }
            }
            return false;
        }

        /// <summary>
        /// 重载HashCode
        /// </summary>
        /// <returns>HashCode</returns>
        public override int GetHashCode()
        {
            // A null Number adds nothing to the hash, which fits Equals, where two nulls compare
            // equal.
            var hc = this.Id.GetHashCode();
            if (this.Number != null)
            {
                hc ^= this.Number.GetHashCode();
            }
            return hc;
        }

        /// <summary>
        /// 重载ToString
        /// </summary>
        /// <returns>字符窜</returns>
        public override string ToString()
        {
            // Id 5 and Number "N1" print "ID=5,Number=N1".
            return string.Format("{0},Number={1}", base.ToString(), this.Number);
        }
    }

    /// <summary>
    /// 包含主键和名称属性的基类
    /// </summary>
    [Serializable]
    public class IdNameObject : IdObject
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 重载Equals
        /// </summary>
        /// <param name="obj">对象</param>
        /// <returns>判断结果</returns>
        public override bool Equals(object obj)
        {
            // An IdNumberObject never equals an IdNameObject, since neither derives from the
            // other.
            var result = base.Equals(obj);
            if (result == true)
            {
                var objDst = obj as IdNameObject;
                if (objDst != null)
                {
                    return objDst.Name == this.Name;
                }
            }
            return false;
        }

        /// <summary>
        /// 重载HashCode
        /// </summary>
        /// <returns>HashCode</returns>
        public override int GetHashCode()
        {
            var hc = this.Id.GetHashCode();
            if (this.Name != null)
            {
                hc ^= this.Name.GetHashCode();
            }
            return hc;
        }

        /// <summary>
        /// 重载ToString
        /// </summary>
        /// <returns>字符窜</returns>
        public override string ToString()
        {
            return string.Format("{0},Name={1}", base.ToString(), this.Name);
        }
    }

    /// <summary>
    /// 包含主键、名称和编码属性的基类
    /// </summary>
    [Serializable]
    public class IdNameNumberObject : IdNameObject
    {
        /// <summary>
        /// 编码属性
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 重载Equals
        /// </summary>
        /// <param name="obj">对象</param>
        /// <returns>判断结果</returns>
        public override bool Equals(object obj)
        {
            // Base has already checked Id, Name and that obj is an IdNameObject. The comparison
            // follows the receiver's type: an IdNameObject x with the same Id and Name gives true
            // from x.Equals(this) but false from this.Equals(x).
            var result = base.Equals(obj);
            if (result == true)
            {
                var objDst = obj as IdNameNumberObject;
                if (objDst != null)
                {
                    return objDst.Number == this.Number;
                }
            }
            return false;
        }

        /// <summary>
        /// 重载HashCode
        /// </summary>
        /// <returns>HashCode</returns>
        public override int GetHashCode()
        {
            // Hashes every field Equals compares: Id, Number and Name, skipping each null string.
            var hc = this.Id.GetHashCode();
            if (this.Number != null)
            {
                hc ^= this.Number.GetHashCode();
            }
            if (this.Name != null)
            {
                hc ^= this.Name.GetHashCode();
            }
            return hc;
        }

        /// <summary>
        /// 重载ToString
        /// </summary>
        /// <returns>字符窜</returns>
        public override string ToString()
        {
            // The base text already carries ID and Name, so Id 5, Name "A", Number "N1" print
            // "ID=5,Name=A,Number=N1".
            return string.Format("{0},Number={1}", base.ToString(), this.Number);
        }
    }

    /// <summary>
    /// 包含主键、名称和多语言的基类
    /// </summary>
    [Serializable]
    public class IdNameLocaleIdObject : IdNameObject
    {
        /// <summary>
        /// 多语言
        /// </summary>
        public int LocaleId { get; set; }

        /// <summary>
        /// 重载Equals
        /// </summary>
        /// <param name="obj">对象</param>
        /// <returns>判断结果</returns>
        public override bool Equals(object obj)
        {
            // Base checks Id and Name. LocaleId is an int, so there is no null case.
            var result = base.Equals(obj);
            if (result == true)
            {
                var objDst = obj as IdNameLocaleIdObject;
                if (objDst != null)
                {
                    return objDst.LocaleId == this.LocaleId;
                }
            }
            return false;
        }

        /// <summary>
        /// 重载HashCode
        /// </summary>
        /// <returns>HashCode</returns>
        public override int GetHashCode()
        {
            // LocaleId is mixed in directly as an int. For example, Id 5 hashes to 5, and 5 ^ 2052
            // gives 2049 before Name's hash is XORed in.
            var hc = this.Id.GetHashCode() ^ this.LocaleId;
            if (this.Name != null)
            {
                hc ^= this.Name.GetHashCode();
            }
            return hc;
        }

        /// <summary>
        /// 重载ToString
        /// </summary>
        /// <returns>字符窜</returns>
        public override string ToString()
        {
            // Id 5, Name "A", LocaleId 2052 print "ID=5,Name=A,LocaleId=2052".
            return string.Format("{0},LocaleId={1}", base.ToString(), this.LocaleId);
        }
    }

    /// <summary>
    /// 包含主键、名称和描述的基类
    /// </summary>
    [Serializable]
    public class IdNameDescriptionObject : IdNameObject
    {
        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 重载Equals
        /// </summary>
        /// <param name="obj">对象</param>
        /// <returns>判断结果</returns>
        public override bool Equals(object obj)
        {
            // Description is compared only after Id and Name have matched in IdNameObject.Equals.
            var result = base.Equals(obj);
            if (result == true)
            {
                var objDst = obj as IdNameDescriptionObject;
                if (objDst != null)
                {
                    return objDst.Description == this.Description;
                }
            }
            return false;
        }

        /// <summary>
        /// 重载HashCode
        /// </summary>
        /// <returns>HashCode</returns>
        public override int GetHashCode()
        {
            // Covers all three compared fields: Id, Description and Name, each string only when
            // non-null.
            var hc = this.Id.GetHashCode();
            if (this.Description != null)
            {
                hc ^= this.Description.GetHashCode();
            }
            if (this.Name != null)
            {
                hc ^= this.Name.GetHashCode();
            }
            return hc;
        }

        /// <summary>
        /// 重载ToString
        /// </summary>
        /// <returns>字符窜</returns>
        public override string ToString()
        {
            return string.Format("{0},Description={1}", base.ToString(), this.Description);
        }
    }

    /// <summary>
    /// 包含主键、名称和描述和多语言的基类
    /// </summary>
    [Serializable]
    public class IdNameDescriptionLocaleIdObject : IdNameDescriptionObject
    {
        /// <summary>
        /// 多语言
        /// </summary>
        public int LocaleId { get; set; }

        /// <summary>
        /// 重载Equals
        /// </summary>
        /// <param name="obj">对象</param>
        /// <returns>判断结果</returns>
        public override bool Equals(object obj)
        {
            // Through the chain IdObject, IdNameObject and IdNameDescriptionObject, the Id, Name,
            // Description and LocaleId must all match, and obj must be an
            // IdNameDescriptionLocaleIdObject.
            var result = base.Equals(obj);
            if (result == true)
            {
                var objDst = obj as IdNameDescriptionLocaleIdObject;
                if (objDst != null)
                {
                    return objDst.LocaleId == this.LocaleId;
                }
            }
            return false;
        }

        /// <summary>
        /// 重载HashCode
        /// </summary>
        /// <returns>HashCode</returns>
        public override int GetHashCode()
        {
            // Uses the same fields as Equals: Id XOR LocaleId as in IdNameLocaleIdObject, then
            // Name and Description when non-null.
            var hc = this.Id.GetHashCode() ^ this.LocaleId;
            if (this.Name != null)
            {
                hc ^= this.Name.GetHashCode();
            }
            if (this.Description != null)
            {
                hc ^= this.Description.GetHashCode();
            }
            return hc;
        }

        /// <summary>
        /// 重载ToString
        /// </summary>
        /// <returns>字符窜</returns>
        public override string ToString()
        {
            // Prints the whole chain, for example "ID=1,Name=A,Description=D,LocaleId=2052".
            return string.Format("{0},LocaleId={1}", base.ToString(), this.LocaleId);
        }
    }
}
