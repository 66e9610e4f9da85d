using System;
using System.Runtime.InteropServices;

namespace Cepheus
{
    /// <summary>
    /// user32.dll imports
    /// </summary>
    internal static class Win32APIImports
    {
        /// <summary>
        /// The native RECT structure: left, top, right and bottom edges
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;

            public RECT(int left, int top, int right, int bottom)
            {
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }
        }

        /// <summary>
        /// Tells whether the handle identifies an existing window
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsWindow(IntPtr hWnd);
    }
}
