/*
 * Holds the user-scoped settings that the configuration window reads: the folder profiles are
 * saved in, the Id of the last selected profile, and four numbers for a window's position and
 * size. Each property reads and writes the base class's indexer under its own name. A value that
 * was never set falls back to the text of its DefaultSettingValue attribute, converted to the
 * property's type.
 */
namespace PatientBridge.Shared.Properties
{
    /// <summary>
    /// User settings, kept per user by the .NET settings provider (user.config).
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Built once and wrapped by Synchronized, so the one shared instance can be used from more
        /// than one thread; callers reach it through Default.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// A relative path, so it resolves against the process's current directory when the
        /// providers pass it to Directory and File calls.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Profiles")]
        public string ProfileSavePath
        {
            get { return ((string)(this["ProfileSavePath"])); }
            set { this["ProfileSavePath"] = value; }
        }

        /// <summary>
        /// Compared with each loaded profile's Id, as text, when the configuration model starts.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastSelectedProfile
        {
            get { return ((string)(this["LastSelectedProfile"])); }
            set { this["LastSelectedProfile"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public double PositionLeft
        {
            get { return ((double)(this["PositionLeft"])); }
            set { this["PositionLeft"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public double PositionTop
        {
            get { return ((double)(this["PositionTop"])); }
            set { this["PositionTop"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("300")]
        public double PositionWidth
        {
            get { return ((double)(this["PositionWidth"])); }
            set { this["PositionWidth"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("150")]
        public double PositionHeight
        {
            get { return ((double)(this["PositionHeight"])); }
            set { this["PositionHeight"] = value; }
        }
    }
}
