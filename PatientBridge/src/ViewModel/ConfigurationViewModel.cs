/*
 * Backs the configuration window. The constructor loads every provider's profiles from the
 * settings folder into one list and reselects the last used profile. Selecting a profile picks the
 * provider with the same ParserId, reads the text of each picked control into _texts, and derives
 * the previewed values into _values. Picking a control, changing an option or changing the
 * selection reruns part of that chain. Each time, PropertyChanged is raised by name for every
 * dependent property, so the keys in the three name tables must match the property names. Saving
 * and deleting go through the selected provider, and failures open an error dialog.
 */
using PatientBridge.Contracts.Interfaces;
using PatientBridge.Contracts.Objects;
using PatientBridge.Shared.Functions;
using PatientBridge.Shared.Properties;
using PatientBridge.Shared.View;
using PatientBridge.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PatientBridge.ViewModel
{
    /// <summary>
    /// Configuration window model: creates, saves and deletes profiles, picks the control for each
    /// patient field and previews the values that sending would read with the selected profile.
    /// </summary>
    public class ConfigurationViewModel : ViewModelBase
    {
        /// <summary>
        /// The profile's control properties, each with the property that shows the control's text.
        /// </summary>
        private static readonly Dictionary<string, string> TextNames = new Dictionary<string, string>
        {
            { "PatientId", "PatientIdText" }, { "Title", "TitleText" }, { "LastName", "LastNameText" },
            { "Name", "NameText" }, { "FirstName", "FirstNameText" }, { "BirthDay", "BirthdayText" },
            { "Sex", "SexText" }, { "Telephone", "TelephoneText" }, { "Street", "StreetText" },
            { "StreetAddon", "AddonText" }, { "TownAndZip", "TownAndZipText" }, { "Town", "TownText" },
            { "ZipCode", "ZipCodeText" }
        };

        /// <summary>
        /// The previewed values; each has a ...Value and a ...Error property.
        /// </summary>
        private static readonly string[] ValueNames =
        {
            "PatientId", "Title", "LastName", "FirstName", "BirthDay", "Gender", "Telephone", "Street", "ZipCode", "Town"
        };

        /// <summary>
        /// These option properties only read the selected profile, so they are raised again
        /// whenever the selection changes.
        /// </summary>
        private static readonly string[] OptionNames =
        {
            "NameFormat", "DateFormat", "TownFormat", "MaleText", "FemaleText", "SeperateStreetAddon"
        };

        private readonly IProvideUiElement[] _uiElementProviders;
        private readonly ICreateViewModel _viewModelFactory;
        /// <summary>
        /// Control texts keyed by the profile's property name; RefreshTexts clears and refills
        /// them.
        /// </summary>
        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();
        /// <summary>
        /// Previewed values keyed by value name; a key left unset reads as empty and so counts as
        /// an error.
        /// </summary>
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
        private ObservableCollection<Profile> _profileList;
        private Profile _selectedProfile;
        /// <summary>
        /// Follows SelectedProfile, but is only replaced when a non-null profile is selected.
        /// </summary>
        private IProvideUiElement _selectedProvider;
        /// <summary>
        /// Search counter: each search or cancel increments it. A finished search applies its
        /// result only if the counter still equals the value it took at the start.
        /// </summary>
        private int _activeSearch;

        public ICommand NewProfileCommand { get; private set; }

        public ICommand SaveProfileCommand { get; private set; }

        public ICommand DeleteProfileCommand { get; private set; }

        public ICommand SearchUiElementCommand { get; private set; }

        public ConfigurationViewModel(IProvideUiElement[] uiElementProviders, ICreateViewModel viewModelFactory)
        {
            _viewModelFactory = viewModelFactory;
            _uiElementProviders = uiElementProviders;

            // Profiles of all providers go into one list; a provider answering null adds nothing.
            _profileList = new ObservableCollection<Profile>(_uiElementProviders.SelectMany(
                provider => provider.LoadProfiles(Settings.Default.ProfileSavePath) ?? new List<Profile>()));
            // Set through the property so that the provider and texts are refreshed. When no Id
            // matches, the selection stays null.
            SelectedProfile = _profileList.FirstOrDefault(profile => profile.Id.ToString() == Settings.Default.LastSelectedProfile);

            NewProfileCommand = new RelayCommand(o => NewProfile());
            SaveProfileCommand = new RelayCommand(o => SaveProfile());
            DeleteProfileCommand = new RelayCommand(o => DeleteProfile());
            // The command parameter must be the name of the profile property that holds the
            // control, as a string.
            SearchUiElementCommand = new RelayCommand(o => SearchUiElement((string)o));
        }

        public ObservableCollection<Profile> ProfileList
        {
            get { return _profileList; }
            set
            {
                // Raises only when a different collection is set; adding or removing items is
                // reported by the ObservableCollection itself.
                var old = _profileList;
                _profileList = value;
                if (old != _profileList)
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
                        // First throws when no injected provider has the profile's ParserId, so
                        // every listed profile must come from one of them. This runs before
                        // RefreshTexts, which reads through SelectedProvider.
                        SelectedProvider =
                            _uiElementProviders.First(provider => provider.ParserId.Equals(_selectedProfile.ParserId));
                    }

                    NotifyChanged("SelectedProfile");
                    foreach (var optionName in OptionNames)
                    {
                        NotifyChanged(optionName);
                    }
                    // Clearing the selection also clears the texts and values, since RefreshTexts
                    // then finds no profile.
                    RefreshTexts();
                }
            }
        }

        /// <summary>
        /// A plain property with no notification; SearchUiElement raises its change by hand.
        /// </summary>
        public bool ButtonIsPressed { get; set; }

        #region Texts of the picked controls
        /// <summary>
        /// Empty until RefreshTexts has read the control. Also empty for a control the profile
        /// lacks or the provider cannot find.
        /// </summary>
        public string PatientIdText { get { return Text("PatientId"); } }
        public string TitleText { get { return Text("Title"); } }
        public string LastNameText { get { return Text("LastName"); } }
        public string NameText { get { return Text("Name"); } }
        public string FirstNameText { get { return Text("FirstName"); } }
        public string BirthdayText { get { return Text("BirthDay"); } }
        public string SexText { get { return Text("Sex"); } }
        public string TelephoneText { get { return Text("Telephone"); } }
        public string StreetText { get { return Text("Street"); } }
        public string AddonText { get { return Text("StreetAddon"); } }
        public string TownAndZipText { get { return Text("TownAndZip"); } }
        public string TownText { get { return Text("Town"); } }
        public string ZipCodeText { get { return Text("ZipCode"); } }
        #endregion

        #region Values that sending would read
        public string PatientIdValue { get { return Value("PatientId"); } }
        public string TitleValue { get { return Value("Title"); } }
        public string LastNameValue { get { return Value("LastName"); } }
        public string FirstNameValue { get { return Value("FirstName"); } }
        public string BirthDayValue { get { return Value("BirthDay"); } }
        public string GenderValue { get { return Value("Gender"); } }
        public string TelephoneValue { get { return Value("Telephone"); } }
        public string StreetValue { get { return Value("Street"); } }
        public string ZipCodeValue { get { return Value("ZipCode"); } }
        public string TownValue { get { return Value("Town"); } }

        /// <summary>
        /// An empty value marks the field as an error in the preview, whether the control is
        /// missing, unreadable, or its text did not parse.
        /// </summary>
        public bool PatientIdError { get { return string.IsNullOrEmpty(PatientIdValue); } }
        public bool TitleError { get { return string.IsNullOrEmpty(TitleValue); } }
        public bool LastNameError { get { return string.IsNullOrEmpty(LastNameValue); } }
        public bool FirstNameError { get { return string.IsNullOrEmpty(FirstNameValue); } }
        public bool BirthDayError { get { return string.IsNullOrEmpty(BirthDayValue); } }
        public bool GenderError { get { return string.IsNullOrEmpty(GenderValue); } }
        public bool TelephoneError { get { return string.IsNullOrEmpty(TelephoneValue); } }
        public bool StreetError { get { return string.IsNullOrEmpty(StreetValue); } }
        public bool ZipCodeError { get { return string.IsNullOrEmpty(ZipCodeValue); } }
        public bool TownError { get { return string.IsNullOrEmpty(TownValue); } }
        #endregion

        #region Options of the selected profile
        /// <summary>
        /// Enum member names, the form the profile stores and RefreshValues compares against.
        /// </summary>
        public string[] NameFormatChoices
        {
            get { return Enum.GetNames(typeof(NameFormats)); }
        }

        public string[] DateFormatChoices
        {
            // The formats offered for DateFormat. ParseBirthday needs an exact match, so the
            // chosen format must fit the other program's date text.
            get { return new[] { "dd.MM.yyyy", "d.M.yyyy", "dd.MM.yy", "yyyy-MM-dd", "dd/MM/yyyy", "MM/dd/yyyy" }; }
        }

        public string[] TownFormatChoices
        {
            get { return Enum.GetNames(typeof(TownFormats)); }
        }

        public string NameFormat
        {
            // Null while no profile is selected; the setter then ignores input.
            get { return SelectedProfile?.NameFormat; }
            set
            {
                if (SelectedProfile != null)
                {
                    SelectedProfile.NameFormat = value;
                    OptionChanged("NameFormat");
                }
            }
        }

        public string DateFormat
        {
            get { return SelectedProfile?.DateFormat; }
            set
            {
                if (SelectedProfile != null)
                {
                    SelectedProfile.DateFormat = value;
                    OptionChanged("DateFormat");
                }
            }
        }

        public string TownFormat
        {
            get { return SelectedProfile?.TownFormat; }
            set
            {
                if (SelectedProfile != null)
                {
                    SelectedProfile.TownFormat = value;
                    OptionChanged("TownFormat");
                }
            }
        }

        public string MaleText
        {
            get { return SelectedProfile?.MaleText; }
            set
            {
                if (SelectedProfile != null)
                {
                    SelectedProfile.MaleText = value;
                    OptionChanged("MaleText");
                }
            }
        }

        public string FemaleText
        {
            get { return SelectedProfile?.FemaleText; }
            set
            {
                if (SelectedProfile != null)
                {
                    SelectedProfile.FemaleText = value;
                    OptionChanged("FemaleText");
                }
            }
        }

        public bool SeperateStreetAddon
        {
            get { return SelectedProfile != null && SelectedProfile.SeperateStreetAddon; }
            set
            {
                if (SelectedProfile != null)
                {
                    SelectedProfile.SeperateStreetAddon = value;
                    OptionChanged("SeperateStreetAddon");
                }
            }
        }
        #endregion

        /// <summary>
        /// Drops the result of a running search; the view calls it on closing.
        /// </summary>
        public void CancelActiveSearch()
        {
            // Makes the token held by any running SearchUiElement stale. Example: a search holding
            // 3 sees 4 after its click and returns without storing anything.
            _activeSearch++;
        }

        /// <summary>
        /// Options only change how texts are parsed, so the values are recomputed but the controls
        /// are not read again.
        /// </summary>
        private void OptionChanged(string optionName)
        {
            NotifyChanged(optionName);
            RefreshValues();
        }

        private string Text(string propertyName)
        {
            string text;
            // A missing key reads as empty, so callers never get null.
            return _texts.TryGetValue(propertyName, out text) ? text : "";
        }

        private string Value(string valueName)
        {
            string value;
            return _values.TryGetValue(valueName, out value) ? value : "";
        }

        /// <summary>
        /// Reads the text of each control the selected profile has, then the values from them.
        /// </summary>
        private void RefreshTexts()
        {
            _texts.Clear();
            foreach (var textName in TextNames)
            {
                // Reads the profile property named by the key through reflection, so each key must
                // be an IUiElement property of Profile.
                var uiElement = SelectedProfile == null
                    ? null
                    : (IUiElement)typeof(Profile).GetProperty(textName.Key).GetValue(SelectedProfile);
                if (uiElement != null)
                {
                    // A null answer, such as from a closed window, is stored as empty text.
                    _texts[textName.Key] = SelectedProvider.GetUiElementText(uiElement, SelectedProfile.Window) ?? "";
                }
                // Raised for every entry, so texts left from a previous profile disappear from the
                // view.
                NotifyChanged(textName.Value);
            }

            RefreshValues();
        }

        /// <summary>
        /// Computes the values from the texts by the rules that sending reads them with.
        /// </summary>
        private void RefreshValues()
        {
            // Cleared first, so a value the current rules no longer produce reads as empty.
            _values.Clear();
            var profile = SelectedProfile;
            if (profile != null)
            {
                _values["PatientId"] = Text("PatientId");
                _values["Title"] = Text("Title");

                // As in sending, a combined name overwrites the separate ones.
                if (profile.SeperateName)
                {
                    _values["FirstName"] = Text("FirstName");
                    _values["LastName"] = Text("LastName");
                }
                if (profile.CombinedName && !string.IsNullOrEmpty(Text("Name")))
                {
                    // A null or unknown format falls through to the separator format. Example:
                    // LastNameFirst with "Doe Jane" splits at the first space into FirstName
                    // "Jane" and LastName "Doe". Text without a space yields null, which keeps the
                    // separate values.
                    var nameFormat = profile.NameFormat == "LastNameFirst" ? NameFormats.LastNameFirst
                        : profile.NameFormat == "FirstNameFirst" ? NameFormats.FirstNameFirst
                        : NameFormats.LastNameWithSeperator;
                    var parsedName = PatientDataParser.ParseName(Text("Name"), nameFormat);
                    if (parsedName != null)
                    {
                        _values["FirstName"] = parsedName[0];
                        _values["LastName"] = parsedName[1];
                    }
                }

                // Text that does not match DateFormat exactly gives "", so BirthDayError is set.
                _values["BirthDay"] = PatientDataParser.ParseBirthday(Text("BirthDay"), profile.DateFormat);
                // Gender is M or F only when the text equals MaleText or FemaleText, ignoring
                // case.
                _values["Gender"] = PatientDataParser.ParseGender(Text("Sex"), profile.MaleText, profile.FemaleText);
                _values["Telephone"] = Text("Telephone");

                if (!profile.SeperateStreetAddon)
                {
                    _values["Street"] = Text("Street");
                }
                else if (profile.Street != null && profile.StreetAddon != null)
                {
                    // Example: "Main Street 5" and "Rear" become "Main Street 5 Rear". When
                    // SeperateStreetAddon is set but either control is unset, no Street value is
                    // stored and it shows as an error.
                    _values["Street"] = PatientDataParser.ParseStreet(Text("Street"), Text("StreetAddon"));
                }

                if (profile.SeperateZipCode)
                {
                    _values["Town"] = Text("Town");
                    _values["ZipCode"] = Text("ZipCode");
                }
                if (profile.CombinedZipCodeTown && !string.IsNullOrEmpty(Text("TownAndZip")))
                {
                    // Uses the same fallback as the name format. Example: ZipFirst with "12345
                    // Springfield" gives Town "Springfield" and ZipCode "12345".
                    var townFormat = profile.TownFormat == "ZipFirst" ? TownFormats.ZipFirst
                        : profile.TownFormat == "TownFirst" ? TownFormats.TownFirst
                        : TownFormats.TownWithSeperator;
                    var zipAndTown = PatientDataParser.ParseTownAndZipCode(Text("TownAndZip"), townFormat);
                    if (zipAndTown != null)
                    {
                        _values["Town"] = zipAndTown[0];
                        _values["ZipCode"] = zipAndTown[1];
                    }
                }
            }

            // Raised for all values, including those left unset, so the view never keeps a stale
            // value.
            foreach (var valueName in ValueNames)
            {
                NotifyChanged(valueName + "Value");
                NotifyChanged(valueName + "Error");
            }
        }

        /// <summary>
        /// Runs from a command, so it is async void; stores the picked control in the profile's
        /// property of that name and marks how the profile reads that field.
        /// </summary>
        private async void SearchUiElement(string propertyName)
        {
            if (SelectedProfile == null)
            {
                // Searching needs a selected profile, since its Window tells the provider which
                // window to match.
                ShowError("No Profile is selected!");
                return;
            }

            // Cancels any earlier search and takes the new counter value as this search's token.
            CancelActiveSearch();
            var search = _activeSearch;
            // The result goes into the profile selected at the start, even if the selection
            // changes while waiting for the click.
            var profile = SelectedProfile;
            var uiElement = await SelectedProvider.GetUiElementAsync(profile.Window);

            // A newer search or the closing window cancelled this one meanwhile.
            if (search != _activeSearch)
            {
                return;
            }

            if (uiElement != null)
            {
                // GetProperty returns null for an unknown name, which makes this line throw; the
                // name must be an IUiElement property of Profile.
                typeof(Profile).GetProperty(propertyName).SetValue(profile, uiElement);
                // Picking a field marks which reading the profile uses. Separate and combined
                // flags can both end up set, and RefreshValues then lets the combined one win.
                switch (propertyName)
                {
                    case "LastName":
                    case "FirstName":
                        profile.SeperateName = true;
                        break;
                    case "Name":
                        profile.CombinedName = true;
                        break;
                    case "Town":
                    case "ZipCode":
                        profile.SeperateZipCode = true;
                        break;
                    case "TownAndZip":
                        profile.CombinedZipCodeTown = true;
                        break;
                }
            }

            // Also runs when no control was picked, rereading the texts of the current selection.
            RefreshTexts();
            // Resets the toggle state the views bind to, as CreateProfileViewModel does.
            ButtonIsPressed = false;
            NotifyChanged("ButtonIsPressed");
        }

        private void NewProfile()
        {
            var createProfileViewModel = _viewModelFactory.Create<CreateProfileViewModel>();
            // ShowDialog blocks until the dialog closes, so the model's properties hold the user's
            // final choice afterwards.
            new CreateProfileView(createProfileViewModel).ShowDialog();

            // Cancel leaves ProfileName null.
            if (createProfileViewModel.ProfileName == null || createProfileViewModel.WindowInfo == null)
            {
                return;
            }

            // The first provider that can handle the chosen window owns the new profile.
            var provider = _uiElementProviders.FirstOrDefault(candidate => candidate.CanProvide(createProfileViewModel.WindowInfo));
            if (provider == null)
            {
                ShowError("Found no Provider!");
                return;
            }

            // The new profile exists only in memory until SaveProfile writes it.
            var profile = provider.CreateProfile(createProfileViewModel.ProfileName);
            profile.Window = createProfileViewModel.WindowInfo;
            ProfileList.Add(profile);
            // Selecting it chooses its provider and reads whatever controls it holds.
            SelectedProfile = profile;
        }

        private void SaveProfile()
        {
            if (SelectedProfile == null)
            {
                ShowError("No Profile is selected!");
                return;
            }

            // Writes to the folder from the settings; the provider reports IO and access failures
            // as false.
            if (!SelectedProvider.SaveProfile(Settings.Default.ProfileSavePath, SelectedProfile))
            {
                ShowError("Could not save the Profile!");
            }
        }

        private void DeleteProfile()
        {
            if (SelectedProfile == null)
            {
                ShowError("No Profile is selected!");
                return;
            }

            // After a failed delete, the profile stays listed and selected.
            if (!SelectedProvider.DeleteProfile(Settings.Default.ProfileSavePath, SelectedProfile))
            {
                ShowError("Could not delete the Profile!");
                return;
            }

            // Removed from the list before the selection is cleared; clearing then empties the
            // previewed texts and values.
            ProfileList.Remove(SelectedProfile);
            SelectedProfile = null;
        }

        private void ShowError(string errorMessage)
        {
            // The anonymous object passes errorText to the factory as a creation parameter.
            var vm = _viewModelFactory.Create<ErrorViewModel>(new { errorText = errorMessage });
            // The configuration is open already, so the error does not offer to open it.
            vm.ShowConfigurationButton = Visibility.Collapsed;

            new ErrorView(vm).ShowDialog();
        }
    }
}
