/*
 * Starts the program: builds a Windsor container from the installers in the assembly files,
 * collects profiles from every registered IProvideUiElement, and then picks one of three paths.
 * With "/start" and at least one profile, it runs the send command once without showing a window.
 * Without "/config" and with profiles, it shows MainView at the saved bounds. Otherwise it opens
 * the configuration window.
 */
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.Resolvers.SpecializedResolvers;
using Castle.Windsor;
using PatientBridge.Contracts.Interfaces;
using PatientBridge.Contracts.Objects;
using PatientBridge.Shared.Properties;
using PatientBridge.View;
using PatientBridge.ViewModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PatientBridge
{
    public partial class App : Application
    {
        /// <summary>
        /// Loads profiles, decides wether and what UI to show
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var container = new WindsorContainer();
            // Lets Windsor fill array constructor parameters with every registered implementation
            // of the element type.
            container.Kernel.Resolver.AddSubResolver(new ArrayResolver(container.Kernel));
            container.Install(Castle.Windsor.Installer.FromAssembly.InDirectory(new AssemblyFilter("")));

            IProvideUiElement[] providers = container.ResolveAll<IProvideUiElement>();
            List<Profile> profiles = new List<Profile>();

            foreach (IProvideUiElement provider in providers)
            {
                // Each provider reads from the same saved profile path, and their results are
                // merged into one list.
                List<Profile> loadedSubProfiles = provider.LoadProfiles(Settings.Default.ProfileSavePath);

                // A provider may return null; its result is skipped instead of added.
                if (loadedSubProfiles != null)
                {
                    foreach (Profile p in loadedSubProfiles)
                    {
                        profiles.Add(p);
                    }
                }
            }

            // An empty profile list sends every argument combination to the configuration window.
            // For example, "/start" with no saved profiles still opens ConfigurationView.
            if (e.Args.Contains("/start") && profiles.Count != 0)
            {
                MainViewModel model = container.Resolve<MainViewModel>();
                // The view is built but never shown, so it binds to the model and subscribes to
                // its Close event before the command runs.
                MainView view = new MainView(model);
                model.SendPatientDataCommand.Execute(null);
                view.Close();
            }
            else if (!e.Args.Contains("/config") && profiles.Count != 0)
            {
                MainViewModel model = container.Resolve<MainViewModel>();
                // The bounds come from the settings that MainView writes when it closes.
                MainView view = new MainView(model)
                {
                    Left = Settings.Default.PositionLeft,
                    Width = Settings.Default.PositionWidth,
                    Top = Settings.Default.PositionTop,
                    Height = Settings.Default.PositionHeight
                };
                view.Show();
            }
            else
            {
                ConfigurationViewModel model = container.Resolve<ConfigurationViewModel>();
                ConfigurationView view = new ConfigurationView(model);
                view.Show();
            }

        }
    }
}
