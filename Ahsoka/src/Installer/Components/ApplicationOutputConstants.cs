namespace Ahsoka.Installer.Components
{
    /// <summary>
    /// This class contains all the application information constants. 
    /// </summary>
    public class ApplicationOutputConstants
    {
        /// <summary>
        /// Gets the name of the application information folder which is nested in the output directory. 
        /// </summary>
        public const string AppInfoFolder = ".appinfo";
    }
}
