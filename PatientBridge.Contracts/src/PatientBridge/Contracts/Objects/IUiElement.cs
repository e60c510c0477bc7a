namespace PatientBridge.Contracts.Objects
{
    /// <summary>
    /// One control of another program's window, as a provider identified it; each provider
    /// supplies its own concrete kind.
    /// </summary>
    public interface IUiElement
    {
    }
}
