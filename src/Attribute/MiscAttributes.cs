/*
 * Class-level attributes that describe a module. BaseModule reads the name, enabled and required
 * flags by reflection, and MainWindow sorts modules by their order before initializing them.
 */
using MiroTro.Interface;
using System;

namespace MiroTro.Attribute
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModuleNameAttribute: System.Attribute
    {
        public ModuleNameAttribute(string name = "")
        {
            this.Name = name;
        }

        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModuleOrderAttribute : System.Attribute
    {
        /// <summary>
        /// Lower values initialize earlier, and without an argument the order is 0.
        /// </summary>
        public ModuleOrderAttribute(int order = 0)
        {
            this.Order = order;
        }

        public int Order { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModuleEnabledAttribute : System.Attribute
    {
        /// <summary>
        /// A module without this attribute counts as enabled, and a disabled module still adds its
        /// tabs, but greyed out.
        /// </summary>
        public ModuleEnabledAttribute(bool enabled = true)
        {
            this.Enabled = enabled;
        }

        public bool Enabled { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModuleRequieredAttribute : System.Attribute
    {
        /// <summary>
        /// Only a required module that fails to initialize keeps the main window hidden.
        /// </summary>
        public ModuleRequieredAttribute(bool requiered = false)
        {
            this.Requiered = requiered;
        }

        public bool Requiered { get; }
    }
}
