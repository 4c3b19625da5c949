/*
 * Authentication module, initialized at order 4. It stores the main window and reports
 * success after an empty step on the UI thread.
 */
using RestSharp;
using MiroTro.Attribute;
using MiroTro.Controls;
using MiroTro.Extensions;
using MiroTro.Interface;
using MiroTro.Struct.API;
using MiroTro.Struct.API.Game;
using System;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using System.Windows;

namespace MiroTro.Module.Authentication
{
    [ModuleName("Auth")]
    [ModuleOrder(4)]
    class Auth : BaseModule, IModule
    {
        public static string Token;

        public async Task<bool> Initialize(MainWindow window)
        {
            this.mainWindow = window;
            // Invoke returns the task of the async lambda, and awaiting it makes Initialize finish
            // only after the lambda has run on the dispatcher.
            await this.mainWindow.Dispatcher.Invoke(async () =>
            {
            });            
            return true;
        }
    }
}
