/*
 * Gathers saved profiles from every injected UI-element provider, reads patient fields from UI
 * elements of the selected profile's window, and hands them to an external import tool.
 * SendPatientData runs the whole pipeline: it clears the ten private text fields, runs
 * StartSearchForContentTask to fill them, checks that something identifying was read, builds a
 * semicolon-separated record, writes it to a named memory-mapped file and starts the tool with
 * that map's name. NoRunningSearchForContentTask goes false at the start of a send and back to
 * true on each error path and at the end of the search task. Errors go through ShowError, which
 * can close this window and relaunch the program in configuration mode.
 */
using Microsoft.Win32;
using PatientBridge.Contracts.Interfaces;
using PatientBridge.Contracts.Objects;
using PatientBridge.Shared.Functions;
using PatientBridge.Shared.Properties;
using PatientBridge.Shared.View;
using PatientBridge.Shared.Windows;
using PatientBridge.View;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;

namespace PatientBridge.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// These text fields are written by the search task and read back by SendPatientData; each
        /// send resets them to empty strings first.
        /// </summary>
        private string _patientId;
        private string _firstNameText;
        private string _lastNameText;
        private string _titleText;
        private string _telephoneText;
        private string _sexText;
        private string _birthdayText;
        private string _townText;
        private string _zipCodeText;
        private string _streetText;
        private Profile _selectedProfile;
        /// <summary>
        /// Holds the last started search so SendPatientData can await it.
        /// </summary>
        private Task _activeSearchTask;
        private ObservableCollection<Profile> _profileList;
        private IProvideUiElement _selectedProvider;
        /// <summary>
        /// Fixed at construction; a profile's ParserId picks one of these.
        /// </summary>
        private readonly IProvideUiElement[] _uiElementProviders;
        /// <summary>
        /// Raw flag; the public getter masks it with false while no profile is selected.
        /// </summary>
        private bool _noRunningSearchForContentTask;
        private readonly ICreateViewModel _viewModelFactory;

        public ICommand SendPatientDataCommand { get; private set; }

        public MainViewModel(IProvideUiElement[] uiElementProviders, ICreateViewModel viewModelFactory)
        {
            _viewModelFactory = viewModelFactory;

            _uiElementProviders = uiElementProviders;
            _noRunningSearchForContentTask = true;

            // Runs before SendPatientDataCommand exists and writes the list field directly, so no
            // ProfileList change is raised here.
            LoadProfiles();

            SendPatientDataCommand = new RelayCommand(o => SendPatientData());
        }

        public ObservableCollection<Profile> ProfileList
        {
            get { return _profileList; }
            set
            {
                var old = _profileList;
                _profileList = value;
                if(old != _profileList)
                {
                    NotifyChanged("ProfileList");
                }
            }
        }

        public IProvideUiElement SelectedProvider
        {
            get { return _selectedProvider; }
            set
            {
                var old = _selectedProvider;
                _selectedProvider = value;
                if (_selectedProvider != old)
                {
                    NotifyChanged("SelectedProvider");
                }
            }
        }

        public Profile SelectedProfile
        {
            get { return _selectedProfile; }
            set
            {
                var old = _selectedProfile;
                _selectedProfile = value;
                if (old != _selectedProfile)
                {
                    if (_selectedProfile != null)
                    {
                        // First throws InvalidOperationException when no provider has the
                        // profile's ParserId. Setting the profile to null leaves the previous
                        // provider in place.
                        SelectedProvider =
                            _uiElementProviders.First(provider => provider.ParserId.Equals(_selectedProfile.ParserId));
                    }

                    NotifyChanged("SelectedProfile");
                    // Raised as well because the NoRunningSearchForContentTask getter depends on
                    // SelectedProfile.
                    NotifyChanged("NoRunningSearchForContentTask");
                }
            }
        }

        public bool NoRunningSearchForContentTask
        {
            get
            {
                // E.g. with the raw flag true but no profile, the getter still reports false.
                if (SelectedProfile == null)
                {
                    return false;
                }

                return _noRunningSearchForContentTask;
            }
            set
            {
                _noRunningSearchForContentTask = value;
                NotifyChanged("NoRunningSearchForContentTask");
            }
        }

        /// <summary>
        /// Concatenates profiles from all providers in provider order, each read from the
        /// configured save path; a provider returning null adds nothing.
        /// </summary>
        private void LoadProfiles()
        {
            _profileList = new ObservableCollection<Profile>();

            foreach (var provider in _uiElementProviders)
            {
                var profiles = provider.LoadProfiles(Settings.Default.ProfileSavePath);
                if (profiles != null)
                {
                    foreach (var profile in profiles)
                    {
                        // Selects the profile whose Id text equals the stored setting; if several
                        // match, the last one read wins, and if none match, no profile is
                        // selected.
                        if (profile.Id.ToString() == Settings.Default.LastSelectedProfile)
                        {
                            SelectedProfile = profile;
                        }
                        _profileList.Add(profile);
                    }
                }
            }
        }

        public event Action Close;

        protected virtual void OnClose()
        {
            Close?.Invoke();
        }

        /// <summary>
        /// Builds a task that reads each configured element from the profile's window into the text
        /// fields. Elements left null in the profile are skipped, so their fields keep the empty
        /// strings SendPatientData set.
        /// </summary>
        private void StartSearchForContentTask(Profile profile, IProvideUiElement provider)
        {
            var task = new Task(() =>
            {
                if (profile.PatientId != null)
                {
                    _patientId = provider.GetUiElementText(profile.PatientId, profile.Window);
                }

                if (profile.Title != null)
                {
                    _titleText = provider.GetUiElementText(profile.Title, profile.Window);
                }

                // The separate and combined name options are checked independently; when both are
                // set, the combined parse overwrites the first and last names.
                if (profile.SeperateName)
                {
                    if (profile.FirstName != null)
                    {
                        _firstNameText = provider.GetUiElementText(profile.FirstName, profile.Window);
                    }

                    if (profile.LastName != null)
                    {
                        _lastNameText = provider.GetUiElementText(profile.LastName, profile.Window);
                    }
                }

                if (profile.CombinedName)
                {
                    if (profile.Name != null)
                    {
                        var name = provider.GetUiElementText(profile.Name, profile.Window);

                        NameFormats nameFormats;
                        // Any other format text, including null, falls back to
                        // LastNameWithSeperator.
                        if (profile.NameFormat == "LastNameFirst")
                        {
                            nameFormats = NameFormats.LastNameFirst;
                        }
                        else if (profile.NameFormat == "FirstNameFirst")
                        {
                            nameFormats = NameFormats.FirstNameFirst;
                        }
                        else
                        {
                            nameFormats = NameFormats.LastNameWithSeperator;
                        }

                        if (!string.IsNullOrEmpty(name))
                        {
                            var parsedName = PatientDataParser.ParseName(name, nameFormats);
                            // A null parse result leaves both names as they were, e.g. still
                            // empty.
                            if (parsedName != null)
                            {
                                // Index 0 is taken as the first name and index 1 as the last name.
                                _firstNameText = parsedName[0];
                                _lastNameText = parsedName[1];
                            }
                        }
                    }
                }

                if (profile.BirthDay != null)
                {
                    var birthday = provider.GetUiElementText(profile.BirthDay, profile.Window);
                    // The parser's output for the profile's date format is stored, not the raw
                    // text.
                    _birthdayText = PatientDataParser.ParseBirthday(birthday, _selectedProfile.DateFormat);
                }

                if (profile.Sex != null)
                {
                    string sex = provider.GetUiElementText(profile.Sex, profile.Window);
                    // Maps the read text to a gender value by comparing it with the profile's male
                    // and female texts.
                    _sexText = PatientDataParser.ParseGender(sex, profile.MaleText, profile.FemaleText);
                }

                if (profile.Telephone != null)
                {
                    _telephoneText = provider.GetUiElementText(profile.Telephone, profile.Window);
                }

                if (profile.SeperateStreetAddon)
                {
                    // With a separate addon, the street is stored only when both elements are
                    // configured, and ParseStreet merges the two texts.
                    if (profile.Street != null && profile.StreetAddon != null)
                    {
                        string streetText = provider.GetUiElementText(profile.Street, profile.Window);
                        string streetAddonText = provider.GetUiElementText(profile.StreetAddon, profile.Window);
                        _streetText = PatientDataParser.ParseStreet(streetText, streetAddonText);
                    }
                }
                else
                {
                    if (profile.Street != null)
                    {
                        _streetText = provider.GetUiElementText(profile.Street, profile.Window);
                    }
                }

                if (profile.SeperateZipCode)
                {
                    if (profile.Town != null)
                    {
                        _townText = provider.GetUiElementText(profile.Town, profile.Window);
                    }

                    if (profile.ZipCode != null)
                    {
                        _zipCodeText = provider.GetUiElementText(profile.ZipCode, profile.Window);
                    }
                }

                // As with names, a combined town and zip overwrites separately read values when
                // both options are set.
                if (profile.CombinedZipCodeTown)
                {
                    if (profile.TownAndZip != null)
                    {
                        var townAndZipText = provider.GetUiElementText(profile.TownAndZip, profile.Window);

                        TownFormats townFormats;
                        // Any other format text, including null, falls back to TownWithSeperator.
                        if (profile.TownFormat == "ZipFirst")
                        {
                            townFormats = TownFormats.ZipFirst;
                        }
                        else if (profile.TownFormat == "TownFirst")
                        {
                            townFormats = TownFormats.TownFirst;
                        }
                        else
                        {
                            townFormats = TownFormats.TownWithSeperator;
                        }

                        if (!string.IsNullOrEmpty(townAndZipText))
                        {
                            var zipAndTown = PatientDataParser.ParseTownAndZipCode(townAndZipText, townFormats);
                            if (zipAndTown != null)
                            {
                                // Here index 0 is the town and index 1 the zip code.
                                _townText = zipAndTown[0];
                                _zipCodeText = zipAndTown[1];
                            }
                        }
                    }
                }

                // Set inside the task body, so the flag flips back before the awaiting
                // SendPatientData resumes.
                NoRunningSearchForContentTask = true;
            });

            _activeSearchTask = task;
            // Scheduled on the current synchronization context, so when started from the UI the
            // body runs on the UI thread.
            task.Start(TaskScheduler.FromCurrentSynchronizationContext());
        }

        private async void SendPatientData()
        {
            // Marks a send as running before any check; each early return below sets it back to
            // true.
            NoRunningSearchForContentTask = false;

            // Clears the previous send's results so nothing stale is sent for elements this
            // profile skips.
            _lastNameText = "";
            _firstNameText = "";
            _birthdayText = "";
            _patientId = "";
            _townText = "";
            _streetText = "";
            _telephoneText = "";
            _titleText = "";
            _sexText = "";
            _zipCodeText = "";

            if (SelectedProfile == null)
            {
                ShowError("No Profile is selected!");
                NoRunningSearchForContentTask = true;

                return;
            }

            if (SelectedProvider == null)
            {
                ShowError("Found no Provider!");
                NoRunningSearchForContentTask = true;

                return;
            }

            StartSearchForContentTask(SelectedProfile, SelectedProvider);
            if (_activeSearchTask != null)
            {
                await _activeSearchTask;
            }

            // Fails only when all four identifying fields are empty; e.g. a read birthday alone is
            // enough to continue.
            if (string.IsNullOrEmpty(_patientId) && string.IsNullOrEmpty(_firstNameText) && string.IsNullOrEmpty(_lastNameText) && string.IsNullOrEmpty(_birthdayText))
            {
                ShowError("Could not read Data\nfrom Practice Management Software!");
                NoRunningSearchForContentTask = true;

                return;
            }

            // Registry.GetValue returns null when the key or value is absent, which is reported as
            // a missing install path.
            var vistaPath = (string)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\LORDATEC DENTAL\\ValbeRen", "Location", null);
            if (vistaPath == null)
            {
                ShowError("Could not get ValbeRen Path!");
                NoRunningSearchForContentTask = true;

                return;
            }
            // The tool is expected in a Binaries folder below that install location.
            var r64StartPath = Path.Combine(vistaPath, "Binaries", "PatientBridgeImport.exe");

            // Builds ten fields joined by nine semicolons in the fixed order last name, first
            // name, birthday, id, town, street, telephone, title, sex, zip. Empty fields keep
            // their separators, e.g. only a last name "Doe" gives "Doe;;;;;;;;;".
            string data = _lastNameText + ";" + _firstNameText + ";" + _birthdayText + ";" + _patientId + ";";
            data += _townText + ";" + _streetText + ";" + _telephoneText + ";";
            data += _titleText + ";" + _sexText + ";" + _zipCodeText;

            // UTF-32 uses four bytes per character, so ten characters give 40 bytes.
            var buffer = Encoding.UTF32.GetBytes(data);
            string errorMessage = string.Empty;
            // The map holds a four-byte length prefix followed by the bytes, so 40 bytes of text
            // need 44. The map name is also the tool's only argument, and the map exists only
            // inside this using block, which spans the tool's run.
            using (var mmf = MemoryMappedFile.CreateNew("PatientData_For_PatientBridgeImport",
                4 + buffer.Length))
            {
                var accessor = mmf.CreateViewAccessor();
                // Offset 0 receives the byte count as a 32-bit int, not the character count.
                accessor.Write(0, buffer.Length);
                accessor.WriteArray(4, buffer, 0, buffer.Length);
                // The written bytes stay in the map after its view is released.
                accessor.Dispose();
                Process r64Process;
                try
                {
                    // Process.Start can also return null when no new process is started; that case
                    // and the caught exception share the check below.
                    r64Process = Process.Start(r64StartPath, "PatientData_For_PatientBridgeImport");
                }
                catch (Win32Exception)
                {
                    // A missing or unstartable file counts as a failed start.
                    r64Process = null;
                }
                if (r64Process == null)
                {
                    ShowError("Could not start PatientBridgeImport.exe!");
                    NoRunningSearchForContentTask = true;

                    return;
                }
                // Waits at most 60 seconds without blocking the window; a tool still running then
                // has no exit code, so that is a failure of its own.
                if (!await Task.Run(() => r64Process.WaitForExit(60000)))
                {
                    r64Process.Dispose();
                    ShowError("PatientBridgeImport.exe did not finish within 60 seconds!");
                    NoRunningSearchForContentTask = true;

                    return;
                }

                // Exit code 0 leaves errorMessage empty; 2, 3 and 4 have their own messages, and
                // any other code gets the same generic text as 2.
                switch (r64Process.ExitCode)
                {
                    case 0:
                        break;
                    case 2:
                        errorMessage = "An error occured during start of PatientBridgeImport.exe!";
                        break;
                    case 3:
                        errorMessage = "License for PatientBridge is missing.";
                        break;
                    case 4:
                        errorMessage = "At: " + r64StartPath + " already exists, import was canceled.";
                        break;
                    default:
                        errorMessage = "An error occured during start of PatientBridgeImport.exe!";
                        break;
                }
                // Released before the map is disposed at the end of the using block.
                r64Process.Dispose();
            }

            // An empty message here means the tool exited with 0.
            if (errorMessage != string.Empty)
            {
                ShowError(errorMessage);
                NoRunningSearchForContentTask = true;
            }
        }

        /// <summary>
        /// Opens a modal error dialog and acts on the chosen button once it returns.
        /// </summary>
        private void ShowError(string errorMessage)
        {
            // The anonymous object's property name errorText matches the ErrorViewModel
            // constructor parameter.
            var vm = _viewModelFactory.Create<ErrorViewModel>(new { errorText = errorMessage });
            var viewInstance = new ErrorView(vm);

            viewInstance.ShowDialog();

            // Choosing configuration raises Close first, then starts the entry assembly again with
            // /config.
            if (vm.ChoosedErrorOption == ErrorViewModel.ErrorOptions.OpenConfiguration)
            {
                OnClose();
                Process.Start(Assembly.GetEntryAssembly().Location, "/config");
            }
        }
    }
}
