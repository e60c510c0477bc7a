/*
 * Holds an error message for a modal dialog and records which of its two buttons closed it. Each
 * command stores its choice in ChoosedErrorOption before raising Close, so the caller can read
 * that property once the dialog returns.
 */
using PatientBridge.Shared.Functions;
using PatientBridge.Shared.View;
using System;
using System.Windows;
using System.Windows.Input;

namespace PatientBridge.ViewModel
{
    public class ErrorViewModel : ViewModelBase
    {
        public ICommand OpenConfigurationCommand { get; private set; }

        public ICommand OkCommand { get; private set; }

        public ErrorViewModel(string errorText)
        {
            ErrorText = errorText;

            // Set to Visible on every construction; a caller can hide it afterwards.
            ShowConfigurationButton = Visibility.Visible;

            OkCommand = new RelayCommand(o => Ok());
            OpenConfigurationCommand = new RelayCommand(o => OpenConfiguration());
        }

        public string ErrorText { get; }

        /// <summary>
        /// Defaults to Ok, the enum's zero value, if the dialog closes without either command.
        /// </summary>
        public ErrorOptions ChoosedErrorOption { get; set; }

        public event Action Close;

        public enum ErrorOptions
        {
            Ok,
            OpenConfiguration
        }

        protected virtual void OnClose()
        {
            Close?.Invoke();
        }

        private void Ok()
        {
            ChoosedErrorOption = ErrorOptions.Ok;
            OnClose();
        }

        private void OpenConfiguration()
        {
            ChoosedErrorOption = ErrorOptions.OpenConfiguration;
            OnClose();
        }

        public Visibility ShowConfigurationButton { get; set; }
    }
}
