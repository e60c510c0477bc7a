namespace PatientBridge.Shared.Functions
{
    /// <summary>
    /// How one text holds town and zip code; a profile stores the member's name as its TownFormat.
    /// </summary>
    public enum TownFormats
    {
        ZipFirst,
        TownFirst,
        TownWithSeperator
    }
}
