namespace Ahsoka.Installer.InstallEngine
{
    using Ahsoka.System;
    /// <summary>
    /// Use this attribute to decorate an InstallerEngineComponent with the PlatformFamily that it should be installed to.
    /// </summary>
    [global::System.AttributeUsage(global::System.AttributeTargets.Class)]
    public class PlatformFamilyAttribute : global::System.Attribute
    {
         /// <summary>
         /// This will attribute the InstallEngineComponent with a specific PlatformFamily
         /// </summary>
         public PlatformFamily PlatformFamily { get; internal set; }

         /// <summary>
         /// This will attribute the InstallEngineComponent with a specfic PlatformQualifier
         /// </summary>
         public string PlatformQualifier { get; internal set; }

        /// <summary>
        /// Both values have internal setters, so outside this assembly they can be set only through
        /// this constructor.
        /// </summary>
        public PlatformFamilyAttribute(PlatformFamily platformFamily, string platformQualifier)
        {
            PlatformFamily = platformFamily;
            PlatformQualifier = platformQualifier;
        }
    }
}
