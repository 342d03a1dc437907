/*
 * Drives the 3.00 export wizard against the database instance ZA3, mostly through its Controller
 * and partly through the form. Codes come back as ErrorCode values, and this version also loads
 * efficiency classes. The Load helper follows the "Load data" button's order, always ticks both
 * Plant_A and Plant_B, and returns the Controller. SelectAll marks every entry and base archive.
 * Export then runs ExportData with the onlyInsert and updateVisualNames flags and returns the log
 * ListBox. Form tests call event handlers by name through Sample.Handle and read the list, tree
 * and text controls afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using DRABEVAN.Wizard_Export_300.Controller;
using DRABEVAN.Wizard_Export_300.Enums;
using DRABEVAN.Wizard_Export_300.ErrorHandling;
using DRABEVAN.Wizard_Export_300.Model;
using Xunit;

namespace WorkspaceAddin.Tests
{
    /// <summary>The 3.00 wizard's jobs, through its Controller as the form joins it.</summary>
    public class Wizard300Tests
    {
        [Fact]
        public void StartWizardOpensTheFormWithTheWorkspaceProjects()
        {
            MyWorkspace addIn = new MyWorkspace();
            addIn.Initialize(Sample.Workspace());
            string[] projects = null;

            Sample.WithWizard(() => addIn.StartWizard("WorkspaceAddin.Wizard_Export300"), form =>
            {
                Assert.IsType<Wizard_Export300>(form);
                // Each project row becomes its text plus '+' or '-' for its tick.
                projects = Sample.Control<ListView>(form, "lsvCheckProjects").Items.Cast<ListViewItem>().Select(i => i.Text + (i.Checked ? "+" : "-")).ToArray();
            });

            // Only the active project, Plant_A, is ticked at start.
            Assert.Equal(new[] { "Plant_A+", "Plant_B-" }, projects);
        }

        [Fact]
        public void AWorkspaceWithoutActiveProjectGetsTheMessageAndNoWizard()
        {
            MyWorkspace addIn = new MyWorkspace();
            // Clearing ActiveProject in the workspace makes StartWizard show an "ERROR" message
            // instead of the form.
            addIn.Initialize(new zenOn.Workspace(Sample.ChangedWorkspaceFile(xml => xml.Replace("ActiveProject=\"Plant_A\"", "ActiveProject=\"\""))));
            Form shown = null;

            Sample.WithWizard(() => addIn.StartWizard("WorkspaceAddin.Wizard_Export300"), form => shown = form);

            Assert.Equal("ERROR", shown.Text);
        }

        [Fact]
        public void ConnectionCheckAcceptsOnlyAnAnalyzer300DatabaseAndTheRightLogin()
        {
            Controller controller = new Controller(Sample.Workspace());

            // A catalog made with version argument 4 connects successfully.
            controller.SetConnectionString(Sample.User, Sample.Password, Sample.Catalog("ZA3", "T300_Version4", 4), "localhost", false);
            Assert.Equal(ErrorCode.Successful, controller.CheckConnection());

            controller.SetConnectionString(Sample.User, Sample.Password, Sample.Catalog("ZA3", "T300_Version3", 3), "localhost", false);
            // A version-3 catalog gives WrongDBVersion.
            Assert.Equal(ErrorCode.WrongDBVersion, controller.CheckConnection());

            controller.SetConnectionString(Sample.User, "wrong", "T300_Version4", "localhost", false);
            // A wrong password gives ConnectionError rather than a version code.
            Assert.Equal(ErrorCode.ConnectionError, controller.CheckConnection());
        }

        [Fact]
        public void ACatalogExportedFromAnotherGlobalProjectIsRefusedAsTheWrongGlobalProject()
        {
            string catalog = Sample.Catalog("ZA3", "T300_Global", 4);
            // The first export writes a history row with global project 0001.
            Export(SelectAll(Load(Sample.Workspace(), catalog, true)), true, false);
            // The second workspace is identical except that its global project GUID ends in 0009.
            Controller controller = new Controller(new zenOn.Workspace(Sample.ChangedWorkspaceFile(xml => xml.Replace("11111111-0000-0000-0000-000000000001", "11111111-0000-0000-0000-000000000009"))));

            controller.SetConnectionString(Sample.User, Sample.Password, catalog, "localhost", false);
            // The connection itself still succeeds; the mismatch is caught only by
            // CheckGlobalProject.
            Assert.Equal(ErrorCode.Successful, controller.CheckConnection());
            Assert.Equal(ErrorCode.WrongGlobalProject, controller.CheckGlobalProject());
        }

        [Fact]
        public void LoadDataReadsTheWorkspaceIncludingUnloadedProjects()
        {
            // onlyInsert true on an empty catalog; both projects are read, including the one that
            // is not loaded in the workspace.
            Controller controller = Load(Sample.Workspace(), Sample.Catalog("ZA3", "T300_Load", 4), true);

            Assert.Equal(new[] { "Capper", "Filler", "Line 1", "Line 2", "Main meter", "Energy", "Plant" }.OrderBy(n => n), controller.GetMergedEquipments().Values.Select(e => e.Visualname).OrderBy(n => n));
            Assert.Equal(2, controller.GetMergedEventClasses().Count);
            Assert.Equal(2, controller.GetMergedEventGroups().Count);
            Assert.Equal(new[] { "eng1", "op1" }, controller.GetMergedUsers().Keys.OrderBy(k => k));
            Assert.Equal(new[] { "Plant_A", "Plant_B" }, controller.GetMergedProjects().Values.Select(p => p.Reference).OrderBy(n => n));
            // Eight variables across both projects, keyed by project GUID, '_' and PvID.
            Assert.Equal(8, controller.GetMergedVariables().Count);
            // The key "…0001_7" is Plant_A's variable with PvID 7, the one flagged as having a
            // doubled visual name.
            Assert.True(controller.GetMergedVariables()["22222222-0000-0000-0000-000000000001_7"].IsVisualnameDouble);
            // C1 appears here beside A1, A2 and B1.
            Assert.Equal(new[] { "A1", "A2", "B1", "C1" }, controller.GetMergedArchives().Values.Select(a => a.ArchiveShortName).OrderBy(n => n));
            // One efficiency class is read from the workspace.
            Assert.Equal(new[] { "OEE class" }, controller.GetMergedEfficiencyClasses().Values.Select(e => e.Visualname));
        }

        [Fact]
        public void SelectingABasicArchiveSelectsItsFollowUpArchives()
        {
            Controller controller = Load(Sample.Workspace(), Sample.Catalog("ZA3", "T300_Follow", 4), true);
            // Keyed by short name for the lookups below.
            Dictionary<string, ArchiveEntry> archives = controller.GetMergedArchives().Values.ToDictionary(a => a.ArchiveShortName);

            // Ticking A1 marks its follow-up A2 but leaves the unrelated B1 alone.
            controller.UpdateFollowArchiv(archives["A1"], true);

            Assert.True(archives["A2"].IsSelected);
            Assert.False(archives["B1"].IsSelected);
        }

        [Fact]
        public void ExportInsertsTheSelectedObjectsWithTheirLinks()
        {
            string catalog = Sample.Catalog("ZA3", "T300_Export", 4);
            // An only-insert export of everything into an empty catalog, without visual-name
            // updates.
            ListBox log = Export(SelectAll(Load(Sample.Workspace(), catalog, true)), true, false);

            // 40 inserts in total, with no updates, deletes, errors or warnings.
            Assert.Contains("   Insert(s): 40   Update(s): 0   Deleted: 0   Error(s): 0   Warning(s): 0", log.Items.Cast<string>());
            Assert.Equal(7, Count(catalog, "EQUIPMENT"));
            Assert.Equal(8, Count(catalog, "VARIABLE"));
            Assert.Equal(5, Count(catalog, "STATENAME"));
            Assert.Equal(7, Count(catalog, "VARIABLEEQUIPMENT"));
            Assert.Equal(2, Count(catalog, "WATERFALL"));
            // Three EFFICIENCY_CLASS rows result, although only one efficiency class was merged.
            Assert.Equal(3, Count(catalog, "EFFICIENCY_CLASS"));
            Assert.Equal(1, Count(catalog, "EQUIPMENTSHIFT"));
            Assert.Equal(6, Count(catalog, "VARIABLEARCHIV"));
            // Exactly one archive has a parent: A2 under A1.
            Assert.Equal(new object[] { "A2", "A1" }, Sample.Rows("ZA3", catalog, "SELECT a.[REFERENCE], p.[REFERENCE] FROM dbo.[ARCHIV] a, dbo.[ARCHIV] p WHERE a.[PARENT_ID] = p.[ID]").Single());
            Assert.Equal(2, Count(catalog, "SANKEY_OBJECT"));
            // The single history row holds the login user and the workspace's global project.
            Assert.Equal(new object[] { Sample.User, "11111111-0000-0000-0000-000000000001" }, Sample.Rows("ZA3", catalog, "SELECT [USERNAME], [GLOBAL_PROJECT] FROM dbo.[EXPORT_HISTORY]").Single());
        }

        [Fact]
        public void SecondExportUpdatesAndDeletesOrOnlyInserts()
        {
            // an alarm class and a variable renamed, a variable removed, one added
            string changed = Sample.ChangedWorkspaceFile(xml => Regex.Replace(xml, "<Variable Name=\"Line1_Speed_Setpoint\".*?/>", "", RegexOptions.Singleline)
                .Replace("Name=\"Warning\"", "Name=\"Warnings\"").Replace("Name=\"Line1_Counter\"", "Name=\"Line1_Count\"")
                .Replace("<Rema ID=\"1\"", "<Variable Name=\"Line1_Order\" PvID=\"8\" DataType=\"STRING\" IsSimple=\"1\" Tagname=\"Line 1 order\" VisualName=\"Line 1 order\" Meaning=\"\" WaterfallParam=\"\" SystemModelGroup=\"\" />\n<Rema ID=\"1\""));
            // Two catalogs get the same first export, so only-insert and update behaviour can be
            // compared on identical data.
            string onlyInsert = Sample.Catalog("ZA3", "T300_OnlyInsert", 4);
            string update = Sample.Catalog("ZA3", "T300_Update", 4);
            Export(SelectAll(Load(Sample.Workspace(), onlyInsert, true)), true, false);
            Export(SelectAll(Load(Sample.Workspace(), update, true)), true, false);

            List<string[]> renamed;
            // The changed workspace goes into the first catalog with onlyInsert true: new objects
            // are added, while renames and removals are not written.
            Export(SelectAll(Load(new zenOn.Workspace(changed), onlyInsert, true)), true, false);
            // The changed workspace goes into the second catalog with onlyInsert false, and Export
            // is called with updateVisualNames true.
            Controller controller = Load(new zenOn.Workspace(changed), update, false, out renamed);
            ListBox log = Export(SelectAll(controller), false, true);

            // Renames come back in order, the event class before the variable. Each pair holds a
            // type label and a message.
            Assert.Equal(new[] { "Event class |Renamed from 'Warning' to 'Warnings'", "Variable |Renamed from 'Line1_Counter' to 'Line1_Count'" }, renamed.Select(r => string.Join("|", r)));
            // Limited to project ID 1 and sorted by reference so both catalogs can be compared row
            // by row.
            string variables = "SELECT [REFERENCE] FROM dbo.[VARIABLE] WHERE [PROJECT_ID] = 1 ORDER BY [REFERENCE]";
            // The only-insert catalog keeps Line1_Counter and Line1_Speed_Setpoint and gains
            // Line1_Order.
            Assert.Equal(new[] { "Energy_Total", "Line1_Batch", "Line1_Counter", "Line1_Order", "Line1_Running", "Line1_Speed", "Line1_Speed_Setpoint", "Line1_State" }, Sample.Rows("ZA3", onlyInsert, variables).Select(r => r[0]));
            // The updated catalog holds the new name Line1_Count and has lost the setpoint.
            Assert.Equal(new[] { "Energy_Total", "Line1_Batch", "Line1_Count", "Line1_Order", "Line1_Running", "Line1_Speed", "Line1_State" }, Sample.Rows("ZA3", update, variables).Select(r => r[0]));
            // The renamed variable keeps ID 6, its position from the first export, so it was
            // updated in place rather than deleted and inserted again.
            Assert.Equal(6, Sample.Rows("ZA3", update, "SELECT [ID] FROM dbo.[VARIABLE] WHERE [REFERENCE] = 'Line1_Count'").Single()[0]);
            string eventClass = "SELECT [VISUALNAME] FROM dbo.[EVENTCLASS] WHERE [REFERENCE] = '2'";
            // Event class reference '2' keeps the old visual name in the only-insert catalog and
            // takes the new one in the updated catalog.
            Assert.Equal("Warning", Sample.Rows("ZA3", onlyInsert, eventClass).Single()[0]);
            Assert.Equal("Warnings", Sample.Rows("ZA3", update, eventClass).Single()[0]);
            // Each export adds one history row, giving 2.
            Assert.Equal(2, Count(update, "EXPORT_HISTORY"));
            Assert.Contains("       Update: 'Line 1 counter' successfull!", log.Items.Cast<string>());
            Assert.DoesNotContain("       Update: 'Line 1 running' successfull!", log.Items.Cast<string>());
        }

        [Fact]
        public void AnUpdatedVariableKeepsTheDecimalsOfItsHysteresisAndLimits()
        {
            string catalog = Sample.Catalog("ZA3", "T300_Decimals", 4);
            Export(SelectAll(Load(Sample.Workspace(), catalog, true)), true, false);

            zenOn.Workspace changed = new zenOn.Workspace(Sample.ChangedWorkspaceFile(xml => xml.Replace("Tagname=\"Line 1 filling speed\"", "Tagname=\"Filler speed\"")));
            // A second export with onlyInsert false updates the description of Line1_Speed.
            Export(SelectAll(Load(changed, catalog, false)), false, false);

            // SQL float columns come back as double, and the fractional values 0.5 and 100.5
            // survive the update.
            Assert.Equal(new object[] { "Filler speed", 0.5, 0.5, 900.0, 100.5 }, Sample.Rows("ZA3", catalog, "SELECT [DESCRIPTION], [HYSTERESIS_NEG], [HYSTERESIS_POS], [LIMIT1_MAX], [LIMIT2_MIN] FROM dbo.[VARIABLE] WHERE [REFERENCE] = 'Line1_Speed'").Single());
        }

        [Fact]
        public void TwoDeletedVariablesOfOneNameInTwoProjectsAreBothDeleted()
        {
            string catalog = Sample.Catalog("ZA3", "T300_SameName", 4);
            Func<string, string> sameName = xml => xml.Replace("\"Line2_Speed\"", "\"Line1_Batch\"");
            // Load always ticks both projects, so both Line1_Batch variables are exported.
            Export(SelectAll(Load(new zenOn.Workspace(Sample.ChangedWorkspaceFile(sameName)), catalog, true)), true, false);

            // new PvIDs: the rows of both are left over in the catalog
            Controller controller = Load(new zenOn.Workspace(Sample.ChangedWorkspaceFile(xml => sameName(xml).Replace("Line1_Batch\" PvID=\"4\"", "Line1_Batch\" PvID=\"14\"").Replace("Line1_Batch\" PvID=\"1\"", "Line1_Batch\" PvID=\"11\""))), catalog, false);

            // Both leftover rows of the shared name are marked deleted.
            Assert.Equal(new[] { "Line1_Batch", "Line1_Batch" }, controller.GetMergedVariables().Values.Where(v => v.IsDeleted).Select(v => v.Reference));
        }

        [Fact]
        public void SelectionPagesCascadeFilterAndSort()
        {
            string catalog = Sample.Catalog("ZA3", "T300_Pages", 4);

            WithLoadedWizard(catalog, form =>
            {
                // Selecting all projects fills the variables page with 7 rows.
                Sample.Handle(form, "btnProjectsSelectAll_Click");
                ListView variables = Sample.Control<ListView>(form, "lsvVariables");
                Assert.Equal(7, variables.Items.Count);
                // SubItem 4 holds the description; this row is drawn in red.
                Assert.Equal(System.Drawing.Color.Red, variables.Items.Cast<ListViewItem>().Single(i => i.SubItems[4].Text == "Line 1 speed setpoint").ForeColor);

                TreeView tree = Sample.Control<TreeView>(form, "trvEquipment");
                Func<string, TreeNode> node = name => Descendants(tree.Nodes).Single(n => n.Text == name);
                node("Filler").Checked = true;
                Assert.True(node("Line 1").Checked && node("Plant").Checked && !node("Capper").Checked);
                Sample.Control<RadioButton>(form, "rbtnEquipment").Checked = true;
                // The equipment filter shows only the four variables linked to the checked
                // equipment, compared here by SubItem 1.
                Assert.Equal(new[] { "Line 1 running", "Line 1 speed", "Line1_State", "Line 1 counter" }.OrderBy(n => n), variables.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).OrderBy(n => n));
                node("Line 1").Checked = false;
                // Unchecking a parent clears its checked children.
                Assert.False(node("Filler").Checked);

                Sample.Control<RadioButton>(form, "rbtnShowAll").Checked = true;
                Sample.Control<TextBox>(form, "txtSearchBox").Text = "Line 1 s";
                Assert.Equal(new[] { "Line 1 speed", "Line 1 speed" }, variables.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));

                Sample.Control<TextBox>(form, "txtSearchBox").Text = "";
                Sample.Control<TabControl>(form, "tabMenu").SelectedIndex = 8;
                Sample.Handle(form, "lsvVariables_ColumnClick", new ColumnClickEventArgs(4));
                Assert.Equal("Line 1 batch", variables.Items[0].SubItems[4].Text);
                Sample.Handle(form, "lsvVariables_ColumnClick", new ColumnClickEventArgs(4));
                Assert.Equal("Total energy", variables.Items[0].SubItems[4].Text);

                Sample.Control<TabControl>(form, "tabMenu").SelectedIndex = 6;
                ListView projects = Sample.Control<ListView>(form, "lsvProjects");
                projects.Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == "Plant_A").Selected = true;
                Sample.Control<TextBox>(form, "txtProjectServer").Text = "SRV9";
                // Pressing Enter in the server box writes its text into SubItem 3 of the selected
                // project row.
                Sample.Handle(form, "txtProjectServer_KeyPress", new KeyPressEventArgs('\r'));
                Assert.Equal("SRV9", projects.Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == "Plant_A").SubItems[3].Text);

                Sample.Handle(form, "btnVariableSelectAll_Click");
                // Select all and deselect all set IsSelected on the VariableEntry held in each
                // row's Tag.
                Assert.All(variables.Items.Cast<ListViewItem>(), i => Assert.True(((VariableEntry)i.Tag).IsSelected));
                Sample.Handle(form, "btnVariableDeselectAll_Click");
                Assert.All(variables.Items.Cast<ListViewItem>(), i => Assert.False(((VariableEntry)i.Tag).IsSelected));
            });
        }

        [Fact]
        public void FinishPageShowsTheLogAndCtrlCCopiesIt()
        {
            string catalog = Sample.Catalog("ZA3", "T300_Finish", 4);

            WithLoadedWizard(catalog, form =>
            {
                Sample.Handle(form, "btnUserSelectAll_Click");
                // Finish exports with only the users selected and fills lsbFinish with the log.
                Sample.Handle(form, "btnFinish_Click");
                ListBox log = Sample.Control<ListBox>(form, "lsbFinish");
                Assert.Contains("       Insert: 'eng1' successfull!", log.Items.Cast<string>());

                log.SetSelected(log.Items.IndexOf("       Insert: 'op1' successfull!"), true);
                // Ctrl+C copies the selected log line with a trailing CRLF to the clipboard.
                Sample.Handle(form, "lsbFinish_KeyDown", new KeyEventArgs(Keys.Control | Keys.C));
                Assert.Equal("       Insert: 'op1' successfull!\r\n", Clipboard.GetText());
            });
            // Both users reached the USER table.
            Assert.Equal(2, Count(catalog, "USER"));
        }

        [Fact]
        public void SettingsAreSavedAndShownAtTheNextStart()
        {
            Controller controller = new Controller(Sample.Workspace());
            controller.SetConnectionString("analyst", "secret", "ZA_OTHER", "dbhost", false);
            // (false, false) stores an empty password, which the next Controller reads back as "".
            controller.SaveUserSettings(false, false);

            Controller next = new Controller(Sample.Workspace());
            Assert.Equal(new object[] { "dbhost", "ZA_OTHER", "analyst", "", false, false },
                new object[] { next.GetSettingDBHost, next.GetSettingDBName, next.GetSettingDBUser, next.GetSettingDBPassword, next.GetSettingIsWindows, next.GetSettingOnlyInsertAllowed });

            // A first argument of true keeps the password for the next start.
            controller.SaveUserSettings(true, true);
            Assert.Equal("secret", new Controller(Sample.Workspace()).GetSettingDBPassword);
        }

        /// <summary>
        /// For callers that do not need the list of renames.
        /// </summary>
        private static Controller Load(zenOn.IZenWorkspace workspace, string catalog, bool onlyInsert)
        {
            List<string[]> renamed;
            return Load(workspace, catalog, onlyInsert, out renamed);
        }

        /// <summary>Load data as the form's "Load data" button does it.</summary>
        private static Controller Load(zenOn.IZenWorkspace workspace, string catalog, bool onlyInsert, out List<string[]> renamed)
        {
            Controller controller = new Controller(workspace);
            controller.SetConnectionString(Sample.User, Sample.Password, catalog, "localhost", false);
            Assert.Equal(ErrorCode.Successful, controller.CheckConnection());
            // NoneEntries is accepted for an empty history and Successful for a matching one.
            Assert.Contains(controller.CheckGlobalProject(), new[] { ErrorCode.Successful, ErrorCode.NoneEntries });
            controller.SetCheckedProjects(new List<string> { "Plant_A", "Plant_B" });
            controller.LoadDataFromDB_PartOne();
            controller.LoadDataFromDB_PartTwo();
            controller.LoadDataFromWorkspace_PartOne();
            controller.LoadProjectsFromWorkspace();
            // Efficiency classes are loaded before variables and archives, following the button's
            // order.
            controller.LoadEfficiencyClassesFromWorkspace();
            controller.LoadVariablesFromWorkspace();
            controller.LoadArchivesFromWorkspace();
            bool merged;
            controller.MergeData(out renamed, out merged, onlyInsert);
            controller.LoadSankeysFromWorkspace();
            return controller;
        }

        /// <summary>Selects everything as each page's "Select all" does.</summary>
        private static Controller SelectAll(Controller controller)
        {
            // Like the 2.20 helper, but efficiency classes are included too.
            IEnumerable<Entry> all = controller.GetMergedEquipments().Values.Cast<Entry>().Concat(controller.GetMergedEventClasses().Values)
                .Concat(controller.GetMergedEventGroups().Values).Concat(controller.GetMergedUsers().Values).Concat(controller.GetMergedProjects().Values)
                .Concat(controller.GetMergedVariables().Values).Concat(controller.GetMergedEfficiencyClasses().Values);
            foreach (Entry entry in all)
            {
                entry.IsSelected = true;
            }
            // Base archives are ticked directly, and their follow-ups are selected through
            // UpdateFollowArchiv.
            foreach (ArchiveEntry archive in controller.GetMergedArchives().Values.Where(a => a.SourceShortName == ""))
            {
                archive.IsSelected = true;
                controller.UpdateFollowArchiv(archive, true);
            }
            return controller;
        }

        /// <summary>Opens the wizard from the add-in, fills in the Settings page and clicks "Load data" before the check.</summary>
        private static void WithLoadedWizard(string catalog, Action<Form> check)
        {
            MyWorkspace addIn = new MyWorkspace();
            addIn.Initialize(Sample.Workspace());
            Sample.WithWizard(() => addIn.StartWizard("WorkspaceAddin.Wizard_Export300"), form =>
            {
                // Fills the Settings page with the test login and the catalog, then runs the Load
                // data handler so that the check sees filled pages.
                Sample.Control<ComboBox>(form, "cboAuthentication").SelectedIndex = 1;
                Sample.Control<TextBox>(form, "txtDBHost").Text = "localhost";
                Sample.Control<TextBox>(form, "txtUserName").Text = Sample.User;
                Sample.Control<TextBox>(form, "txtPassword").Text = Sample.Password;
                Sample.Control<TextBox>(form, "txtDBName").Text = catalog;
                Sample.Handle(form, "btnLoadData_Click");
                check(form);
            });
        }

        private static IEnumerable<TreeNode> Descendants(TreeNodeCollection nodes)
        {
            // Flattens the tree depth-first, listing each node before its children.
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Descendants(n.Nodes)));
        }

        private static ListBox Export(Controller controller, bool onlyInsert, bool updateVisualNames)
        {
            ListBox log = new ListBox();
            ProgressBar progress = new ProgressBar();
            // ExportData must report success. The log lines are left in the returned ListBox.
            Assert.True(controller.ExportData(ref log, ref progress, onlyInsert, updateVisualNames));
            return log;
        }

        private static int Count(string catalog, string table)
        {
            // The table name goes into the brackets, and COUNT(*) comes back as an int.
            return (int)Sample.Rows("ZA3", catalog, "SELECT COUNT(*) FROM dbo.[" + table + "]").Single()[0];
        }
    }
}
