/*
 * Stores per-user database connection settings through ApplicationSettingsBase, giving each
 * setting here a default for when none has been stored. Each property reads and writes the base
 * indexer under its own name. Parameter_SettingPage calls Save after every assignment, so changes
 * persist at once.
 */
using System.Configuration;

namespace WorkspaceAddin
{
    public partial class Wizard_Analyzer_Export : System.Windows.Forms.Form
    {
        /// <summary>
        /// Klasse für den Zugriff auf die Benutzereinstellungen
        /// </summary>
        private partial class UserSettingsAnalyzerExport : ApplicationSettingsBase
        {
            /// <summary>
            /// Name des Datenbankservers
            /// </summary>
            [UserScopedSetting, DefaultSettingValue("localhost")]
            public string DBHost
            {
                get
                {
                    // The key must equal the property name, because ApplicationSettingsBase looks
                    // settings up by property name; a mismatched key throws
                    // SettingsPropertyNotFoundException.
                    return (string)this["DBHost"];
                }
                set
                {
                    // Changes only the in-memory value; it reaches the user's configuration file
                    // when Save is called.
                    this["DBHost"] = value;
                }
            }

            /// <summary>
            /// Name der Datenbank
            /// </summary>
            [UserScopedSetting, DefaultSettingValue("ZA_DATA")]
            public string DBName
            {
                get
                {
                    return (string)this["DBName"];
                }
                set
                {
                    this["DBName"] = value;
                }
            }

            /// <summary>
            /// Name der Instanz
            /// </summary>
            [UserScopedSetting, DefaultSettingValue("ZA2")]
            public string InitialCatalog
            {
                get
                {
                    // Yields "ZA2" from DefaultSettingValue until the user has saved another
                    // value.
                    return (string)this["InitialCatalog"];
                }
                set
                {
                    this["InitialCatalog"] = value;
                }
            }

            /// <summary>
            /// Datenbankbenutzer
            /// </summary>
            [UserScopedSetting, DefaultSettingValue("ReportingUser")]
            public string UserID
            {
                get
                {
                    return (string)this["UserID"];
                }
                set
                {
                    this["UserID"] = value;
                }
            }
        }
    }
}
