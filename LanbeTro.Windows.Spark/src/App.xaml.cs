using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows;
using LanbeTro.Core;
using IxtaTix.ThirdParty;

namespace LanbeTro.Windows.Spark
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
        /// <summary>
        /// Constructor to perform "bad state" validations
        /// </summary>
        public App()
        {
            // Add the assembly resolvers
            AssemblyResolver.Initialize();

            // If we've upgraded from a previous version, then we need to apply our previous settings
            // Once we load the properties list for the first time, the values will be the defaults,
            // and this will be a freshly started application.
            try
            {
                // Any mismatch, newer or older, runs the upgrade; Upgrade pulls values from the
                // previous version's settings before anything below reads them.
                var version = SparkStrings.VersionNumber;
                if (LanbeTro.Windows.Spark.Properties.Settings.Default.CurrentVersion != version)
                {
                    // upgrade
                    LanbeTro.Windows.Spark.Properties.Settings.Default.Upgrade();

                    // detect leftover upgrade file
                    if (File.Exists(LanbeTro.Windows.Spark.Properties.Settings.Default.LastUpgradePath))
                    {
                        // LastUpgradePath is read after Upgrade, so it names the file recorded by
                        // the previous version.
                        File.Delete(LanbeTro.Windows.Spark.Properties.Settings.Default.LastUpgradePath);
                    }

                    // and reset version
                    LanbeTro.Windows.Spark.Properties.Settings.Default.LastUpgradePath = string.Empty;
                    // Version is written last, so if a step above throws, nothing is saved and the
                    // upgrade runs again next start.
                    LanbeTro.Windows.Spark.Properties.Settings.Default.CurrentVersion = version;
                    LanbeTro.Windows.Spark.Properties.Settings.Default.Save();
                }
            }
            // detect bad settings file
            catch (Exception ex)
            {
                MessageBox.Show("Your local configuration could not be read.  It has been reset.  Please try starting the application again.");
                // Only a configuration error naming an existing file deletes anything; other
                // failures just show the message.
                if (ex is ConfigurationException configEx)
                {
                    if (!string.IsNullOrEmpty(configEx.Filename) && File.Exists(configEx.Filename))
                    {
                        File.Delete(configEx.Filename);
                    }
                }
            }
        }
    }    
}
