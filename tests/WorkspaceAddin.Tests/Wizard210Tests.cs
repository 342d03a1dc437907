/*
 * xUnit tests for the Wizard_Analyzer_Export form and its export manager. UI tests open the wizard
 * through MyWorkspace.StartWizard inside Sample.WithWizard, operate its controls in check, and
 * assert after it closes. Data tests read the form's private exportManager field by reflection.
 * They call its public methods by name: SetConnectionString, CheckConnection, CheckGlobalProject,
 * the database and workspace load parts, MergeData, then selection and ExportData. Each test
 * creates its own catalog on instance ZA2 and checks results with COUNT and single-value queries.
 * The expected numbers are those of the sample workspace file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace WorkspaceAddin.Tests
{
    public class Wizard210Tests
    {
        [Fact]
        public void StartWizardOpensEveryPageAndNextGoesToTheSettings()
        {
            MyWorkspace addIn = new MyWorkspace();
            addIn.Initialize(Sample.Workspace());
            string[] pages = null;
            string page = null, host = null, instance = null;

            Sample.WithWizard(() => addIn.StartWizard("WorkspaceAddin.Wizard_Analyzer_Export"), form =>
            {
                TabControl tabs = Sample.Control<TabControl>(form, "tabMenu");
                // Tab pages that hold no controls are left out of the list.
                pages = tabs.TabPages.Cast<TabPage>().Where(p => p.Controls.Count > 0).Select(p => p.Text).ToArray();
                Sample.Control<Button>(form, "btnNext").PerformClick();
                // Read after the click, so page is the tab that Next selected from Welcome.
                page = tabs.SelectedTab.Text;
                host = Sample.Control<TextBox>(form, "txtDBHost").Text;
                instance = Sample.Control<TextBox>(form, "txtDBInstance").Text;
            });

            // Each value is copied out inside check and asserted only after WithWizard has closed
            // the wizard.
            Assert.Equal(new[] { "Welcome", "Settings", "Equipment models", "Event classes", "Event groups", "Users", "Projects", "Historians", "Variables", "Finish" }, pages);
            Assert.Equal("Settings", page);
            Assert.Equal("localhost", host);
            Assert.Equal("ZA2", instance);
        }

        [Fact]
        public void AWorkspaceThatFailsAStartUpCheckGetsTheMessageAndNoWizard()
        {
            // Workspace.VersionNumber reads this attribute through Number, so the copy reports
            // 7000 instead of 7600.
            string file = Sample.ChangedWorkspaceFile(xml => xml.Replace("VersionNumber=\"7600\"", "VersionNumber=\"7000\""));
            MyWorkspace addIn = new MyWorkspace();
            addIn.Initialize(new zenOn.Workspace(file));
            Form shown = null;

            // The first form that appears is captured, whichever form it is.
            Sample.WithWizard(() => addIn.StartWizard("WorkspaceAddin.Wizard_Analyzer_Export"), form => shown = form);

            // Instead of the wizard, an error box with the caption "ERROR" must have been shown.
            Assert.IsNotType<Wizard_Analyzer_Export>(shown);
            Assert.Equal("ERROR", shown.Text);
        }

        [Fact]
        public void ExportIntoAnEmptyCatalogInsertsAllThatIsSelectedAndWritesTheHistory()
        {
            string catalog = Sample.Catalog("ZA2", "W210_TEST_EXPORT", 2);
            object manager = Manager(Sample.Workspace());

            // A fresh catalog has nothing to rename, so the merge's renamed list is empty.
            Assert.Empty(Load(manager, catalog, false));
            SelectAll(manager);
            Export(manager, false);

            string[] tables = { "EQUIPMENT", "EVENTCLASS", "EVENTGROUP", "USER", "PROJECT", "EQUIPMENTSHIFT", "VARIABLE", "VARIABLEEQUIPMENT", "VARIABLEMEANING", "WATERFALL", "STATENAME", "ARCHIV", "ARCHIVEQUIPMENT", "VARIABLEARCHIV", "EXPORT_HISTORY" };
            // Counts pair with the table names by position: for example EQUIPMENT 7, VARIABLE 8
            // and one EXPORT_HISTORY row for the one export.
            Assert.Equal(new[] { 7, 2, 2, 2, 2, 1, 8, 7, 1, 2, 2, 4, 3, 6, 1 }, tables.Select(t => Convert.ToInt32(Query(catalog, "SELECT COUNT(*) FROM dbo.[" + t + "]"))));
            // Query uses SingleOrDefault, so this also checks that the history holds exactly one
            // row.
            Assert.Equal("11111111-0000-0000-0000-000000000001", Query(catalog, "SELECT [GLOBAL_PROJECT] FROM dbo.[EXPORT_HISTORY]"));
            Assert.Equal(1, Query(catalog, "SELECT [PARENT_ID] FROM dbo.[ARCHIV] WHERE [REFERENCE] = 'A2'"));

            // the same workspace again: the state names read back, nothing to update
            manager = Manager(Sample.Workspace());
            Load(manager, catalog, false);
            SelectAll(manager);
            // The log line is matched exactly, leading spaces included.
            Assert.Equal("   Insert(s): 0   Update(s): 0   Deleted: 0   Error(s): 0", Export(manager, false));
        }

        [Theory]
        [InlineData(false, "Line1_PieceCounter", 6, 1, 7, 3, 2)]
        [InlineData(true, "Line1_Counter", 7, 2, 8, 4, 1)]
        public void ASecondExportAfterAChangeUpdatesAndDeletesOrOnlyInserts(bool onlyInsert, string counter, int equipments, int eventClasses, int variables, int archives, int histories)
        {
            // bool.ToString gives the catalog names W210_TEST_SECOND_False and
            // W210_TEST_SECOND_True, so the two cases use separate catalogs.
            string catalog = Sample.Catalog("ZA2", "W210_TEST_SECOND_" + onlyInsert, 2);
            object manager = Manager(Sample.Workspace());
            Load(manager, catalog, false);
            SelectAll(manager);
            Export(manager, false);

            // Singleline lets .*? span lines, and it stops at the first "/>" or "</Archive>". This
            // removes alarm class Id 2, one equipment group, the variable Line1_Batch and archive
            // A2 with its children.
            string file = Sample.ChangedWorkspaceFile(xml => Regex.Replace(xml, "<AlarmClasses Id=\"2\".*?/>|<Group Guid=\"aaaaaaaa-0000-0000-0000-000000000005\".*?/>|<Variable Name=\"Line1_Batch\".*?/>|<Archive ShortName=\"A2\".*?</Archive>", "", RegexOptions.Singleline)
                .Replace("\"Line1_Counter\"", "\"Line1_PieceCounter\"")
                .Replace("<User Identification=\"eng1\" Name=\"Engineer\" />", "<User Identification=\"eng1\" Name=\"Engineer\" /><User Identification=\"op2\" Name=\"Operator Two\" />"));
            manager = Manager(new zenOn.Workspace(file));
            // MergeData receives onlyInsert too, so the merge is told the mode as well as the
            // export.
            List<string[]> renamed = Load(manager, catalog, onlyInsert);
            SelectAll(manager);
            Export(manager, onlyInsert);

            Assert.Equal("Renamed from 'Line1_Counter' to 'Line1_PieceCounter'", renamed.Single()[1]);
            // The row found by IMPORT_TAG takes the new name only when updates are allowed; with
            // onlyInsert it keeps Line1_Counter.
            Assert.Equal(counter, Query(catalog, "SELECT [REFERENCE] FROM dbo.[VARIABLE] WHERE [IMPORT_TAG] = '22222222-0000-0000-0000-000000000001_6'"));
            // Without onlyInsert the removals are deleted, so EQUIPMENT goes 7 to 6, VARIABLE 8 to
            // 7 and ARCHIV 4 to 3. With onlyInsert these stay at 7, 8 and 4. USER is 3 either way,
            // the two users plus op2.
            Assert.Equal(new[] { equipments, eventClasses, 3, variables, archives, histories }, new[] { "EQUIPMENT", "EVENTCLASS", "USER", "VARIABLE", "ARCHIV", "EXPORT_HISTORY" }.Select(t => Convert.ToInt32(Query(catalog, "SELECT COUNT(*) FROM dbo.[" + t + "]"))));
        }

        [Fact]
        public void TwoDeletedVariablesOfOneNameInTwoProjectsAreBothDeleted()
        {
            string catalog = Sample.Catalog("ZA2", "W210_TEST_SAME_NAME", 2);
            // Renames Line2_Speed, so two variables are named Line1_Batch.
            Func<string, string> sameName = xml => xml.Replace("\"Line2_Speed\"", "\"Line1_Batch\"");
            object manager = Manager(new zenOn.Workspace(Sample.ChangedWorkspaceFile(sameName)));
            Load(manager, catalog, false);
            SelectAll(manager);
            Export(manager, false);

            // new PvIDs: the rows of both are left over in the catalog
            manager = Manager(new zenOn.Workspace(Sample.ChangedWorkspaceFile(xml => sameName(xml).Replace("Line1_Batch\" PvID=\"4\"", "Line1_Batch\" PvID=\"14\"").Replace("Line1_Batch\" PvID=\"1\"", "Line1_Batch\" PvID=\"11\""))));
            Load(manager, catalog, false);

            // Only Load runs, and nothing is exported. Both old entries named Line1_Batch must be
            // marked deleted in the merged variables.
            Assert.Equal(new[] { "Line1_Batch", "Line1_Batch" }, ((IDictionary)Call(manager, "GetMergedVariables")).Values.Cast<Wizard_Analyzer_Export.Entry>().Where(v => v.IsDeleted).Select(v => v.Reference));
        }

        [Fact]
        public void TheSelectionPagesCascadeAndFilterAsTheyAreChecked()
        {
            string catalog = Sample.Catalog("ZA2", "W210_TEST_PAGES", 2);
            MyWorkspace addIn = new MyWorkspace();
            addIn.Initialize(Sample.Workspace());
            string[] path = null, archives = null, byHistorian = null, byEquipment = null;
            bool followUpSelected = false;

            Sample.WithWizard(() => addIn.StartWizard("WorkspaceAddin.Wizard_Analyzer_Export"), form =>
            {
                TabControl tabs = Sample.Control<TabControl>(form, "tabMenu");
                // Index 1 is the Settings page in the tab order asserted by the first test.
                tabs.SelectedIndex = 1;
                Sample.Control<TextBox>(form, "txtDBName").Text = catalog;
                Sample.Control<ComboBox>(form, "cboAuthentication").SelectedIndex = 1;
                Sample.Control<TextBox>(form, "txtUserName").Text = Sample.User;
                Sample.Control<TextBox>(form, "txtPassword").Text = Sample.Password;
                Sample.Control<CheckBox>(form, "chkLoadAllProjects").Checked = false;
                Sample.Control<Button>(form, "btnLoadData").PerformClick();
                // Index 6 is Projects: Welcome 0, Settings 1, Equipment models 2, Event classes 3,
                // Event groups 4, Users 5.
                tabs.SelectedIndex = 6;
                Sample.Control<Button>(form, "btnProjectsSelectAll").PerformClick();

                TreeNode capper = Sample.Control<TreeView>(form, "trvEquipment").Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Line 1").Nodes.Cast<TreeNode>().Single(n => n.Text == "Capper");
                capper.Checked = true;
                path = new[] { capper.Parent.Parent, capper.Parent, capper }.Where(n => n.Checked).Select(n => n.Text).ToArray();

                ListView archiveList = Sample.Control<ListView>(form, "lsvArchives");
                archives = archiveList.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(t => t).ToArray();
                archiveList.Items.Cast<ListViewItem>().Single(i => i.Text == "Line 1 cyclic").Checked = true;
                followUpSelected = ((IDictionary)Call(Field(form, "exportManager"), "GetMergedArchives")).Values.Cast<Wizard_Analyzer_Export.ArchiveEntry>().Single(a => a.ArchiveShortName == "A2").IsSelected;

                Sample.Control<RadioButton>(form, "rdoHistorians").Checked = true;
                byHistorian = Sample.Control<ListView>(form, "lsvVariables").Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(t => t).ToArray();
                // Line1_Running stands in Filler and Capper
                capper.Parent.Nodes.Cast<TreeNode>().Single(n => n.Text == "Filler").Checked = true;
                // Switching the radio after Filler is checked lists variables of the checked
                // equipment rather than those of the checked archives.
                Sample.Control<RadioButton>(form, "rdoEquipment").Checked = true;
                byEquipment = Sample.Control<ListView>(form, "lsvVariables").Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(t => t).ToArray();
            });

            Assert.Equal(new[] { "Plant", "Line 1", "Capper" }, path);
            Assert.Equal(new[] { "Batch archive", "Line 1 cyclic" }, archives);
            Assert.True(followUpSelected);
            Assert.Equal(new[] { "Line1_Running", "Line1_Speed" }, byHistorian);
            Assert.Equal(new[] { "Line1_Counter", "Line1_Running", "Line1_Speed", "Line1_State" }, byEquipment);
        }

        [Fact]
        public void LoadDataAnswersAWrongVersionPasswordOrGlobalProjectWithTheCodesOfTheFormsMessages()
        {
            string version3 = Sample.Catalog("ZA2", "W210_TEST_V3", 3);
            string other = Sample.Catalog("ZA2", "W210_TEST_OTHER", 2);
            // The insert yields no row, so Query returns null. The row gives catalog "other" a
            // history entry with a global project different from the sample's.
            Query(other, "INSERT INTO dbo.[EXPORT_HISTORY]([USERNAME],[TIMESTAMP],[CHANGED_PROJECTS],[GLOBAL_PROJECT]) VALUES ('x', '2020-01-01', '', '99999999-0000-0000-0000-000000000001')");
            object manager = Manager(Sample.Workspace());

            Call(manager, "SetConnectionString", Sample.User, Sample.Password, version3, "localhost", "ZA2", false);
            // Expected codes: -3 for a catalog of version 3, -2 for a wrong password, and 1 once
            // the connection succeeds.
            Assert.Equal(-3, Call(manager, "CheckConnection"));
            Call(manager, "SetConnectionString", Sample.User, "wrong", other, "localhost", "ZA2", false);
            Assert.Equal(-2, Call(manager, "CheckConnection"));
            Call(manager, "SetConnectionString", Sample.User, Sample.Password, other, "localhost", "ZA2", false);
            Assert.Equal(1, Call(manager, "CheckConnection"));
            // CheckGlobalProject answers -2 because the catalog's history belongs to another
            // global project.
            Assert.Equal(-2, Call(manager, "CheckGlobalProject"));
        }

        [Fact]
        public void SavedSettingsAreWhatTheNextStartShows()
        {
            object manager = Manager(Sample.Workspace());
            Call(manager, "SetConnectionString", "tester", "secret", "W210_SAVED", "localhost", "ZA2", false);
            Call(manager, "SaveUserSettings", false, true, false, true);

            // A second manager, built from a new form, reads back what the first one saved.
            object next = Manager(Sample.Workspace());
            string[] settings = { "GetSettingDBUser", "GetSettingDBPassword", "GetSettingDBName", "GetSettingDBHost", "GetSettingDBInstance", "GetSettingIsWindows", "GetSettingAllProjectInWorkspace", "GetSettingDBDataSelected", "GetSettingOnlyInsertAllowed" };
            // The password comes back empty. The expected values follow the order of the settings
            // array.
            Assert.Equal(new object[] { "tester", "", "W210_SAVED", "localhost", "ZA2", false, true, false, true }, settings.Select(p => next.GetType().GetProperty(p).GetValue(next)));
        }

        /// <summary>The form's export manager, as the form creates it for the workspace.</summary>
        private static object Manager(zenOn.IZenWorkspace workspace)
        {
            // The form is created but never shown; only its exportManager field is used.
            return Field(new Wizard_Analyzer_Export(workspace), "exportManager");
        }

        private static object Field(Form form, string name)
        {
            // Reads a private instance field declared on Wizard_Analyzer_Export.
            return typeof(Wizard_Analyzer_Export).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private static object Call(object manager, string method, params object[] args)
        {
            // GetMethod by name finds public instance methods only, and throws
            // AmbiguousMatchException if the name is overloaded.
            return manager.GetType().GetMethod(method).Invoke(manager, args);
        }

        /// <summary>Load data as the Settings page's button does it (all projects, preselected): the renamed objects of the merge.</summary>
        private static List<string[]> Load(object manager, string catalog, bool onlyInsert)
        {
            Call(manager, "SetConnectionString", Sample.User, Sample.Password, catalog, "localhost", "ZA2", false);
            Assert.Equal(1, Call(manager, "CheckConnection"));
            // 0 and 1 both pass, since an empty catalog and one already exported to from this
            // workspace give different codes.
            Assert.InRange((int)Call(manager, "CheckGlobalProject"), 0, 1);
            Call(manager, "LoadDataFromDB_PartOne");
            Call(manager, "LoadDataFromDB_PartTwo");
            Call(manager, "LoadDataFromWorkspace_PartOne", true);
            Call(manager, "LoadDataFromWorkspace_PartTwo");
            Call(manager, "LoadDataFromWorkspace_PartThree");
            Call(manager, "LoadDataFromWorkspace_PartFour");
            // Reflection writes out and ref arguments back into this array, so merge[0] holds the
            // renamed list once MergeData returns.
            object[] merge = { null, null, true, onlyInsert };
            manager.GetType().GetMethod("MergeData").Invoke(manager, merge);
            return (List<string[]>)merge[0];
        }

        /// <summary>Select all on every page.</summary>
        private static void SelectAll(object manager)
        {
            // One dictionary per selection page, in page order; each of its values is cast to
            // Entry.
            foreach (string page in new[] { "GetMergedEquipments", "GetMergedEventClasses", "GetMergedEventGroups", "GetMergedUsers", "GetMergedProjects", "GetMergedArchives", "GetMergedVariables" })
            {
                foreach (Wizard_Analyzer_Export.Entry entry in ((IDictionary)Call(manager, page)).Values)
                {
                    entry.IsSelected = true;
                }
            }
        }

        /// <summary>The Finish page's export; fails unless its log ends without errors, else its counts.</summary>
        private static string Export(object manager, bool onlyInsert)
        {
            ListBox log = new ListBox();
            // ExportData writes its log into the ListBox; 0u goes in as its last argument.
            Call(manager, "ExportData", log, new ProgressBar(), onlyInsert, 0u);
            // Single throws unless exactly one log line carries the counts.
            string counts = log.Items.Cast<string>().Single(l => l.Contains("Insert(s):"));
            Assert.EndsWith("Error(s): 0", counts);
            return counts;
        }

        private static object Query(string catalog, string sql)
        {
            // First column of the only row, or null when the query returns no rows; more than one
            // row throws.
            return Sample.Rows("ZA2", catalog, sql).Select(row => row[0]).SingleOrDefault();
        }
    }
}
