/// <summary>
/// Build constants for assembly attributes; the private constructor stops instances.
/// </summary>
internal sealed class ThisAssembly {
    internal const string AssemblyCopyright = "Copyright © 2018 Example Vendor. All rights reserved.";
    internal const string AssemblyConfiguration = "Release";
    internal const string AssemblyVersion = "4.0.33.0";
    internal const string AssemblyFileVersion = "4.0.33.4";
    internal const string AssemblyInformationalVersion = "4.0.33.4";
    private ThisAssembly() {
    }
}
