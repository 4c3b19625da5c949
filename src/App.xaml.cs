using System.Windows;
using MiroTro.Module.Authentication;
using MiroTro.Module.Settings;

namespace MiroTro
{
    public partial class App : Application
    {
        
    }
}
