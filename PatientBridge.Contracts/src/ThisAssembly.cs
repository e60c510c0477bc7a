/// <summary>
/// Exposes build metadata as compile-time constants, visible only inside this assembly. These cover
/// the configuration, the file, informational and assembly versions, the assembly and root
/// namespace names, and the commit id. They also hold a UTC commit time given as ticks, and the
/// prerelease and public-release flags.
/// </summary>
internal static class ThisAssembly
{
    internal const string AssemblyConfiguration = "Release";
    internal const string AssemblyFileVersion = "1.1.9.42926";
    internal const string AssemblyInformationalVersion = "1.1.9-alpha+aea75e651d";
    internal const string AssemblyName = "PatientBridge.Contracts";
    internal const string AssemblyVersion = "1.1.0.0";
    internal const string GitCommitId = "aea75e651de56400e2c4119076b5a9dcd0b8c6c4";
    internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(637940899240000000L, global::System.DateTimeKind.Utc);
    internal const bool IsPrerelease = true;
    internal const bool IsPublicRelease = false;
    internal const string RootNamespace = "PatientBridge.Contracts";
}
