/*
 * Installer contract carrying a Context and a Name, with install and uninstall steps, each with
 * pre and post hooks that receive an AbstractKDInstaller.
 */
namespace Kingdee.BOS.Install.Core
{
    public interface IKDInstaller
    {
        Context Context { get; set; }

        string Name { get; set; }

        void Install(AbstractKDInstaller e);

        void PostInstall(AbstractKDInstaller e);

        void PostUnInstall(AbstractKDInstaller e);

        void PreInstall(AbstractKDInstaller e);

        void PreUnInstall(AbstractKDInstaller e);

        void UnInstall(AbstractKDInstaller e);
    }
}
