using PatientBridge.Contracts.Objects;

namespace PatientBridge.Shared.Windows
{
    /// <summary>
    /// One child control of the target window: its window class and its index among the window's
    /// child controls of that class, in EnumChildWindows order.
    /// </summary>
    public class Win32UiElement : IUiElement
    {
        public string ClassName { get; set; }

        public int Index { get; set; }
    }
}
