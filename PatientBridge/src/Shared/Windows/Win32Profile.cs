using PatientBridge.Contracts.Objects;

namespace PatientBridge.Shared.Windows
{
    /// <summary>
    /// The profile that Win32UiElementProvider creates and reads.
    /// </summary>
    public class Win32Profile : Profile
    {
    }
}
