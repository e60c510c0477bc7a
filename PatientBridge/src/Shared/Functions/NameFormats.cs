namespace PatientBridge.Shared.Functions
{
    /// <summary>
    /// How one text holds both names; a profile stores the member's name as its NameFormat.
    /// </summary>
    public enum NameFormats
    {
        LastNameFirst,
        FirstNameFirst,
        LastNameWithSeperator
    }
}
