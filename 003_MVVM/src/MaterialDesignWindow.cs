/*
 * Adds one command binding per standard window command to the given window, and each binding calls
 * the matching SystemCommands helper on that same window. Call it once per window, because each
 * call adds four more bindings.
 */
using System.Windows;
using System.Windows.Input;

namespace MVVM
{
    /// <summary>
    /// Binds a window's system commands (close, minimize, maximize, restore) to the window.
    /// </summary>
    public static class MaterialDesignWindow
    {
        public static void RegisterCommands(this Window w)
        {
            w.CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand, (s, e) => SystemCommands.CloseWindow(w)));
            w.CommandBindings.Add(new CommandBinding(SystemCommands.MinimizeWindowCommand, (s, e) => SystemCommands.MinimizeWindow(w)));
            w.CommandBindings.Add(new CommandBinding(SystemCommands.MaximizeWindowCommand, (s, e) => SystemCommands.MaximizeWindow(w)));
            w.CommandBindings.Add(new CommandBinding(SystemCommands.RestoreWindowCommand, (s, e) => SystemCommands.RestoreWindow(w)));
        }
    }
}
