using System.Collections.Generic;
using System.IO;
using System.Linq;
using Kingdee.BOS.Package.ProductModel;
using Xunit;

namespace Enterprise.Tests
{
    public class P040_PackageProductModelTests
    {
        [Fact]
        public void APackageIsInstalledAfterThePackageItExtendsAndResourceObjectsSortByPath()
        {
            var addon = new Manifest { PackageId = "addon", ExtendedPackageId = "base" };
            var order = new[] { addon, new Manifest { PackageId = "base" } }.GetInstallSequence().Select(m => m.PackageId);
            Assert.Equal(new[] { "base", "addon" }, order);

            var items = new List<ResourceObject> { new ResourceObject { ComponentPath = "b" }, new ResourceObject { ComponentPath = "a" } };
            items.Sort();
            Assert.Equal("a", items[0].ComponentPath);
        }

        [Fact]
        public void RelativePathsAreFoundForSiblingFoldersAndForwardSlashes()
        {
            Assert.Equal(@"..\bc\x.dll", PathExt.Subtract(@"C:\a\bc\x.dll", @"C:\a\b"));
            Assert.Equal("../c/x.dll", PathExt.Subtract("/a/c/x.dll", "/a/b", '/'));
        }

        [Fact]
        public void AMetadataFileAndItsLanguageFileAreBothCollectedAndThePackageOutputIsKept()
        {
            string dir = Path.Combine(Path.GetTempPath(), "p040_" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                File.WriteAllText(Path.Combine(dir, "A.dym"), "x");
                File.WriteAllText(Path.Combine(dir, "A.dymx"), "x");
                var link = new DynamicLinkBusinessObject { FullPath = dir, ComponentPath = "BOS" };
                Assert.Equal(2, link.GetComponentItems().Count);

                string sln = Path.Combine(dir, "a.kdsln"), output = Path.Combine(dir, "mine");
                new KDSolution { Id = "1", PkgOutput = output }.Save(sln);
                Assert.Equal(output, KDSolution.ReadFrom(sln).PkgOutput);
            }
            finally { Directory.Delete(dir, true); }
        }

        [Fact]
        public void AnXmlDocFileOfNoneLeavesTheXmlDocOutAndAnEmptyOneGivesTheDefaultName()
        {
            var project = new DotNetProjectComponent { OutputAssemblyFile = "Foo.dll", XmlDocFile = "none" };
            Assert.DoesNotContain(project.GetAllResourceItems(), i => i.ResourceType == ResourceType.XmlHelpDoc);
            project.XmlDocFile = "";
            Assert.Contains(project.GetAllResourceItems(), i => i.ResourceType == ResourceType.XmlHelpDoc && i.FilePath == "Foo.xml");
        }
    }
}
