/*
 * Stores export settings per user through ApplicationSettingsBase: database host, database name,
 * initial catalog, user ID, password and three flags. Each property reads and writes the base
 * indexer under its own name. A value that has not been saved falls back to the text in
 * DefaultSettingValue, which is converted to the property's type. Changes last only in memory
 * until Save on the base class is called.
 */
using System.Configuration;

namespace DRABEVAN.Wizard_Export_220.Controller
{
    internal class UserSettingsAnalyzerExport : ApplicationSettingsBase
    {
        /// <summary>
        /// UserScopedSetting makes the value writable and stored separately for each Windows user,
        /// unlike application-scoped settings, which are read-only at run time.
        /// </summary>
        [DefaultSettingValue("localhost")]
        [UserScopedSetting()]
        public string DBHost
        {
            get
            {
                // The indexer key must match the property name exactly, because
                // ApplicationSettingsBase registers each setting under its property's name. A
                // different string throws SettingsPropertyNotFoundException.
                return ((string)(this["DBHost"]));
            }
            set
            {
                this["DBHost"] = value;
            }
        }

        [DefaultSettingValue("ZA_DATA")]
        [UserScopedSetting()]
        public string DBName
        {
            get
            {
                return ((string)(this["DBName"]));
            }
            set
            {
                this["DBName"] = value;
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("ZA2")]
        public string InitialCatalog
        {
            get
            {
                return ((string)(this["InitialCatalog"]));
            }
            set
            {
                this["InitialCatalog"] = value;
            }
        }
        [DefaultSettingValue("ReportingUser")]
        [UserScopedSetting()]
        public string UserID
        {
            get
            {
                return ((string)(this["UserID"]));
            }
            set
            {
                this["UserID"] = value;
            }
        }
        /// <summary>
        /// The default text is stored as it stands and is returned until a different value is saved
        /// for the user.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("<password>")]
        public string Password
        {
            get
            {
                return ((string)(this["Password"]));
            }
            set
            {
                this["Password"] = value;
            }
        }
        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool IsWindows
        {
            get
            {
                // The indexer returns object, so this cast unboxes the stored value. The default
                // "true" is parsed into a bool when the setting is first loaded.
                return ((bool)(this["IsWindows"]));
            }
            set
            {
                this["IsWindows"] = value;
            }
        }


        [UserScopedSetting()]
        [DefaultSettingValue("true")]
        public bool IsDBDataSelected
        {
            get
            {
                return ((bool)(this["IsDBDataSelected"]));
            }
            set
            {
                this["IsDBDataSelected"] = value;
            }
        }
        /// <summary>
        /// Like the other flags, it starts as true for a user who has not saved a value.
        /// </summary>
        [DefaultSettingValue("true")]
        [UserScopedSetting()]
        public bool IsOnlyInsertAllowed
        {
            get
            {
                return ((bool)(this["IsOnlyInsertAllowed"]));
            }
            set
            {
                this["IsOnlyInsertAllowed"] = value;
            }
        }
    }
}
