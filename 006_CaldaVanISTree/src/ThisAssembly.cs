/*
 * Holds build metadata as compile-time string constants, silences missing-documentation warnings,
 * and uses a private constructor so the class is never instantiated.
 */
#pragma warning disable 1591

internal sealed class ThisAssembly
{
    internal const string AssemblyCopyright = "Copyright © 2018 MELVANIA, LLC. All rights reserved.";
    internal const string AssemblyConfiguration = "Release";
    internal const string AssemblyVersion = "4.0.33.0";
    internal const string AssemblyFileVersion = "4.0.33.4";
    internal const string AssemblyInformationalVersion = "4.0.33.4";

    private ThisAssembly()
    {
    }
}
