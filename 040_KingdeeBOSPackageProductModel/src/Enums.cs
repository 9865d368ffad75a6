/*
 * Enumerations and interfaces shared by the package model: merge actions, version compatibility
 * results, deployment and build targets, and status codes for copy and delete steps. Compatibility
 * is the answer of VersionPolicy.CompatibleWith, and ActionType drives Serializer.MergeXml. The
 * interfaces let containers hand out their components, projects and resource items.
 */
using System;

namespace Kingdee.BOS.Package.ProductModel
{
    public enum Compatibility
    {
        Compatible,
        Incompatible,
        NotDetermined
    }

    /// <summary>
    /// MergeXml sends AddOrUpdate and Add to the add-or-update path and every other value to node
    /// removal; Add changes nothing when the target node already exists.
    /// </summary>
    public enum ActionType
    {
        AddOrUpdate = 0,
        Merge = 1,
        Delete = 2,
        Add = 3
    }

    /// <summary>
    /// Values are spaced by 0x10, and Updated is 0.
    /// </summary>
    public enum BusinessObjectStatus
    {
        Updated = 0,
        Added = 0x10,
        Deleted = 0x20
    }

    /// <summary>
    /// Values rise in steps of 0x10 in declared order, so a numeric comparison ranks Beta (0x40)
    /// above GoldenRelease (0x30).
    /// </summary>
    [Serializable]
    public enum DevPhases
    {
        Unknown = 0,
        Prototype = 0x10,
        Development = 0x20,
        GoldenRelease = 0x30,
        Beta = 0x40,
        Released = 0x50
    }

    public enum DevViewType
    {
        None,
        Standard,
        Complex
    }

    [Serializable]
    public enum HostType
    {
        None,
        Web,
        App,
        All
    }

    [Serializable]
    public enum AssertionType
    {
        Semicolon,
        GO
    }

    [Serializable]
    public enum CopyResult
    {
        Successful = 0,
        Override = 1,
        BeLocked = 2,
        Notfound = 3,
        NotRequired = 4
    }

    /// <summary>
    /// Shares the numbers of the matching CopyResult members, so a given value means the same
    /// outcome in both.
    /// </summary>
    [Serializable]
    public enum DeleteResult
    {
        Successful = 0,
        BeLocked = 2,
        Notfound = 3
    }

    /// <summary>
    /// BizAndMgt equals Business | Management (1 | 2), and the later members are single bits; the
    /// obsolete Mangement member, which points to Management, has the value 0.
    /// </summary>
    public enum DeployType
    {
        Business = 1,
        Management = 2,
        BizAndMgt = 3,
        ClickOnce = 4,
        [Obsolete("请使用Management")]
        Mangement = 0,
        AlleTra = 8,
        Client = 0x10,
        FileServer = 0x20,
        LogCenter = 0x40
    }

    /// <summary>
    /// CompileAndPackage is Compile | Package, so HasFlag(Compile) is true for it.
    /// </summary>
    [Flags]
    public enum ItemTarget : uint
    {
        None = 0,
        Compile = 1,
        Package = 2,
        CompileAndPackage = 3
    }

    public enum MessageType
    {
        Info,
        Warnning,
        Error
    }

    public enum PackageStatus
    {
        Started,
        Stoped
    }

    public enum PackageCategory
    {
        FuncPackage,
        PatchPackage,
        LanguagePackage
    }

    public enum PackageType
    {
        AssemblyModel,
        DataModel,
        CompositePackage,
        Product,
        Managed,
        ClientSideExtraPackages,
        Normal
    }

    public enum PlugInKind
    {
        RunTime,
        InstallTime
    }

    public enum PreSaveType
    {
        None,
        Add,
        Update,
        Delete
    }

    public enum ResourceObjectType
    {
        Xml,
        ConvertRule,
        WorkFlow,
        BusinessFlow,
        WriteBack,
        SysParameter,
        BizPreData,
        LicFile
    }

    public enum BusinessObjectType
    {
        Meta,
        LanguageRes,
        Xml,
        ConvertRule,
        WorkFlow,
        BusinessFlow,
        WriteBack
    }

    public interface IComponentContainer
    {
        System.Collections.Generic.IEnumerable<IComponentItem> GetAllComponentItem();
        System.Collections.Generic.IEnumerable<PreSaveResult> PreSave();
    }

    public interface IComponentItem
    {
        string Name { get; set; }
        string ComponentPath { get; set; }
        PreSaveResult PreSave();
        ItemTarget Target { get; set; }
        System.Collections.Generic.List<string> SccComponentPath { get; set; }
    }

    public interface IProjectEnumerable
    {
        System.Collections.Generic.IEnumerable<DotNetProjectComponent> GetAllProjects();
    }

    public interface IResourceEnumerable
    {
        System.Collections.Generic.IEnumerable<ResourceItem> GetAllResourceItems();
    }

    public interface IResourceItemable
    {
        ResourceItem ToResourceItem();
    }
}
