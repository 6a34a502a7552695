using System;
using System.Reflection;

// AssemblyCompany, AssemblyCopyright, and AssemblyProduct are common to all assembly in familly.
// We define them here and add them to every build file so they don't need to be specified in each
// individual source module.
[assembly: AssemblyCompany(CommonAssemblyInfo.Company)]
[assembly: AssemblyCopyright(CommonAssemblyInfo.Copyright)]
[assembly: AssemblyProduct(CommonAssemblyInfo.Product)]
[assembly: AssemblyVersion(CommonAssemblyInfo.Version)]
[assembly: AssemblyFileVersion(CommonAssemblyInfo.FileVersion)]

namespace System.Reflection
{
    /// <summary>
    /// Definition of the AssemblyFileVersion for CF.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    internal class AssemblyFileVersionAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AssemblyFileVersionAttribute"/> class.
        /// </summary>
        /// <param name="version">version of the assembly file.</param>
        /// <exception cref="ArgumentNullException">version</exception>
        public AssemblyFileVersionAttribute(string version)
        {
            if (version == null)
                throw new ArgumentNullException("version");
            Version = version;
        }

        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public string Version { get; private set; }
    }
}

internal static class CommonAssemblyInfo
{
    internal const string Company = "Brimeto Inc.";
    internal const string Product = "Brimeto Precision SDK";
    internal const string Copyright = "Copyright (c) 2016, Brimeto Inc.";
    internal const string Version = "3.6.0.0";
    internal const string FileVersion = "3.6.46.15088";
}
