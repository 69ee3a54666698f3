using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Resources;
using System.Diagnostics.CodeAnalysis;

// General Information about an assembly is controlled through the following set of attributes. Change these
// attribute values to modify the information associated with an assembly.
[assembly: AssemblyTitle("Axis.Driver")]
[assembly: AssemblyDescription("Camera Driver, using AxisMediaControl")]
[assembly: AssemblyConfiguration("Release")]
[assembly: AssemblyCompany("MELVANIA, LLC")]
[assembly: AssemblyProduct("Component")]
[assembly: AssemblyCopyright("Copyright © 2018 MELVANIA, LLC. All rights reserved.")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: NeutralResourcesLanguage("en-US")]

// Setting ComVisible to false makes the types in this assembly not visible to COM components. If you need to access
// a type in this assembly from COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]

// The following GUID is for the ID of the typelib if this project is exposed to COM.
[assembly: Guid("ff055041-142f-4538-ad93-0e40643e87cc")]

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//

[assembly: AssemblyVersion(ThisAssembly.AssemblyVersion)]
[assembly: AssemblyFileVersion(ThisAssembly.AssemblyFileVersion)]
[assembly: AssemblyInformationalVersion(ThisAssembly.AssemblyInformationalVersion)]

internal sealed class ThisAssembly
{
    internal const string AssemblyConfiguration = "Release";
    internal const string AssemblyCopyright = "Copyright © 2018 MELVANIA, LLC. All rights reserved.";
    internal const string AssemblyVersion = "4.0.32.0";
    internal const string AssemblyFileVersion = "4.0.32.3";
    internal const string AssemblyInformationalVersion = "4.0.32.3";

    private ThisAssembly()
    {
    }
}
