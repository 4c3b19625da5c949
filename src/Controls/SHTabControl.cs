/*
 * Makes a tab control generate SHTabItem containers, so each tab it creates carries a bindable
 * IsHighlighted flag that defaults to false.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;




namespace MiroTro.Controls
{
    public class SHTabControl : TabControl
    {
        /// <summary>
        /// WPF calls this for each item that is not already a container, so bound items also get
        /// the flag.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new SHTabItem();
        }
    }

    [DefaultEvent("IsHighlightedChanged")]
    public class SHTabItem : TabItem
    {
        public static readonly DependencyProperty IsHighlightedProperty =
                DependencyProperty.RegisterAttached("IsHighlighted", typeof(bool), typeof(SHTabItem),
                new PropertyMetadata(false));
        [Bindable(true)]
        [Category("Appearance")]
        public bool IsHighlighted
        {
            get { return (bool)GetValue(IsHighlightedProperty); }
            set { SetValue(IsHighlightedProperty, value); }
        }

    }
}
