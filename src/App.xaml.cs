using System.Windows;
using MiroTro.Module.Authentication;
using MiroTro.Module.Settings;

namespace MiroTro
{
    public partial class App : Application
    {
        static App()
        {
            // The libraries are built into MiroTro.exe, so the loader must be attached before
            // any of them is needed.
            Costura.AssemblyLoader.Attach();
        }
    }
}
