/*
 * Removes every Click handler from a button without needing references to those handlers, by
 * reading the handler list that WPF keeps internally. RemoveAllClickEvents asks
 * GetRoutedEventHandlers for the ButtonBase.ClickEvent handlers and unsubscribes each one.
 * GetRoutedEventHandlers reflects over UIElement's non-public EventHandlersStore and calls its
 * GetRoutedEventHandlers method.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Reflection;

namespace MiroTro.Extensions
{
    public static class ButtonExt
    {
        private static RoutedEventHandlerInfo[] GetRoutedEventHandlers(UIElement element, RoutedEvent routedEvent)
        {
            var eventHandlersStoreProperty = typeof(UIElement).GetProperty("EventHandlersStore", BindingFlags.Instance | BindingFlags.NonPublic);

            var eventHandlersStore = eventHandlersStoreProperty.GetValue(element, null);

            // The store is null on an element that never had a handler added, so there is nothing
            // to remove.
            if (eventHandlersStore == null)
                return null;

            var getRoutedEventHandlers = eventHandlersStore.GetType().GetMethod("GetRoutedEventHandlers", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            return ((RoutedEventHandlerInfo[])getRoutedEventHandlers.Invoke(eventHandlersStore, new object[] { routedEvent }));
        }

        public static void RemoveAllClickEvents(this Button button)
        {
            var routed = GetRoutedEventHandlers(button, ButtonBase.ClickEvent);

            if (routed == null)
                return;

            foreach (var c in routed)
                button.Click -= (RoutedEventHandler)c.Handler;
        }

    }
}
