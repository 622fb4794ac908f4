#pragma warning disable
namespace Resto.Front.Api.SelmeLix
{
    using System;

    /// <summary>
    /// Provides strong-typed access to constants in assembly metadata.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Nerdbank.GitVersioning.Tasks", "3.6.143.54359")]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute]
    static partial class ThisAssembly
    {
        /// <summary>
        /// The assembly configuration (e.g. Debug or Release).
        /// </summary>
        internal const string AssemblyConfiguration = @"Release";

        /// <summary>
        /// The four-part version of the assembly.
        /// </summary>
        internal const string AssemblyFileVersion = @"1.0.34.10463";

        /// <summary>
        /// The SemVer 2.0 compliant version + git commit information of the assembly.
        /// </summary>
        internal const string AssemblyInformationalVersion = @"1.0.34+28dfe23e77";

        /// <summary>
        /// The name of the assembly.
        /// </summary>
        internal const string AssemblyName = @"Resto.Front.Api.SelmeLix";

        /// <summary>
        /// The title of the assembly.
        /// </summary>
        internal const string AssemblyTitle = @"Resto.Front.Api.SelmeLix";

        /// <summary>
        /// The version of the assembly.
        /// </summary>
        internal const string AssemblyVersion = @"1.0.34.10463";

        /// <summary>
        /// The default namespace of the assembly.
        /// </summary>
        internal const string RootNamespace = @"Resto.Front.Api.SelmeLix";

        /// <summary>
        /// The full SHA of the Git commit from which this assembly was built.
        /// </summary>
        internal const string GitCommitId = @"28dfe23e772bbaba87e438de4107b9a9c16e9dd3";

        /// <summary>
        /// The default date/time of a commit. This may be overridden by consumers at project level to avoid a dependency on the Fody package.
        /// </summary>
        internal static readonly DateTime GitCommitDate = new DateTime(639262759170000000L, DateTimeKind.Utc);

        /// <summary>
        /// Whether the git repo had any file modifications (no additions or deletions of committed files; untracked files are allowed).
        /// </summary>
        internal const bool IsPublicRelease = true;

        /// <summary>
        /// Whether the version is a prerelease.
        /// </summary>
        internal const bool IsPrerelease = false;

    }
}
#pragma warning restore
