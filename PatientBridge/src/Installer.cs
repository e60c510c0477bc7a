/*
 * Registers the view models and services with Windsor, and gives view models a factory that
 * resolves and releases them through the same container. Installer is one of the installers App
 * loads from the assembly files. Callers pass constructor arguments as an anonymous object whose
 * property names must match the constructor's parameter names.
 */
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using PatientBridge.Contracts.Interfaces;
using PatientBridge.Shared.Functions;
using PatientBridge.Shared.Windows;
using PatientBridge.ViewModel;

namespace PatientBridge
{
    public class Installer : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            // Each view model is transient, so every resolve returns a new instance. The interface
            // registrations keep Windsor's default singleton lifestyle.
            container.Register
            (
                Component.For<CreateProfileViewModel>().LifestyleTransient(),
                Component.For<ConfigurationViewModel>().LifestyleTransient(),
                Component.For<MainViewModel>().LifestyleTransient(),
                Component.For<ErrorViewModel>().LifestyleTransient(),
                Component.For<IProvideWindow>().ImplementedBy<WindowProvider>(),
                Component.For<IProvideUiElement>().ImplementedBy<Win32UiElementProvider>(),
                Component.For<ICreateViewModel>().Instance(new ViewModelFactory(container))
            );
        }
    }

    internal class ViewModelFactory : ICreateViewModel
    {
        private readonly IWindsorContainer _container;

        public ViewModelFactory(IWindsorContainer container)
        {
            _container = container;
        }

        TModel ICreateViewModel.Create<TModel>(object createParamsAsAnonymousType)
        {
            // Arguments.FromProperties maps each property of the anonymous object to the
            // constructor parameter with the same name.
            return _container.Resolve<TModel>(Arguments.FromProperties(createParamsAsAnonymousType));
        }

        TModel ICreateViewModel.Create<TModel>()
        {
            return _container.Resolve<TModel>();
        }

        void ICreateViewModel.Release(object model)
        {
            // Releasing lets the container stop tracking a transient it resolved and dispose it if
            // it is disposable.
            _container.Release(model);
        }
    }
}
