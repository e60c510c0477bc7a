/*
 * Waits for the next left click and describes the top-level window under it: its handle as decimal
 * text, its title, and its class name, which the Win32 provider later finds the window by.
 */
using PatientBridge.Contracts.Interfaces;
using PatientBridge.Contracts.Objects;
using System.Threading.Tasks;

namespace PatientBridge.Shared.Windows
{
    /// <summary>
    /// Picks the top-level window that the user clicks next.
    /// </summary>
    public class WindowProvider : IProvideWindow
    {
        public async Task<WindowInfo> SelectWindowAsync()
        {
            var point = await NativeMethods.WaitForLeftClickAsync();
            var window = NativeMethods.GetTopLevelWindow(NativeMethods.WindowFromPoint(point));

            return new WindowInfo(window.ToInt64().ToString(), NativeMethods.GetWindowTitle(window),
                NativeMethods.GetWindowClassName(window));
        }
    }
}
