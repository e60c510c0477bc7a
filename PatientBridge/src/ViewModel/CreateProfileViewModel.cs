/*
 * Backs a dialog that collects a profile name and a target window, which is picked through the
 * injected window provider. Each edit of either text recomputes IsWindowSelected, which is true
 * only while both the window title and the profile name are non-empty. SelectWindow fills
 * WindowInfo and the title. Ok only raises Close. Cancel clears the title and name before raising
 * Close, so a cancelled dialog leaves ProfileName null.
 */
using PatientBridge.Contracts.Interfaces;
using PatientBridge.Shared.Functions;
using PatientBridge.Shared.View;
using System;
using System.Windows.Input;

namespace PatientBridge.ViewModel
{
    public class CreateProfileViewModel: ViewModelBase
    {
        private readonly IProvideWindow _windowProvider;
        private string _profileNameText;
        private string _windowTitleText;
        private bool _isWindowSelected;

        public CreateProfileViewModel(IProvideWindow windowProvider)
        {
            _windowProvider = windowProvider;

            OkCommand = new RelayCommand(o => Ok());
            CancelCommand = new RelayCommand(o => Cancel());
            SelectWindowCommand = new RelayCommand(o => SelectWindow());
        }

        public event Action Close;

        public Contracts.Objects.WindowInfo WindowInfo
        {
            get;
            private set;
        }

        public string ProfileName
        {
            get;
            set;
        }

        public string WindowTitleText
        {
            get { return _windowTitleText; }
            set
            {
                var old = _windowTitleText;
                _windowTitleText = value;
                if (old != _windowTitleText)
                {
                    NotifyChanged("WindowTitleText");
                }
                // Checks the incoming value against the stored ProfileName; e.g. title "Editor"
                // with ProfileName null gives false.
                IsWindowSelected = !string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(ProfileName);
            }
        }

        public bool IsWindowSelected
        {
            get { return _isWindowSelected; }
            set
            {
                // Raises its change on every assignment, whether or not the value differs.
                _isWindowSelected = value;
                NotifyChanged("IsWindowSelected");
            }
        }

        public string ProfileNameText
        {
            get { return _profileNameText; }
            set
            {
                var old = _profileNameText;
                _profileNameText = value;
                if (old != _profileNameText)
                {
                    NotifyChanged("ProfileNameText");
                }
                IsWindowSelected = !string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(WindowTitleText);
                // ProfileName is copied only after the check, which is why the check reads value
                // and not ProfileName.
                ProfileName = value;
            }
        }

        public ICommand SelectWindowCommand { get; private set; }

        private async void SelectWindow()
        {
            WindowInfo = await _windowProvider.SelectWindowAsync();
            // Assigning through the property, not the field, raises its change and recomputes
            // IsWindowSelected.
            WindowTitleText = WindowInfo.Title;
            ButtonIsPressed = false;
            // ButtonIsPressed has no notifying setter, so its change is raised here by hand.
            NotifyChanged("ButtonIsPressed");
        }

        public bool ButtonIsPressed { get; set; }

        public ICommand OkCommand { get; private set; }

        private void Ok()
        {
            OnClose();
        }

        public ICommand CancelCommand { get; private set; }

        private void Cancel()
        {
            // A null title also drives IsWindowSelected to false; ProfileNameText keeps its text.
            WindowTitleText = null;
            ProfileName = null;
            OnClose();
        }

        protected virtual void OnClose()
        {
            Close?.Invoke();
        }
    }
}
