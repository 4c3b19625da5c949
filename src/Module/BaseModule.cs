/*
 * Shared base for launcher modules. It reads the module attributes by reflection, with fallbacks
 * where an attribute is missing, and adds a module's views as tabs to the main window's tab
 * control.
 */
using MiroTro.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MiroTro.Module
{
    abstract class BaseModule
    {
        /// <summary>
        /// Each module's Initialize sets this field, and AddTab needs it to be set first.
        /// </summary>
        protected MainWindow mainWindow;
        protected List<SHTabItem> tabItems = new List<SHTabItem>();
        public bool IsEnabled()
        {
            try
            {
                // A missing attribute makes Single throw, and the catch turns that into enabled.
                return ((Attribute.ModuleEnabledAttribute)this.GetType().GetCustomAttributes(typeof(Attribute.ModuleEnabledAttribute), false).Single()).Enabled;
            }
            catch
            {
                return true;
            }
        }

        public bool IsRequiered()
        {
            try
            {
                // A missing attribute means the module is not required.
                return ((Attribute.ModuleRequieredAttribute)this.GetType().GetCustomAttributes(typeof(Attribute.ModuleRequieredAttribute), false).Single()).Requiered;
            }
            catch
            {
                return false;
            }
        }

        public string GetName()
        {
            // There is no fallback here, so a module without ModuleNameAttribute makes this throw.
            return ((Attribute.ModuleNameAttribute)this.GetType().GetCustomAttributes(typeof(Attribute.ModuleNameAttribute), false).Single()).Name;
        }

        public List<SHTabItem> GetTabs()
        {
            return this.tabItems;
        }

        public void ApplyBackground(string tabName = "")
        {

        }

        public void AddTab(string label, UserControl view, bool selected = false)
        {
            // Creates WPF controls and touches the window's tab control, so it must run on the UI
            // thread. The SideTabItem style must be reachable from the view's resources.
            SHTabItem item = new SHTabItem()
            {
                Header = label,
                Content = view,
                Style = (Style)view.FindResource("SideTabItem"),
                IsSelected = selected,
                IsEnabled = this.IsEnabled()
            };

            // The tab is kept in this module's own list as well as in the window, so GetTabs
            // returns only this module's tabs.
            this.tabItems.Add(item);
            this.mainWindow.Main.Items.Add(item);
        }        
    }
}
