/*
 * User-scoped settings for the analyzer export's database connection and insert behaviour, stored
 * through ApplicationSettingsBase; each property reads and writes the base indexer under its own
 * name, and the attribute default applies until a value has been stored.
 */
using System.Configuration;

namespace DRABEVAN.Wizard_Export_300.Model
{
    internal class UserSettingsAnalyzerExport : ApplicationSettingsBase
    {
        #region Database Settings

        /// <summary>
        /// The indexer key must match the property name, since ApplicationSettingsBase looks
        /// settings up by property name; a mismatch fails at run time.
        /// </summary>
        [UserScopedSetting(), DefaultSettingValue("localhost")]
        public string DBHost
        {
            get { return (string)this["DBHost"]; }
            set { this["DBHost"] = value; }
        }

        [UserScopedSetting(), DefaultSettingValue("ZA_DATA")]
        public string DBName
        {
            get { return (string)this["DBName"]; }
            set { this["DBName"] = value; }
        }

        [UserScopedSetting(), DefaultSettingValue("ReportingUser")]
        public string UserID
        {
            get { return (string)this["UserID"]; }
            set { this["UserID"] = value; }
        }

        [UserScopedSetting(), DefaultSettingValue("<password>")]
        public string Password
        {
            get { return (string)this["Password"]; }
            set { this["Password"] = value; }
        }

        /// <summary>
        /// Bool value to define useMSSQLServer property of platform object model.
        /// </summary>
        [UserScopedSetting(), DefaultSettingValue("true")]
        public bool IsWindows
        {
            // The stored value is unboxed with a cast, so it must hold a bool.
            get { return (bool)this["IsWindows"]; }
            set { this["IsWindows"] = value; }
        }

        [UserScopedSetting(), DefaultSettingValue("true")]
        public bool IsOnlyInsertAllowed
        {
            get { return (bool)this["IsOnlyInsertAllowed"]; }
            set { this["IsOnlyInsertAllowed"] = value; }
        }
        #endregion
    }
}
