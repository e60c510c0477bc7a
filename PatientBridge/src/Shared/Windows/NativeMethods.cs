/*
 * Lets the program find and read controls in another program's window through user32.
 * WaitForLeftClickAsync returns a screen point that WindowFromPoint accepts, and
 * GetTopLevelWindow, GetWindowTitle and GetWindowClassName then describe the window found there.
 * GetChildWindows and GetControlText find a control by class and read its text. The helpers keep
 * no state; each call works only on the handle it is given.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;

namespace PatientBridge.Shared.Windows
{
    /// <summary>
    /// The user32 calls that find and read the windows and controls of other programs.
    /// </summary>
    internal static class NativeMethods
    {
        private const int VK_LBUTTON = 0x01;
        /// <summary>
        /// GA_ROOT makes GetAncestor walk the parent chain up to the root window.
        /// </summary>
        private const uint GA_ROOT = 2;
        private const uint WM_GETTEXT = 0x000D;
        private const uint WM_GETTEXTLENGTH = 0x000E;

        /// <summary>
        /// Sequential layout matches the native POINT of two 32-bit ints, which GetCursorPos fills
        /// in screen coordinates and WindowFromPoint takes by value.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct POINT
        {
            public int X;
            public int Y;
        }

        /// <summary>
        /// Returning false from this callback stops the enumeration early.
        /// </summary>
        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern short GetAsyncKeyState(int vKey);

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out POINT point);

        [DllImport("user32.dll")]
        internal static extern IntPtr WindowFromPoint(POINT point);

        [DllImport("user32.dll")]
        private static extern IntPtr GetAncestor(IntPtr hWnd, uint flags);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int maxCount);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder className, int maxCount);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll")]
        private static extern bool EnumChildWindows(IntPtr hWndParent, EnumWindowsProc callback, IntPtr lParam);

        /// <summary>
        /// The StringBuilder overload hands the control a writable Unicode buffer for WM_GETTEXT,
        /// while the IntPtr overload serves messages without a buffer.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, StringBuilder lParam);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Waits, without blocking the caller's thread, for the user's next left click anywhere on
        /// screen and returns where it was.
        /// </summary>
        internal static async Task<POINT> WaitForLeftClickAsync()
        {
            // A button still held (the click that started the search) has to be let go first.
            while (IsLeftButtonDown())
            {
                await Task.Delay(50);
            }
            // Both loops poll every 50 ms, so control goes back to the caller between checks.
            while (!IsLeftButtonDown())
            {
                await Task.Delay(50);
            }

            POINT point;
            GetCursorPos(out point);
            return point;
        }

        private static bool IsLeftButtonDown()
        {
            // The high bit of the result is set while the button is held; the low bit, which
            // counts earlier presses, is masked off.
            return (GetAsyncKeyState(VK_LBUTTON) & 0x8000) != 0;
        }

        internal static IntPtr GetTopLevelWindow(IntPtr hWnd)
        {
            return GetAncestor(hWnd, GA_ROOT);
        }

        internal static string GetWindowTitle(IntPtr hWnd)
        {
            var text = new StringBuilder(512);
            // At most Capacity minus one characters are copied, so a longer title is cut to 511
            // characters; on failure the text is "".
            GetWindowText(hWnd, text, text.Capacity);
            return text.ToString();
        }

        internal static string GetWindowClassName(IntPtr hWnd)
        {
            var className = new StringBuilder(256);
            GetClassName(hWnd, className, className.Capacity);
            return className.ToString();
        }

        /// <summary>
        /// The window's child controls of one class, in EnumChildWindows order.
        /// </summary>
        internal static List<IntPtr> GetChildWindows(IntPtr parent, string className)
        {
            var children = new List<IntPtr>();
            // This visits descendants at every depth, not only direct children, and returning true
            // collects every match. The == comparison makes the class match exact and
            // case-sensitive.
            EnumChildWindows(parent, (hWnd, lParam) =>
            {
                if (GetWindowClassName(hWnd) == className)
                {
                    children.Add(hWnd);
                }
                return true;
            }, IntPtr.Zero);
            return children;
        }

        /// <summary>
        /// Reads a control's text with WM_GETTEXT, which also reaches controls of other processes.
        /// </summary>
        internal static string GetControlText(IntPtr hWnd)
        {
            // The length leaves out the terminator, so the buffer gets one more character: "Smith"
            // gives 5 and a capacity of 6, which wParam passes on.
            int length = SendMessage(hWnd, WM_GETTEXTLENGTH, IntPtr.Zero, IntPtr.Zero).ToInt32();
            var text = new StringBuilder(length + 1);
            SendMessage(hWnd, WM_GETTEXT, new IntPtr(text.Capacity), text);
            return text.ToString();
        }
    }
}
