using System;
using System.Collections.Generic;

namespace CodeUtils
{
    /// <summary>
    /// Finds the scene's window of a type; each window registers itself when it awakes.
    /// </summary>
    public static class UI
    {
        private static readonly Dictionary<Type, Window> windows = new Dictionary<Type, Window>();

        public static void Register(Window window)
        {
            windows[window.GetType()] = window;
        }

        public static T GetWindow<T>() where T : Window
        {
            return (T)windows[typeof(T)];
        }
    }
}
