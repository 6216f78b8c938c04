/*
 * Sets up the WPF application process. The constructor runs AssemblyResolver.Initialize before
 * anything else. On startup it fixes the number format and starts ConfigurationService with
 * hardware checking turned off. It then opens the first template configuration found in
 * HardwareDefinitionBase.ConfigFiles. On exit the service is shut down after the base handler.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using System.Windows;
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ThirdParty;

namespace IxtaTix.Toolkit
{
    public partial class App : Application
    {
        public App()
        {
            AssemblyResolver.Initialize();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Parsing and formatting of numbers behave the same on every machine: en-US with '.'
            // as the decimal separator and ',' for grouping, whatever the user's regional
            // settings.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
            Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator = ",";

            System.Windows.Forms.Application.EnableVisualStyles();

            ConfigurationService.StartService(new ClientInvoker(), true);
            ConfigurationService.CheckHardware = false;

            //Open the first config
            foreach (KeyValuePair<string, HardwareBaseline> defenition in HardwareDefinitionBase.ConfigFiles)
            {
                var config = new ConfigurationItem
                {
                    IsTemplateConfig = true,
                    Path = defenition.Key
                };
                ConfigurationService.OpenConfiguration(config);
                // Only the first entry in the dictionary's enumeration order is opened. An empty
                // dictionary opens nothing.
                break;
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
            ConfigurationService.ShutdownService();
        }
    }
}
