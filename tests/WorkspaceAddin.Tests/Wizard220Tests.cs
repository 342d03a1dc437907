/*
 * Drives the 2.20 export wizard against the database instance ZA2 and checks its results. It opens
 * the form through the add-in, runs the connection and global-project checks, loads and merges the
 * workspace with the catalog, exports, and saves the user settings. The Load helper calls the
 * Controller in the sequence the Settings page uses: connection string, connection check,
 * global-project check, ticked projects, the database and workspace load steps, MergeData, and
 * then the Sankey load. Export builds on Load: it selects everything, runs ExportData and returns
 * the log lines. Results are read back with Rows, which joins the columns of each row with '|',
 * and with Names, which sorts ordinally so that dictionary order never affects an assertion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DRABEVAN.Wizard_Export_220.Controller;
using Xunit;
using Controller220 = DRABEVAN.Wizard_Export_220.Controller.Controller;

namespace WorkspaceAddin.Tests
{
    /// <summary>The 2.20 wizard (WorkspaceAddin.Wizard_Export): its form, and its Controller as the form calls it, on the instance ZA2.</summary>
    public class Wizard220Tests
    {
        /// <summary>
        /// The project GUID of Plant_A. It appears as the prefix of the merged archive keys (PlantA
        /// + "_A1") and as the CHANGED_PROJECTS value written to the export history.
        /// </summary>
        private const string PlantA = "22222222-0000-0000-0000-000000000001";

        [Fact]
        public void StartWizardOpensTheFormWithTheWorkspaceProjects()
        {
            string[] projects = null;

            WithWizard(Sample.Workspace(), form =>
            {
                Assert.IsType<Wizard_Export>(form);
                // Each project row is flattened to its text, '+' or '-' for its tick, and its
                // colour name, so one string array checks all three.
                projects = Sample.Control<ListView>(form, "lsvCheckProjects").Items.Cast<ListViewItem>().Select(i => i.Text + (i.Checked ? "+" : "-") + i.ForeColor.Name).ToArray();
            });

            // Plant_A is ticked and drawn in WindowText, while Plant_B is unticked and Gray.
            Assert.Equal(new[] { "Plant_A+WindowText", "Plant_B-Gray" }, projects);
        }

        [Fact]
        public void AFailedStartUpCheckShowsItsMessageAndNoWizard()
        {
            Form shown = null;

            // Lowering VersionNumber from 7600 to 7000 in the workspace file makes the start-up
            // check fail.
            WithWizard(new zenOn.Workspace(Sample.ChangedWorkspaceFile(xml => xml.Replace("VersionNumber=\"7600\"", "VersionNumber=\"7000\""))), form => shown = form);

            // The first window shown is then a message titled "ERROR" and not the wizard form.
            Assert.IsNotType<Wizard_Export>(shown);
            Assert.Equal("ERROR", shown.Text);
        }

        [Fact]
        public void LoadDataRefusesAWrongVersionAPasswordAndAnotherGlobalProject()
        {
            Controller220 controller = new Controller220(Sample.Workspace());
            string catalog = Sample.Catalog("ZA2", "T220_CHECKS", 3);

            // A catalog made with version argument 2 connects but is refused with -3.
            controller.SetConnectionString(Sample.User, Sample.Password, Sample.Catalog("ZA2", "T220_VERSION2", 2), "localhost", "ZA2", false);
            Assert.Equal(-3, controller.CheckConnection());
            // A wrong password gives -2, and the right login on a version-3 catalog gives 1.
            controller.SetConnectionString(Sample.User, "wrong", catalog, "localhost", "ZA2", false);
            Assert.Equal(-2, controller.CheckConnection());
            controller.SetConnectionString(Sample.User, Sample.Password, catalog, "localhost", "ZA2", false);
            Assert.Equal(1, controller.CheckConnection());
            // An empty EXPORT_HISTORY gives 0. The Load helper also accepts 1 from this check.
            Assert.Equal(0, controller.CheckGlobalProject());

            // Adds a history row whose GLOBAL_PROJECT ends in 0009, while this workspace's global
            // project ends in 0001 (see the export test). CheckGlobalProject then returns -2.
            Rows(catalog, "INSERT INTO dbo.[EXPORT_HISTORY] ([USERNAME], [TIMESTAMP], [CHANGED_PROJECTS], [GLOBAL_PROJECT]) VALUES ('x', '2020-01-01', '', '11111111-0000-0000-0000-000000000009')");
            Assert.Equal(-2, controller.CheckGlobalProject());
        }

        [Fact]
        public void LoadDataFillsTheListsFromTheWorkspaceAndLoadsUnloadedProjects()
        {
            List<string[]> renamed;
            // Loads both projects with onlyInsert false into an empty catalog, so no rename can be
            // detected and renamed stays empty.
            Controller220 controller = Load(Sample.WorkspaceFile, Sample.Catalog("ZA2", "T220_LOAD", 3), false, out renamed, "Plant_A", "Plant_B");

            Assert.Empty(renamed);
            Assert.Equal("Capper|Energy|Filler|Line 1|Line 2|Main meter|Plant", Names(controller.GetMergedEquipments().Values.Select(e => e.Description)));
            Assert.Equal("Critical|Warning", Names(controller.GetMergedEventClasses().Values.Select(e => e.Visualname)));
            Assert.Equal("Line 1|Utilities", Names(controller.GetMergedEventGroups().Values.Select(e => e.Visualname)));
            Assert.Equal("eng1|op1", Names(controller.GetMergedUsers().Values.Select(e => e.Reference)));
            Assert.Equal("Plant_A|Plant_B", Names(controller.GetMergedProjects().Values.Select(e => e.Reference)));
            // All eight variables of both projects are marked for insert, and none is preselected.
            Assert.Equal("Energy_Total|Line1_Batch|Line1_Counter|Line1_Running|Line1_Speed|Line1_Speed_Setpoint|Line1_State|Line2_Speed",
                Names(controller.GetMergedVariables().Values.Where(v => v.IsInsert && !v.IsSelected).Select(v => v.Reference)));
            // Line1_Speed_Setpoint is the only variable flagged as having a doubled visual name.
            Assert.Equal("Line1_Speed_Setpoint", Names(controller.GetMergedVariables().Values.Where(v => v.IsVisualnameDouble).Select(v => v.Reference)));

            Dictionary<string, ArchiveEntry> archives = controller.GetMergedArchives();
            // Ticking the base archive A1 selects only its follow-up A2. A1 itself stays
            // unselected, which is why Export sets IsSelected on a base archive before this call.
            controller.UpdateFollowArchiv(archives[PlantA + "_A1"], true);
            Assert.Equal("A2", Names(archives.Values.Where(a => a.IsSelected).Select(a => a.Reference)));
        }

        [Fact]
        public void ExportWritesTheSelectedDataIntoAnEmptyCatalog()
        {
            string catalog = Sample.Catalog("ZA2", "T220_EXPORT", 3);
            List<string[]> renamed;

            // Only Plant_A is exported, so Plant_B's Line2_Speed is absent from the VARIABLE rows
            // below.
            string[] log = Export(Sample.WorkspaceFile, catalog, false, out renamed);

            // A single count line with 34 inserts and no updates, deletes, errors or warnings.
            Assert.Equal("   Insert(s): 34   Update(s): 0   Deleted: 0   Error(s): 0   Warning(s): 0", Summary(log));
            // Rows come in ID order, which is the insert order. Only Line1_Speed carries
            // hysteresis and limit values (0.5, 900, 100.5).
            Assert.Equal(new[] { "Line1_Speed|1|bpm|1|0.5|900|100.5", "Line1_Speed_Setpoint|1|bpm|0|0|0|0", "Line1_Running|0||0|0|0|0", "Line1_State|1||0|0|0|0",
                "Line1_Batch|2||0|0|0|0", "Line1_Counter|1|pcs|0|0|0|0", "Energy_Total|1|kWh|2|0|0|0" },
                Rows(catalog, "SELECT [REFERENCE], [DATATYPE], [UNIT], [DECIMALS], [HYSTERESIS_POS], [LIMIT1_MAX], [LIMIT2_MIN] FROM dbo.[VARIABLE] ORDER BY [ID]"));
            // State names are written for the binary Line1_Running and the three-state
            // Line1_State, each linked by VARIABLE_ID.
            Assert.Equal(new[] { "Line1_Running|0.000000|Stopped", "Line1_Running|1.000000|Running", "Line1_State|0.000000|Idle", "Line1_State|1.000000|Producing", "Line1_State|2.000000|Fault" },
                Rows(catalog, "SELECT v.[REFERENCE], s.[VALUE], s.[TEXT] FROM dbo.[STATENAME] s, dbo.[VARIABLE] v WHERE s.[VARIABLE_ID] = v.[ID] ORDER BY s.[ID]"));
            // A self-join on PARENT_ID shows A2 as the follow-up of A1 with a 3600 cycle time. B1
            // has no parent and is the only lot archive.
            Assert.Equal(new[] { "A1||60|False", "A2|A1|3600|False", "B1||0|True" },
                Rows(catalog, "SELECT a.[REFERENCE], p.[REFERENCE], a.[CYCLETIME], a.[LOTARCHIV] FROM dbo.[ARCHIV] a LEFT OUTER JOIN dbo.[ARCHIV] p ON a.[PARENT_ID] = p.[ID] ORDER BY a.[ID]"));
            // One history row records the user, the changed project (Plant_A) and the global
            // project.
            Assert.Equal(new[] { "ReportingUser|" + PlantA + "|11111111-0000-0000-0000-000000000001" },
                Rows(catalog, "SELECT [USERNAME], [CHANGED_PROJECTS], [GLOBAL_PROJECT] FROM dbo.[EXPORT_HISTORY]"));
        }

        [Fact]
        public void ASecondExportOnlyInsertsOrAlsoUpdatesAndDeletes()
        {
            string catalog = Sample.Catalog("ZA2", "T220_SECOND", 3);
            List<string[]> renamed;
            Export(Sample.WorkspaceFile, catalog, false, out renamed);
            // Line1_Counter renamed, Line1_Speed_Setpoint removed, Line1_Mode (multi-binary REMA) added
            string changed = Sample.ChangedWorkspaceFile(xml => Regex.Replace(xml.Replace("Variable Name=\"Line1_Counter\"", "Variable Name=\"Line1_Output\""), "<Variable Name=\"Line1_Speed_Setpoint\"[^>]*>",
                "<Variable Name=\"Line1_Mode\" PvID=\"8\" DataType=\"INT\" IsSimple=\"1\" RangeMin=\"0\" RangeMax=\"3\" Unit=\"\" Digits=\"0\" Recourceslabel=\"\" Tagname=\"Line 1 mode\" " +
                "VisualName=\"\" Meaning=\"\" WaterfallParam=\"\" SystemModelGroup=\"\" HystNeg=\"0\" HystPos=\"0\" Rema=\"4\" RemaActiv=\"true\" />"));
            // Ordering by ID keeps insert order, so a newly inserted variable shows up last.
            const string variables = "SELECT [REFERENCE], [VISUALNAME] FROM dbo.[VARIABLE] ORDER BY [ID]";

            // With onlyInsert true, the second export inserts only Line1_Mode. The rename is
            // reported but not written, and the removed setpoint is kept.
            Assert.Equal("   Insert(s): 1   Update(s): 0   Deleted: 0   Error(s): 0   Warning(s): 0", Summary(Export(changed, catalog, true, out renamed)));
            // The rename is detected from the unchanged PvID, so it is reported as a rename rather
            // than as a delete and an insert.
            Assert.Equal("Variable |Renamed from 'Line1_Counter' to 'Line1_Output'", string.Join("|", renamed.Single()));
            Assert.Equal(new[] { "Line1_Speed|Line1_Speed", "Line1_Speed_Setpoint|Line1_Speed_Setpoint", "Line1_Running|Line1_Running", "Line1_State|Line1_State",
                "Line1_Batch|Line1_Batch", "Line1_Counter|Line1_Counter", "Energy_Total|Energy_Total", "Line1_Mode|Line1_Mode" }, Rows(catalog, variables));
            // The REMA of the added multi-binary variable yields the two state texts Manual and
            // Automatic.
            Assert.Equal(new[] { "Manual", "Automatic" }, Rows(catalog, "SELECT s.[TEXT] FROM dbo.[STATENAME] s, dbo.[VARIABLE] v WHERE s.[VARIABLE_ID] = v.[ID] AND v.[REFERENCE] = 'Line1_Mode'"));

            // With onlyInsert false, the rename becomes one update and the removed setpoint
            // becomes one delete.
            Assert.Equal("   Insert(s): 0   Update(s): 1   Deleted: 1   Error(s): 0   Warning(s): 0", Summary(Export(changed, catalog, false, out renamed)));
            // The renamed row keeps its position and its VISUALNAME Line1_Counter; only REFERENCE
            // changes to Line1_Output.
            Assert.Equal(new[] { "Line1_Speed|Line1_Speed", "Line1_Running|Line1_Running", "Line1_State|Line1_State",
                "Line1_Batch|Line1_Batch", "Line1_Output|Line1_Counter", "Energy_Total|Energy_Total", "Line1_Mode|Line1_Mode" }, Rows(catalog, variables));
        }

        [Fact]
        public void AnUpdatedVariableKeepsTheDecimalsOfItsHysteresisAndLimits()
        {
            string catalog = Sample.Catalog("ZA2", "T220_DECIMALS", 3);
            List<string[]> renamed;
            Export(Sample.WorkspaceFile, catalog, false, out renamed);

            // Changes only the description of Line1_Speed, so the second export updates that one
            // variable.
            Export(Sample.ChangedWorkspaceFile(xml => xml.Replace("Tagname=\"Line 1 filling speed\"", "Tagname=\"Filler speed\"")), catalog, false, out renamed);

            // After the update, the hysteresis and limit values keep their fractions: 0.5, 900 and
            // 100.5 are not rounded.
            Assert.Equal(new[] { "Filler speed|0.5|0.5|900|100.5" }, Rows(catalog, "SELECT [DESCRIPTION], [HYSTERESIS_NEG], [HYSTERESIS_POS], [LIMIT1_MAX], [LIMIT2_MIN] FROM dbo.[VARIABLE] WHERE [REFERENCE] = 'Line1_Speed'"));
        }

        [Fact]
        public void TwoDeletedVariablesOfOneNameInTwoProjectsAreBothDeleted()
        {
            string catalog = Sample.Catalog("ZA2", "T220_SAME_NAME", 3);
            List<string[]> renamed;
            // Renames Plant_B's Line2_Speed, so both projects hold a variable named Line1_Batch.
            Func<string, string> sameName = xml => xml.Replace("\"Line2_Speed\"", "\"Line1_Batch\"");
            // Both projects are exported, leaving two Line1_Batch rows in the catalog.
            Export(Sample.ChangedWorkspaceFile(sameName), catalog, false, out renamed, "Plant_A", "Plant_B");

            // new PvIDs: the rows of both are left over in the catalog
            Controller220 controller = Load(Sample.ChangedWorkspaceFile(xml => sameName(xml).Replace("Line1_Batch\" PvID=\"4\"", "Line1_Batch\" PvID=\"14\"").Replace("Line1_Batch\" PvID=\"1\"", "Line1_Batch\" PvID=\"11\"")),
                catalog, false, out renamed, "Plant_A", "Plant_B");

            // Both leftover rows are marked deleted even though they share a reference. Names
            // therefore yields the name twice.
            Assert.Equal("Line1_Batch|Line1_Batch", Names(controller.GetMergedVariables().Values.Where(v => v.IsDeleted).Select(v => v.Reference)));
        }

        [Fact]
        public void ASankeyDiagramIsExportedWhenItsArchiveVariableIsInTheCatalog()
        {
            string catalog = Sample.Catalog("ZA2", "T220_SANKEY", 3);
            List<string[]> renamed;

            // The Sankey diagram's insert appears in the log because Energy_Total and its archive
            // B1 are exported in the same run.
            Assert.Contains("       Insert: 'Line 1 energy flow' successfull!", Export(Sample.WorkspaceFile, catalog, false, out renamed));
            Assert.Equal(new[] { "Main meter|Line 1|Energy_Total|B1|2" }, Rows(catalog, "SELECT s.[NAME], d.[NAME], v.[REFERENCE], a.[REFERENCE], x.[COMPRESSION] " +
                "FROM dbo.[SANKEY_VARIABLE] x, dbo.[SANKEY_OBJECT] s, dbo.[SANKEY_OBJECT] d, dbo.[VARIABLE] v, dbo.[ARCHIV] a " +
                "WHERE x.[SOURCE_OBJECT_ID] = s.[ID] AND x.[DESTINATION_OBJECT_ID] = d.[ID] AND x.[VARIABLE_ID] = v.[ID] AND x.[ARCHIV_ID] = a.[ID]"));
        }

        [Fact]
        public void TheVariablesPageListsAVariableOnceUnderTheEquipmentFilter()
        {
            string catalog = Sample.Catalog("ZA2", "T220_FORM", 3);
            string listed = null;

            WithWizard(Sample.Workspace(), form =>
            {
                // Fills the Settings page with the same login the Load helper uses, then loads the
                // data through the page's own button.
                Sample.Control<ComboBox>(form, "cboAuthentication").SelectedIndex = 1;
                Sample.Control<TextBox>(form, "txtDBHost").Text = "localhost";
                Sample.Control<TextBox>(form, "txtDBInstance").Text = "ZA2";
                Sample.Control<TextBox>(form, "txtDBName").Text = catalog;
                Sample.Control<TextBox>(form, "txtUserName").Text = Sample.User;
                Sample.Control<TextBox>(form, "txtPassword").Text = Sample.Password;
                Click(form, "btnLoadData");
                Click(form, "btnProjectsSelectAll");
                Click(form, "btnEqSelectAll");
                // With every project and equipment selected, switching to the equipment filter
                // lists the linked variables.
                Sample.Control<RadioButton>(form, "rbtnEquipment").Checked = true;
                listed = Names(Sample.Control<ListView>(form, "lsvVariables").Items.Cast<ListViewItem>().Select(i => i.Text));
            });

            Assert.Equal("Line1_Counter|Line1_Running|Line1_Speed|Line1_State", listed);
        }

        [Fact]
        public void SettingsAreSavedForTheNextStart()
        {
            Controller220 controller = new Controller220(Sample.Workspace());
            // A Controller built afterwards on the same workspace reads back whatever
            // SaveUserSettings stored.
            controller.SetConnectionString("someone", "secret", "T220_SETTINGS", "dbhost", "ZB2", false);

            // Read back, (true, false, true) keeps the password, stores DBDataSelected as False
            // and stores OnlyInsertAllowed as True.
            Assert.True(controller.SaveUserSettings(true, false, true));
            Assert.Equal("dbhost|ZB2|T220_SETTINGS|someone|secret|False|False|True", Settings(new Controller220(Sample.Workspace())));
            // (false, true, false) stores an empty password, with DBDataSelected True and
            // OnlyInsertAllowed False.
            Assert.True(controller.SaveUserSettings(false, true, false));
            Assert.Equal("dbhost|ZB2|T220_SETTINGS|someone||False|True|False", Settings(new Controller220(Sample.Workspace())));
        }

        #region helpers

        /// <summary>Starts the add-in on the workspace, opens the wizard as the Editor does and hands over the first window shown.</summary>
        private static void WithWizard(zenOn.Workspace workspace, Action<Form> check)
        {
            // Initialize must come before StartWizard, which looks the wizard up by its full type
            // name.
            MyWorkspace addIn = new MyWorkspace();
            addIn.Initialize(workspace);
            Sample.WithWizard(() => addIn.StartWizard("WorkspaceAddin.Wizard_Export"), check);
        }

        /// <summary>Load data as the Settings page's button does: SQL Server authentication on localhost\ZA2, the projects ticked, DB content preselected.</summary>
        private static Controller220 Load(string workspaceFile, string catalog, bool onlyInsert, out List<string[]> renamed, params string[] projects)
        {
            Controller220 controller = new Controller220(new zenOn.Workspace(workspaceFile));
            controller.SetConnectionString(Sample.User, Sample.Password, catalog, "localhost", "ZA2", false);
            Assert.Equal(1, controller.CheckConnection());
            // Accepts 0 for an empty history and 1 for a catalog already exported from this global
            // project.
            Assert.InRange(controller.CheckGlobalProject(), 0, 1);
            // The ticked projects decide which workspace projects the following load steps read.
            controller.SetCheckedProjects(projects.ToList());
            controller.LoadDataFromDB_PartOne();
            controller.LoadDataFromDB_PartTwo();
            controller.LoadDataFromWorkspace_PartOne();
            controller.LoadProjectsFromWorkspace();
            controller.LoadVariablesFromWorkspace();
            controller.LoadArchivesFromWorkspace();
            bool merged;
            // The rename list comes back through renamed and is only filled when the catalog
            // already holds rows that match by ID.
            controller.MergeData(out renamed, out merged, true, onlyInsert);
            // Sankeys are read after the merge, as on the Settings page.
            controller.LoadSankeysFromWorkspace();
            return controller;
        }

        /// <summary>Load data of the projects (Plant_A if none given), "select all" on every selection page (a base archive takes its follow-up archives along) and Export; returns the log.</summary>
        private static string[] Export(string workspaceFile, string catalog, bool onlyInsert, out List<string[]> renamed, params string[] projects)
        {
            // Plant_A is the default, so most exports leave Plant_B out.
            Controller220 controller = Load(workspaceFile, catalog, onlyInsert, out renamed, projects.Length > 0 ? projects : new[] { "Plant_A" });
            IEnumerable<Entry> entries = controller.GetMergedEquipments().Values.Cast<Entry>().Concat(controller.GetMergedEventClasses().Values)
                .Concat(controller.GetMergedEventGroups().Values).Concat(controller.GetMergedUsers().Values).Concat(controller.GetMergedProjects().Values)
                .Concat(controller.GetMergedVariables().Values);
            foreach (Entry entry in entries)
            {
                entry.IsSelected = true;
            }
            // Only base archives, those with an empty SourceShortName, are ticked directly. Their
            // follow-ups are then selected through UpdateFollowArchiv, as the page does.
            foreach (ArchiveEntry archive in controller.GetMergedArchives().Values.Where(a => a.SourceShortName == string.Empty))
            {
                archive.IsSelected = true;
                controller.UpdateFollowArchiv(archive, true);
            }
            // ExportData writes its log lines into this ListBox and reports progress on the bar.
            // The test reads only the log.
            ListBox log = new ListBox();
            ProgressBar progress = new ProgressBar();
            Assert.True(controller.ExportData(ref log, ref progress, onlyInsert));
            return log.Items.Cast<string>().ToArray();
        }

        /// <summary>The rows of a statement on the catalog, the columns joined by '|'.</summary>
        private static string[] Rows(string catalog, string sql)
        {
            return Sample.Rows("ZA2", catalog, sql).Select(row => string.Join("|", row)).ToArray();
        }

        /// <summary>Clicks a button on its page of the wizard.</summary>
        private static void Click(Form form, string name)
        {
            Button button = Sample.Control<Button>(form, name);
            Control page = button;
            // Walks up the parents to the TabPage that holds the button and selects that tab
            // before clicking, as a user would have to.
            while (!(page is TabPage))
            {
                page = page.Parent;
            }
            ((TabControl)page.Parent).SelectedTab = (TabPage)page;
            button.PerformClick();
        }

        /// <summary>The log's last line of counts.</summary>
        private static string Summary(string[] log)
        {
            // Takes the last count line. For example, if the log ends with an insert count of 1,
            // that line wins over any earlier count line.
            return log.Last(l => l.StartsWith("   Insert(s):"));
        }

        private static string Names(IEnumerable<string> names)
        {
            // An ordinal sort makes the joined string independent of dictionary order and culture.
            return string.Join("|", names.OrderBy(n => n, StringComparer.Ordinal));
        }

        private static string Settings(Controller220 controller)
        {
            // The field order is host, instance, catalog, user, password, Windows login, data
            // selected and only-insert allowed, matching the expected strings above.
            return string.Join("|", controller.GetSettingDBHost, controller.GetSettingDBInstance, controller.GetSettingDBName, controller.GetSettingDBUser,
                controller.GetSettingDBPassword, controller.GetSettingIsWindows, controller.GetSettingDBDataSelected, controller.GetSettingOnlyInsertAllowed);
        }

        #endregion
    }
}
