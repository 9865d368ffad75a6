/*
 * Turns single files into resource items. ContentComponent keeps the source file name under
 * OutputPath and takes its type from the component, while AssemblyComponent always reports an
 * Assembly.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

namespace Kingdee.BOS.Package.ProductModel
{
    [Serializable]
    public class ContentComponent : KDComponent
    {
        [XmlIgnore]
        internal virtual string FullOutputPath
        {
            get
            {
                if (!string.IsNullOrEmpty(OutputPath))
                {
                    // Only the file name of ComponentPath is kept, so OutputPath Out and
                    // ComponentPath cfg\app.pkgconfig give Out\app.pkgconfig.
                    return Path.Combine(OutputPath, Path.GetFileName(ComponentPath));
                }
                return Path.GetFileName(ComponentPath);
            }
        }

        protected override IEnumerable<ResourceItem> GetAllResourceItemsInternal()
        {
            ResourceItem res = new ResourceItem();
            // A name is set only for conditional items, taking CompilerOutput when present and
            // Name otherwise. Unconditional items carry no name.
            if(!string.IsNullOrWhiteSpace(Condition))
            {
                if (!string.IsNullOrWhiteSpace(CompilerOutput))
                {
                    res.Name=CompilerOutput ;
                }
                else
                {
                    res.Name = Name;
                }
            }
            res.FilePath = FullOutputPath;
            res.Condition = Condition;
            // Files ending in .pkgconfig, in any letter case, are typed Configuration regardless
            // of the component's Type.
            if (res.FilePath.EndsWith(".pkgconfig", StringComparison.CurrentCultureIgnoreCase))
            {
                res.ResourceType = ResourceType.Configuration;
            }
            else
            {
                res.ResourceType = Type;
            }
            res.OpeType = OpeType;
            res.IsIgnoreError = IsIgnoreError;
            yield return res;
        }
    }

    [Obsolete("本类名拼写错误,保留仅为向前兼容，请使用ContentComponent")]
    [Serializable]
    public class ConentComponent : ContentComponent
    {

    }

    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(ClientComponent))]
    [System.Runtime.Serialization.KnownType(typeof(ConentComponent))]
    [System.Runtime.Serialization.KnownType(typeof(ContentComponent))]
    [XmlInclude(typeof(ConentComponent))]
    [XmlInclude(typeof(ClientComponent))]
    [XmlInclude(typeof(ContentComponent))]
    public class AssemblyComponent : KDComponent
    {
        [XmlIgnore]
        internal virtual string OutputFilePath
        {
            get
            {
                if (!string.IsNullOrEmpty(OutputPath))
                {
                    // Unlike ContentComponent, the folder used is the parent of OutputPath.
                    // OutputPath bin\Release\App.dll gives bin\Release, and OutputPath bin\Release
                    // gives just bin.
                    return Path.Combine(Path.GetDirectoryName(OutputPath), Path.GetFileName(ComponentPath));
                }
                return Path.GetFileName(ComponentPath);
            }
        }

        protected override IEnumerable<ResourceItem> GetAllResourceItemsInternal()
        {
            // Only the path and type are set; the component's Condition, OpeType and IsIgnoreError
            // are not copied.
            ResourceItem res = new ResourceItem();
            res.FilePath = OutputFilePath;
            res.ResourceType = ResourceType.Assembly;
            yield return res;
        }
    }
}
