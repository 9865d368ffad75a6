using System;
using System.Security.Cryptography;
using System.Reflection;
using System.Reflection.Emit;
using Kingdee.BOS.Package.ProductModel;

namespace Kingdee.BOS.Package.ProductModel
{
    /// <summary>
    /// 范围
    /// </summary>
    public enum Scope
    {
        /// <summary>
        /// Explicit values tie each scope to a fixed number, so renaming is harmless but
        /// renumbering changes what stored scopes mean.
        /// </summary>
        ISV = 0,
        Package = 1,
        Global = 2,
        Always = 3
    }
    /// <summary>
    /// SqlSyntaxType
    /// </summary>
    [Serializable]
    public enum SqlSyntaxType
    {
        /// <summary>
        /// Values are implicit (KSQL 0 to MySql 3), so inserting or reordering members renumbers
        /// them, and any stored or serialized values then read back as a different dialect.
        /// </summary>
        KSQL, SQLSERVER, ORACLE,MySql
    }
}

namespace Kingdee.BOS.Package.ProductModel
{
    /// <summary>
    /// 资源类型
    /// </summary>
    [Serializable]
    public enum ResourceType
    {
        /// <summary>
        /// Assembly = 0,        
        /// </summary>
        Assembly = 0,
        /// <summary>
        ///  Configuration = 1,
        /// </summary>
        Configuration = 1,
        /// <summary>
        /// SqlScript = 2,
        /// </summary>
        SqlScript = 2,
        /// <summary>
        /// Metadata = 3,
        /// </summary>
        Metadata = 3,
        /// <summary>
        /// PDB = 4,
        /// </summary>
        PDB = 4,
        /// <summary>
        /// XmlHelpDoc = 5,
        /// </summary>
        XmlHelpDoc = 5,
        /// <summary>
        /// ContentFile = 6,
        /// </summary>
        ContentFile = 6,
        /// <summary>
        /// Other = 7,
        /// </summary>
        Other = 7,
        /// <summary>
        /// LicenseFile = 8,
        /// </summary>
        LicenseFile = 8,
        /// <summary>
        /// XAP = 9,
        /// </summary>
        XAP = 9,
        /// <summary>
        /// Package = 10,
        /// </summary>
        Package = 10,
        /// <summary>
        /// ClickOnceCab = 11,
        /// </summary>
        ClickOnceCab = 11,
        /// <summary>
        /// Numbering continues the documented members without gaps; new kinds should take the next
        /// free value so existing numbers keep their meaning.
        /// </summary>
        LicenseModel = 12,
        ConvertRule=13,
        WorkFlow = 14,
        /// <summary>
        /// 业务流程
        /// </summary>
        BusinessFlow=15,
        /// <summary>
        /// WriteBack and PreDataInXML are the newest values (16, 17).
        /// </summary>
        WriteBack = 16,
        PreDataInXML = 17,
        Dependency = 18,
        CompositedPackage = 19,
        FollowPkg = 20,
        LicModelCollection = 21
    }
}

namespace Kingdee.BOS.Package.ProductModel
{
    /// <summary>
    /// 源代码管理提供程序类型
    /// </summary>
    public enum SCCProviderType
    {
        /// <summary>
        /// Only two provider kinds exist; code switching on this enum has no other value to handle.
        /// </summary>
        TFS = 0, SVN = 1
    }
    /// <summary>
    ///Additional version rules
    /// </summary>
    public enum VerRule
    {
        //以文件内容摘要判断版本新旧
        ByContent = 0,

        //以修改时间判断版本新旧：文件的修改时间
        ByModifyDate = 1,

        //以文件名称判断版本新旧：文件名称= 版本
        ByName = 2
    }

}
