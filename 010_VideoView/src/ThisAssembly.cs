internal sealed class ThisAssembly
{
    internal const string AssemblyCopyright = "Copyright © 2018 MELVANIA, LLC. All rights reserved.";
    internal const string AssemblyConfiguration = "Release";
    internal const string AssemblyVersion = "4.0.33.0";
    internal const string AssemblyFileVersion = "4.0.33.4";
    internal const string AssemblyInformationalVersion = "4.0.33.4";

    /// <summary>
    /// Private constructor blocks instances; the class only holds these constants.
    /// </summary>
    private ThisAssembly()
    {
    }
}
