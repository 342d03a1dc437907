namespace WorkspaceAddin
{
    partial class Wizard_Export
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Wizard_Export));
            this.tabMenu = new System.Windows.Forms.TabControl();
            this.tabWelcome = new System.Windows.Forms.TabPage();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tabGeneralSettings = new System.Windows.Forms.TabPage();
            this.groupBox14 = new System.Windows.Forms.GroupBox();
            this.lsvCheckProjects = new System.Windows.Forms.ListView();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.chkPreselectDB = new System.Windows.Forms.CheckBox();
            this.chkOnlyInsert = new System.Windows.Forms.CheckBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.lblLoadInformation = new System.Windows.Forms.Label();
            this.pgbLoadData = new System.Windows.Forms.ProgressBar();
            this.btnLoadData = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cboAuthentication = new System.Windows.Forms.ComboBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.txtDBInstance = new System.Windows.Forms.TextBox();
            this.txtDBName = new System.Windows.Forms.TextBox();
            this.txtDBHost = new System.Windows.Forms.TextBox();
            this.chkRememberPassword = new System.Windows.Forms.CheckBox();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label27 = new System.Windows.Forms.Label();
            this.lblDataCollection = new System.Windows.Forms.Label();
            this.tabEquipmentModel = new System.Windows.Forms.TabPage();
            this.btnEqDeselectAll = new System.Windows.Forms.Button();
            this.btnEqSelectAll = new System.Windows.Forms.Button();
            this.cboEquipmentRoot = new System.Windows.Forms.ComboBox();
            this.trvEquipment = new System.Windows.Forms.TreeView();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.label28 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.tabEventClasses = new System.Windows.Forms.TabPage();
            this.btnEventClassesDeselectAll = new System.Windows.Forms.Button();
            this.btnEventClassesSelectAll = new System.Windows.Forms.Button();
            this.lsvEventClasses = new System.Windows.Forms.ListView();
            this.cluNameAnalyzer = new System.Windows.Forms.ColumnHeader();
            this.cluNameGlobal = new System.Windows.Forms.ColumnHeader();
            this.cluDescription = new System.Windows.Forms.ColumnHeader();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.label29 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.tabEventGroups = new System.Windows.Forms.TabPage();
            this.btnEventGroupsDeselectAll = new System.Windows.Forms.Button();
            this.btnEventGroupsSelectAll = new System.Windows.Forms.Button();
            this.lsvEventGroups = new System.Windows.Forms.ListView();
            this.cluGroupNameAnalyzer = new System.Windows.Forms.ColumnHeader();
            this.cluGroupNameGlobal = new System.Windows.Forms.ColumnHeader();
            this.cluGroupDescription = new System.Windows.Forms.ColumnHeader();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.label30 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.tabUsers = new System.Windows.Forms.TabPage();
            this.btnUserDeselectAll = new System.Windows.Forms.Button();
            this.btnUserSelectAll = new System.Windows.Forms.Button();
            this.lsvUsers = new System.Windows.Forms.ListView();
            this.cluUsersAnalyzer = new System.Windows.Forms.ColumnHeader();
            this.cluUserGlobal = new System.Windows.Forms.ColumnHeader();
            this.cluUserDescription = new System.Windows.Forms.ColumnHeader();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.label31 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.tabProjects = new System.Windows.Forms.TabPage();
            this.label25 = new System.Windows.Forms.Label();
            this.txtProjectStandby = new System.Windows.Forms.TextBox();
            this.label26 = new System.Windows.Forms.Label();
            this.txtProjectServer = new System.Windows.Forms.TextBox();
            this.btnProjectsSelectAll = new System.Windows.Forms.Button();
            this.lsvProjects = new System.Windows.Forms.ListView();
            this.cluProjectAnalyzer = new System.Windows.Forms.ColumnHeader();
            this.cluProjectWS = new System.Windows.Forms.ColumnHeader();
            this.cluProjectDescription = new System.Windows.Forms.ColumnHeader();
            this.cluProjectServer = new System.Windows.Forms.ColumnHeader();
            this.cluProjectSB = new System.Windows.Forms.ColumnHeader();
            this.btnProjectsDeselectAll = new System.Windows.Forms.Button();
            this.groupBox9 = new System.Windows.Forms.GroupBox();
            this.label32 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.tapHistorians = new System.Windows.Forms.TabPage();
            this.btnArchiveSelectAll = new System.Windows.Forms.Button();
            this.lsvArchives = new System.Windows.Forms.ListView();
            this.cluArchiveVisualName = new System.Windows.Forms.ColumnHeader();
            this.cluArchiveLongName = new System.Windows.Forms.ColumnHeader();
            this.cluArchiveShortName = new System.Windows.Forms.ColumnHeader();
            this.cluArchiveDescription = new System.Windows.Forms.ColumnHeader();
            this.btnArchiveDeselectAll = new System.Windows.Forms.Button();
            this.groupBox12 = new System.Windows.Forms.GroupBox();
            this.label33 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.tabVariables = new System.Windows.Forms.TabPage();
            this.groupBox13 = new System.Windows.Forms.GroupBox();
            this.rbtnUnchecked = new System.Windows.Forms.RadioButton();
            this.rbtnChecked = new System.Windows.Forms.RadioButton();
            this.rbtnAll = new System.Windows.Forms.RadioButton();
            this.txtSearchBox = new System.Windows.Forms.TextBox();
            this.btnVariableDeselectAll = new System.Windows.Forms.Button();
            this.btnVariableSelectAll = new System.Windows.Forms.Button();
            this.lsvVariables = new System.Windows.Forms.ListView();
            this.cluVariableAnalyzer = new System.Windows.Forms.ColumnHeader();
            this.cluVariableDB = new System.Windows.Forms.ColumnHeader();
            this.cluVariableMeaning = new System.Windows.Forms.ColumnHeader();
            this.cluVariableRescourcesLabel = new System.Windows.Forms.ColumnHeader();
            this.cluVariablesDescription = new System.Windows.Forms.ColumnHeader();
            this.groupBox10 = new System.Windows.Forms.GroupBox();
            this.label34 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.groupBox11 = new System.Windows.Forms.GroupBox();
            this.rbtnShowAll = new System.Windows.Forms.RadioButton();
            this.rbtnHistorians = new System.Windows.Forms.RadioButton();
            this.rbtnEquipment = new System.Windows.Forms.RadioButton();
            this.tabFinish = new System.Windows.Forms.TabPage();
            this.pgbFinish = new System.Windows.Forms.ProgressBar();
            this.lsbFinish = new System.Windows.Forms.ListBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnFinish = new System.Windows.Forms.Button();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.picZenon = new System.Windows.Forms.PictureBox();
            this.picOEM = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tabMenu.SuspendLayout();
            this.tabWelcome.SuspendLayout();
            this.tabGeneralSettings.SuspendLayout();
            this.groupBox14.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabEquipmentModel.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.tabEventClasses.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.tabEventGroups.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.tabUsers.SuspendLayout();
            this.groupBox8.SuspendLayout();
            this.tabProjects.SuspendLayout();
            this.groupBox9.SuspendLayout();
            this.tapHistorians.SuspendLayout();
            this.groupBox12.SuspendLayout();
            this.tabVariables.SuspendLayout();
            this.groupBox13.SuspendLayout();
            this.groupBox10.SuspendLayout();
            this.groupBox11.SuspendLayout();
            this.tabFinish.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picZenon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picOEM)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabMenu
            // 
            this.tabMenu.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabMenu.Controls.Add(this.tabWelcome);
            this.tabMenu.Controls.Add(this.tabGeneralSettings);
            this.tabMenu.Controls.Add(this.tabEquipmentModel);
            this.tabMenu.Controls.Add(this.tabEventClasses);
            this.tabMenu.Controls.Add(this.tabEventGroups);
            this.tabMenu.Controls.Add(this.tabUsers);
            this.tabMenu.Controls.Add(this.tabProjects);
            this.tabMenu.Controls.Add(this.tapHistorians);
            this.tabMenu.Controls.Add(this.tabVariables);
            this.tabMenu.Controls.Add(this.tabFinish);
            this.tabMenu.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabMenu.HotTrack = true;
            this.tabMenu.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.tabMenu.ItemSize = new System.Drawing.Size(240, 30);
            this.tabMenu.Location = new System.Drawing.Point(0, 80);
            this.tabMenu.Margin = new System.Windows.Forms.Padding(0);
            this.tabMenu.Multiline = true;
            this.tabMenu.Name = "tabMenu";
            this.tabMenu.Padding = new System.Drawing.Point(6, 6);
            this.tabMenu.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.tabMenu.SelectedIndex = 0;
            this.tabMenu.Size = new System.Drawing.Size(764, 547);
            this.tabMenu.SizeMode = System.Windows.Forms.TabSizeMode.FillToRight;
            this.tabMenu.TabIndex = 0;
            this.tabMenu.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabMenu_Selecting);
            this.tabMenu.SizeChanged += new System.EventHandler(this.tabMenu_SizeChanged);
            // 
            // tabWelcome
            // 
            this.tabWelcome.BackColor = System.Drawing.Color.White;
            this.tabWelcome.Controls.Add(this.label13);
            this.tabWelcome.Controls.Add(this.label12);
            this.tabWelcome.Controls.Add(this.label11);
            this.tabWelcome.Controls.Add(this.label10);
            this.tabWelcome.Controls.Add(this.label9);
            this.tabWelcome.Controls.Add(this.label8);
            this.tabWelcome.Controls.Add(this.label6);
            this.tabWelcome.Controls.Add(this.label3);
            this.tabWelcome.Controls.Add(this.label2);
            this.tabWelcome.Controls.Add(this.label1);
            this.tabWelcome.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabWelcome.Location = new System.Drawing.Point(4, 34);
            this.tabWelcome.Margin = new System.Windows.Forms.Padding(0);
            this.tabWelcome.Name = "tabWelcome";
            this.tabWelcome.Size = new System.Drawing.Size(756, 509);
            this.tabWelcome.TabIndex = 0;
            this.tabWelcome.Text = "Welcome";
            this.tabWelcome.UseVisualStyleBackColor = true;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label13.Location = new System.Drawing.Point(48, 421);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(72, 16);
            this.label13.TabIndex = 10;
            this.label13.Text = "Variables";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label12.Location = new System.Drawing.Point(48, 381);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(70, 16);
            this.label12.TabIndex = 9;
            this.label12.Text = "Archives";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label11.Location = new System.Drawing.Point(48, 341);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(66, 16);
            this.label11.TabIndex = 8;
            this.label11.Text = "Projects";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new System.Drawing.Point(48, 301);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(49, 16);
            this.label10.TabIndex = 7;
            this.label10.Text = "Users";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new System.Drawing.Point(48, 261);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(146, 16);
            this.label9.TabIndex = 6;
            this.label9.Text = "Alarm/event groups";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(48, 221);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(149, 16);
            this.label8.TabIndex = 5;
            this.label8.Text = "Alarm/event classes";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(48, 180);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(137, 16);
            this.label6.TabIndex = 4;
            this.label6.Text = "Equipment groups";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(12, 138);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(350, 16);
            this.label3.TabIndex = 2;
            this.label3.Text = "The following metadata can be selected for the export:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(12, 68);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(571, 48);
            this.label2.TabIndex = 1;
            this.label2.Text = resources.GetString("label2.Text");
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(10, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(533, 27);
            this.label1.TabIndex = 0;
            this.label1.Text = "Welcome to the Export Wizard for Analyzer 2.20!";
            // 
            // tabGeneralSettings
            // 
            this.tabGeneralSettings.BackColor = System.Drawing.Color.White;
            this.tabGeneralSettings.Controls.Add(this.groupBox14);
            this.tabGeneralSettings.Controls.Add(this.groupBox3);
            this.tabGeneralSettings.Controls.Add(this.groupBox4);
            this.tabGeneralSettings.Controls.Add(this.groupBox2);
            this.tabGeneralSettings.Controls.Add(this.groupBox1);
            this.tabGeneralSettings.Location = new System.Drawing.Point(4, 34);
            this.tabGeneralSettings.Name = "tabGeneralSettings";
            this.tabGeneralSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tabGeneralSettings.Size = new System.Drawing.Size(756, 509);
            this.tabGeneralSettings.TabIndex = 1;
            this.tabGeneralSettings.Text = "Settings";
            this.tabGeneralSettings.UseVisualStyleBackColor = true;
            // 
            // groupBox14
            // 
            this.groupBox14.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox14.Controls.Add(this.lsvCheckProjects);
            this.groupBox14.Location = new System.Drawing.Point(8, 263);
            this.groupBox14.Name = "groupBox14";
            this.groupBox14.Size = new System.Drawing.Size(243, 242);
            this.groupBox14.TabIndex = 22;
            this.groupBox14.TabStop = false;
            this.groupBox14.Text = "Projects";
            // 
            // lsvCheckProjects
            // 
            this.lsvCheckProjects.CheckBoxes = true;
            this.lsvCheckProjects.Location = new System.Drawing.Point(6, 24);
            this.lsvCheckProjects.Name = "lsvCheckProjects";
            this.lsvCheckProjects.Size = new System.Drawing.Size(231, 212);
            this.lsvCheckProjects.TabIndex = 0;
            this.lsvCheckProjects.UseCompatibleStateImageBehavior = false;
            this.lsvCheckProjects.View = System.Windows.Forms.View.List;
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.chkPreselectDB);
            this.groupBox3.Controls.Add(this.chkOnlyInsert);
            this.groupBox3.Location = new System.Drawing.Point(258, 261);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(488, 114);
            this.groupBox3.TabIndex = 20;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Options";
            // 
            // chkPreselectDB
            // 
            this.chkPreselectDB.Location = new System.Drawing.Point(10, 68);
            this.chkPreselectDB.MinimumSize = new System.Drawing.Size(390, 0);
            this.chkPreselectDB.Name = "chkPreselectDB";
            this.chkPreselectDB.Size = new System.Drawing.Size(390, 21);
            this.chkPreselectDB.TabIndex = 10;
            this.chkPreselectDB.Text = "Preselect existing Analyzer database content";
            this.chkPreselectDB.UseVisualStyleBackColor = true;
            // 
            // chkOnlyInsert
            // 
            this.chkOnlyInsert.Location = new System.Drawing.Point(10, 33);
            this.chkOnlyInsert.MinimumSize = new System.Drawing.Size(390, 0);
            this.chkOnlyInsert.Name = "chkOnlyInsert";
            this.chkOnlyInsert.Size = new System.Drawing.Size(390, 21);
            this.chkOnlyInsert.TabIndex = 9;
            this.chkOnlyInsert.Text = "Keep the existing data in the Analyzer database";
            this.chkOnlyInsert.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox4.Controls.Add(this.lblLoadInformation);
            this.groupBox4.Controls.Add(this.pgbLoadData);
            this.groupBox4.Controls.Add(this.btnLoadData);
            this.groupBox4.Location = new System.Drawing.Point(257, 381);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(489, 123);
            this.groupBox4.TabIndex = 3;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Load Data";
            // 
            // lblLoadInformation
            // 
            this.lblLoadInformation.Location = new System.Drawing.Point(8, 69);
            this.lblLoadInformation.Name = "lblLoadInformation";
            this.lblLoadInformation.Size = new System.Drawing.Size(342, 45);
            this.lblLoadInformation.TabIndex = 2;
            this.lblLoadInformation.Text = "label24";
            this.lblLoadInformation.Visible = false;
            // 
            // pgbLoadData
            // 
            this.pgbLoadData.Location = new System.Drawing.Point(6, 22);
            this.pgbLoadData.Maximum = 101;
            this.pgbLoadData.Name = "pgbLoadData";
            this.pgbLoadData.Size = new System.Drawing.Size(475, 32);
            this.pgbLoadData.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.pgbLoadData.TabIndex = 1;
            this.pgbLoadData.Visible = false;
            // 
            // btnLoadData
            // 
            this.btnLoadData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLoadData.Location = new System.Drawing.Point(358, 69);
            this.btnLoadData.Name = "btnLoadData";
            this.btnLoadData.Size = new System.Drawing.Size(125, 36);
            this.btnLoadData.TabIndex = 11;
            this.btnLoadData.Text = "Load data";
            this.btnLoadData.UseVisualStyleBackColor = true;
            this.btnLoadData.Click += new System.EventHandler(this.btnLoadData_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.cboAuthentication);
            this.groupBox2.Controls.Add(this.txtPassword);
            this.groupBox2.Controls.Add(this.txtUserName);
            this.groupBox2.Controls.Add(this.txtDBInstance);
            this.groupBox2.Controls.Add(this.txtDBName);
            this.groupBox2.Controls.Add(this.txtDBHost);
            this.groupBox2.Controls.Add(this.chkRememberPassword);
            this.groupBox2.Controls.Add(this.label17);
            this.groupBox2.Controls.Add(this.label16);
            this.groupBox2.Controls.Add(this.label15);
            this.groupBox2.Controls.Add(this.label14);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Location = new System.Drawing.Point(221, 7);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(525, 248);
            this.groupBox2.TabIndex = 21;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Database settings";
            // 
            // cboAuthentication
            // 
            this.cboAuthentication.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAuthentication.FormattingEnabled = true;
            this.cboAuthentication.Items.AddRange(new object[] {
            "Windows Authentication",
            "SQL Server Authentication"});
            this.cboAuthentication.Location = new System.Drawing.Point(186, 116);
            this.cboAuthentication.MaxDropDownItems = 2;
            this.cboAuthentication.Name = "cboAuthentication";
            this.cboAuthentication.Size = new System.Drawing.Size(331, 24);
            this.cboAuthentication.TabIndex = 4;
            this.cboAuthentication.SelectedIndexChanged += new System.EventHandler(this.cboAuthentication_SelectedIndexChanged);
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(186, 178);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(331, 23);
            this.txtPassword.TabIndex = 6;
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(186, 147);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(331, 23);
            this.txtUserName.TabIndex = 5;
            // 
            // txtDBInstance
            // 
            this.txtDBInstance.Location = new System.Drawing.Point(186, 57);
            this.txtDBInstance.Name = "txtDBInstance";
            this.txtDBInstance.Size = new System.Drawing.Size(331, 23);
            this.txtDBInstance.TabIndex = 2;
            // 
            // txtDBName
            // 
            this.txtDBName.Location = new System.Drawing.Point(186, 87);
            this.txtDBName.Name = "txtDBName";
            this.txtDBName.Size = new System.Drawing.Size(331, 23);
            this.txtDBName.TabIndex = 3;
            // 
            // txtDBHost
            // 
            this.txtDBHost.Location = new System.Drawing.Point(186, 27);
            this.txtDBHost.Name = "txtDBHost";
            this.txtDBHost.Size = new System.Drawing.Size(331, 23);
            this.txtDBHost.TabIndex = 1;
            // 
            // chkRememberPassword
            // 
            this.chkRememberPassword.AutoSize = true;
            this.chkRememberPassword.Location = new System.Drawing.Point(186, 207);
            this.chkRememberPassword.Name = "chkRememberPassword";
            this.chkRememberPassword.Size = new System.Drawing.Size(160, 21);
            this.chkRememberPassword.TabIndex = 7;
            this.chkRememberPassword.Text = "Remember password";
            this.chkRememberPassword.UseVisualStyleBackColor = true;
            this.chkRememberPassword.CheckedChanged += new System.EventHandler(this.chkRememberPassword_CheckedChanged);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(107, 181);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(73, 17);
            this.label17.TabIndex = 5;
            this.label17.Text = "Password:";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(99, 150);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(81, 17);
            this.label16.TabIndex = 4;
            this.label16.Text = "User name:";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(78, 119);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(102, 17);
            this.label15.TabIndex = 3;
            this.label15.Text = "Authentication:";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(92, 60);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(88, 17);
            this.label14.TabIndex = 2;
            this.label14.Text = "DB instance:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(107, 90);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(70, 17);
            this.label7.TabIndex = 1;
            this.label7.Text = "DB name:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(118, 30);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(62, 17);
            this.label5.TabIndex = 0;
            this.label5.Text = "DB host:";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox1.Controls.Add(this.label27);
            this.groupBox1.Controls.Add(this.lblDataCollection);
            this.groupBox1.Location = new System.Drawing.Point(5, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(209, 251);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Settings";
            // 
            // label27
            // 
            this.label27.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label27.Location = new System.Drawing.Point(7, 40);
            this.label27.Margin = new System.Windows.Forms.Padding(0);
            this.label27.MaximumSize = new System.Drawing.Size(190, 300);
            this.label27.MinimumSize = new System.Drawing.Size(180, 100);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(190, 160);
            this.label27.TabIndex = 23;
            this.label27.Text = "Please check the database settings and options.\r\n\r\nIn order to continue load the data into the Analyzer Export Wizard by clicking on the \"Load data\" button.";
            // 
            // lblDataCollection
            // 
            this.lblDataCollection.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.lblDataCollection.Location = new System.Drawing.Point(12, 21);
            this.lblDataCollection.Margin = new System.Windows.Forms.Padding(0);
            this.lblDataCollection.MaximumSize = new System.Drawing.Size(270, 0);
            this.lblDataCollection.Name = "lblDataCollection";
            this.lblDataCollection.Size = new System.Drawing.Size(185, 0);
            this.lblDataCollection.TabIndex = 1;
            this.lblDataCollection.Text = "Please select the desired sources whose data should be collected.\r\n\r\nThen go to the text stage.\r\n\r\nThe detailed filter will be presented later...";
            // 
            // tabEquipmentModel
            // 
            this.tabEquipmentModel.Controls.Add(this.btnEqDeselectAll);
            this.tabEquipmentModel.Controls.Add(this.btnEqSelectAll);
            this.tabEquipmentModel.Controls.Add(this.cboEquipmentRoot);
            this.tabEquipmentModel.Controls.Add(this.trvEquipment);
            this.tabEquipmentModel.Controls.Add(this.groupBox5);
            this.tabEquipmentModel.Location = new System.Drawing.Point(4, 34);
            this.tabEquipmentModel.Name = "tabEquipmentModel";
            this.tabEquipmentModel.Size = new System.Drawing.Size(756, 509);
            this.tabEquipmentModel.TabIndex = 3;
            this.tabEquipmentModel.Text = "Equipment models";
            this.tabEquipmentModel.UseVisualStyleBackColor = true;
            // 
            // btnEqDeselectAll
            // 
            this.btnEqDeselectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEqDeselectAll.Enabled = false;
            this.btnEqDeselectAll.Location = new System.Drawing.Point(653, 476);
            this.btnEqDeselectAll.Name = "btnEqDeselectAll";
            this.btnEqDeselectAll.Size = new System.Drawing.Size(90, 30);
            this.btnEqDeselectAll.TabIndex = 4;
            this.btnEqDeselectAll.Text = "Deselect all";
            this.btnEqDeselectAll.UseVisualStyleBackColor = true;
            this.btnEqDeselectAll.Click += new System.EventHandler(this.btnEqDeselectAll_Click);
            // 
            // btnEqSelectAll
            // 
            this.btnEqSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEqSelectAll.Enabled = false;
            this.btnEqSelectAll.Location = new System.Drawing.Point(553, 476);
            this.btnEqSelectAll.Name = "btnEqSelectAll";
            this.btnEqSelectAll.Size = new System.Drawing.Size(90, 30);
            this.btnEqSelectAll.TabIndex = 3;
            this.btnEqSelectAll.Text = "Select all";
            this.btnEqSelectAll.UseVisualStyleBackColor = true;
            this.btnEqSelectAll.Click += new System.EventHandler(this.btnEqSelectAll_Click);
            // 
            // cboEquipmentRoot
            // 
            this.cboEquipmentRoot.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cboEquipmentRoot.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboEquipmentRoot.FormattingEnabled = true;
            this.cboEquipmentRoot.Location = new System.Drawing.Point(221, 14);
            this.cboEquipmentRoot.Name = "cboEquipmentRoot";
            this.cboEquipmentRoot.Size = new System.Drawing.Size(522, 24);
            this.cboEquipmentRoot.TabIndex = 1;
            this.cboEquipmentRoot.SelectedIndexChanged += new System.EventHandler(this.cboEquipmentRoot_SelectedIndexChanged);
            // 
            // trvEquipment
            // 
            this.trvEquipment.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.trvEquipment.CheckBoxes = true;
            this.trvEquipment.FullRowSelect = true;
            this.trvEquipment.Location = new System.Drawing.Point(221, 44);
            this.trvEquipment.Name = "trvEquipment";
            this.trvEquipment.PathSeparator = ";";
            this.trvEquipment.Size = new System.Drawing.Size(522, 426);
            this.trvEquipment.TabIndex = 2;
            this.trvEquipment.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.trvEquipment_AfterCheck);
            // 
            // groupBox5
            // 
            this.groupBox5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox5.Controls.Add(this.label28);
            this.groupBox5.Controls.Add(this.label18);
            this.groupBox5.Location = new System.Drawing.Point(5, 5);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(209, 496);
            this.groupBox5.TabIndex = 1;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Equipment models";
            // 
            // label28
            // 
            this.label28.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label28.Location = new System.Drawing.Point(7, 40);
            this.label28.Margin = new System.Windows.Forms.Padding(0);
            this.label28.MaximumSize = new System.Drawing.Size(190, 300);
            this.label28.MinimumSize = new System.Drawing.Size(180, 300);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(190, 300);
            this.label28.TabIndex = 5;
            this.label28.Text = "Please select the equipment model and the equipment groups to be exported.\r\n";
            // 
            // label18
            // 
            this.label18.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.label18.Location = new System.Drawing.Point(3, 39);
            this.label18.Margin = new System.Windows.Forms.Padding(0);
            this.label18.MaximumSize = new System.Drawing.Size(270, 0);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(185, 0);
            this.label18.TabIndex = 2;
            this.label18.Text = "Please select the equipment modeling nodes which should be exported.\r\n";
            // 
            // tabEventClasses
            // 
            this.tabEventClasses.Controls.Add(this.btnEventClassesDeselectAll);
            this.tabEventClasses.Controls.Add(this.btnEventClassesSelectAll);
            this.tabEventClasses.Controls.Add(this.lsvEventClasses);
            this.tabEventClasses.Controls.Add(this.groupBox6);
            this.tabEventClasses.Location = new System.Drawing.Point(4, 34);
            this.tabEventClasses.Name = "tabEventClasses";
            this.tabEventClasses.Size = new System.Drawing.Size(756, 509);
            this.tabEventClasses.TabIndex = 4;
            this.tabEventClasses.Text = "Event classes";
            this.tabEventClasses.UseVisualStyleBackColor = true;
            // 
            // btnEventClassesDeselectAll
            // 
            this.btnEventClassesDeselectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEventClassesDeselectAll.Enabled = false;
            this.btnEventClassesDeselectAll.Location = new System.Drawing.Point(653, 476);
            this.btnEventClassesDeselectAll.Name = "btnEventClassesDeselectAll";
            this.btnEventClassesDeselectAll.Size = new System.Drawing.Size(90, 30);
            this.btnEventClassesDeselectAll.TabIndex = 3;
            this.btnEventClassesDeselectAll.Text = "Deselect all";
            this.btnEventClassesDeselectAll.UseVisualStyleBackColor = true;
            this.btnEventClassesDeselectAll.Click += new System.EventHandler(this.btnEventClassesDeselectAll_Click);
            // 
            // btnEventClassesSelectAll
            // 
            this.btnEventClassesSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEventClassesSelectAll.Enabled = false;
            this.btnEventClassesSelectAll.Location = new System.Drawing.Point(553, 476);
            this.btnEventClassesSelectAll.Name = "btnEventClassesSelectAll";
            this.btnEventClassesSelectAll.Size = new System.Drawing.Size(90, 30);
            this.btnEventClassesSelectAll.TabIndex = 2;
            this.btnEventClassesSelectAll.Text = "Select all";
            this.btnEventClassesSelectAll.UseVisualStyleBackColor = true;
            this.btnEventClassesSelectAll.Click += new System.EventHandler(this.btnEventClassesSelectAll_Click);
            // 
            // lsvEventClasses
            // 
            this.lsvEventClasses.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lsvEventClasses.CheckBoxes = true;
            this.lsvEventClasses.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.cluNameAnalyzer,
            this.cluNameGlobal,
            this.cluDescription});
            this.lsvEventClasses.FullRowSelect = true;
            this.lsvEventClasses.GridLines = true;
            this.lsvEventClasses.HideSelection = false;
            this.lsvEventClasses.Location = new System.Drawing.Point(221, 16);
            this.lsvEventClasses.Name = "lsvEventClasses";
            this.lsvEventClasses.Size = new System.Drawing.Size(522, 456);
            this.lsvEventClasses.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lsvEventClasses.TabIndex = 1;
            this.lsvEventClasses.UseCompatibleStateImageBehavior = false;
            this.lsvEventClasses.View = System.Windows.Forms.View.Details;
            this.lsvEventClasses.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lsvEventClasses_ColumnClick);
            this.lsvEventClasses.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lsvEventClasses_ItemChecked);
            // 
            // cluNameAnalyzer
            // 
            this.cluNameAnalyzer.Text = "Name (Analyzer)";
            this.cluNameAnalyzer.Width = 180;
            // 
            // cluNameGlobal
            // 
            this.cluNameGlobal.Text = "Name (Global project)";
            this.cluNameGlobal.Width = 180;
            // 
            // cluDescription
            // 
            this.cluDescription.Text = "Description";
            this.cluDescription.Width = 179;
            // 
            // groupBox6
            // 
            this.groupBox6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox6.Controls.Add(this.label29);
            this.groupBox6.Controls.Add(this.label19);
            this.groupBox6.Location = new System.Drawing.Point(5, 5);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(209, 496);
            this.groupBox6.TabIndex = 2;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Event classes";
            // 
            // label29
            // 
            this.label29.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label29.Location = new System.Drawing.Point(7, 40);
            this.label29.Margin = new System.Windows.Forms.Padding(0);
            this.label29.MaximumSize = new System.Drawing.Size(190, 300);
            this.label29.MinimumSize = new System.Drawing.Size(180, 300);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(190, 300);
            this.label29.TabIndex = 4;
            this.label29.Text = "Please select the alarm/event classes to be exported.";
            // 
            // label19
            // 
            this.label19.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.label19.Location = new System.Drawing.Point(3, 39);
            this.label19.Margin = new System.Windows.Forms.Padding(0);
            this.label19.MaximumSize = new System.Drawing.Size(270, 0);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(185, 0);
            this.label19.TabIndex = 3;
            this.label19.Text = "Please select the alarm/event classes which should be exported.";
            // 
            // tabEventGroups
            // 
            this.tabEventGroups.Controls.Add(this.btnEventGroupsDeselectAll);
            this.tabEventGroups.Controls.Add(this.btnEventGroupsSelectAll);
            this.tabEventGroups.Controls.Add(this.lsvEventGroups);
            this.tabEventGroups.Controls.Add(this.groupBox7);
            this.tabEventGroups.Location = new System.Drawing.Point(4, 34);
            this.tabEventGroups.Name = "tabEventGroups";
            this.tabEventGroups.Size = new System.Drawing.Size(756, 509);
            this.tabEventGroups.TabIndex = 5;
            this.tabEventGroups.Text = "Event groups";
            this.tabEventGroups.UseVisualStyleBackColor = true;
            // 
            // btnEventGroupsDeselectAll
            // 
            this.btnEventGroupsDeselectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEventGroupsDeselectAll.Enabled = false;
            this.btnEventGroupsDeselectAll.Location = new System.Drawing.Point(653, 476);
            this.btnEventGroupsDeselectAll.Name = "btnEventGroupsDeselectAll";
            this.btnEventGroupsDeselectAll.Size = new System.Drawing.Size(90, 30);
            this.btnEventGroupsDeselectAll.TabIndex = 3;
            this.btnEventGroupsDeselectAll.Text = "Deselect all";
            this.btnEventGroupsDeselectAll.UseVisualStyleBackColor = true;
            this.btnEventGroupsDeselectAll.Click += new System.EventHandler(this.btnEventGroupsDeselectAll_Click);
            // 
            // btnEventGroupsSelectAll
            // 
            this.btnEventGroupsSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEventGroupsSelectAll.Enabled = false;
            this.btnEventGroupsSelectAll.Location = new System.Drawing.Point(553, 476);
            this.btnEventGroupsSelectAll.Name = "btnEventGroupsSelectAll";
            this.btnEventGroupsSelectAll.Size = new System.Drawing.Size(90, 30);
            this.btnEventGroupsSelectAll.TabIndex = 2;
            this.btnEventGroupsSelectAll.Text = "Select all";
            this.btnEventGroupsSelectAll.UseVisualStyleBackColor = true;
            this.btnEventGroupsSelectAll.Click += new System.EventHandler(this.btnEventGroupsSelectAll_Click);
            // 
            // lsvEventGroups
            // 
            this.lsvEventGroups.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lsvEventGroups.CheckBoxes = true;
            this.lsvEventGroups.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.cluGroupNameAnalyzer,
            this.cluGroupNameGlobal,
            this.cluGroupDescription});
            this.lsvEventGroups.FullRowSelect = true;
            this.lsvEventGroups.GridLines = true;
            this.lsvEventGroups.HideSelection = false;
            this.lsvEventGroups.Location = new System.Drawing.Point(221, 16);
            this.lsvEventGroups.Name = "lsvEventGroups";
            this.lsvEventGroups.Size = new System.Drawing.Size(522, 456);
            this.lsvEventGroups.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lsvEventGroups.TabIndex = 1;
            this.lsvEventGroups.UseCompatibleStateImageBehavior = false;
            this.lsvEventGroups.View = System.Windows.Forms.View.Details;
            this.lsvEventGroups.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lsvEventGroups_ColumnClick);
            this.lsvEventGroups.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lsvEventGroups_ItemChecked);
            // 
            // cluGroupNameAnalyzer
            // 
            this.cluGroupNameAnalyzer.Text = "Name (Analyzer)";
            this.cluGroupNameAnalyzer.Width = 180;
            // 
            // cluGroupNameGlobal
            // 
            this.cluGroupNameGlobal.Text = "Name (Global project)";
            this.cluGroupNameGlobal.Width = 180;
            // 
            // cluGroupDescription
            // 
            this.cluGroupDescription.Text = "Description";
            this.cluGroupDescription.Width = 179;
            // 
            // groupBox7
            // 
            this.groupBox7.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox7.Controls.Add(this.label30);
            this.groupBox7.Controls.Add(this.label20);
            this.groupBox7.Location = new System.Drawing.Point(5, 5);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(209, 496);
            this.groupBox7.TabIndex = 6;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "Event groups";
            // 
            // label30
            // 
            this.label30.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label30.Location = new System.Drawing.Point(7, 40);
            this.label30.Margin = new System.Windows.Forms.Padding(0);
            this.label30.MaximumSize = new System.Drawing.Size(190, 300);
            this.label30.MinimumSize = new System.Drawing.Size(180, 300);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(190, 300);
            this.label30.TabIndex = 4;
            this.label30.Text = "Please select the alarm/event groups to be exported.";
            // 
            // label20
            // 
            this.label20.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.label20.Location = new System.Drawing.Point(3, 39);
            this.label20.Margin = new System.Windows.Forms.Padding(0);
            this.label20.MaximumSize = new System.Drawing.Size(270, 0);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(185, 0);
            this.label20.TabIndex = 3;
            this.label20.Text = "Please select the alarm/event groups which should be exported.";
            // 
            // tabUsers
            // 
            this.tabUsers.Controls.Add(this.btnUserDeselectAll);
            this.tabUsers.Controls.Add(this.btnUserSelectAll);
            this.tabUsers.Controls.Add(this.lsvUsers);
            this.tabUsers.Controls.Add(this.groupBox8);
            this.tabUsers.Location = new System.Drawing.Point(4, 34);
            this.tabUsers.Name = "tabUsers";
            this.tabUsers.Size = new System.Drawing.Size(756, 509);
            this.tabUsers.TabIndex = 6;
            this.tabUsers.Text = "Users";
            this.tabUsers.UseVisualStyleBackColor = true;
            // 
            // btnUserDeselectAll
            // 
            this.btnUserDeselectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUserDeselectAll.Enabled = false;
            this.btnUserDeselectAll.Location = new System.Drawing.Point(653, 476);
            this.btnUserDeselectAll.Name = "btnUserDeselectAll";
            this.btnUserDeselectAll.Size = new System.Drawing.Size(90, 30);
            this.btnUserDeselectAll.TabIndex = 3;
            this.btnUserDeselectAll.Text = "Deselect all";
            this.btnUserDeselectAll.UseVisualStyleBackColor = true;
            this.btnUserDeselectAll.Click += new System.EventHandler(this.btnUserDeselectAll_Click);
            // 
            // btnUserSelectAll
            // 
            this.btnUserSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUserSelectAll.Enabled = false;
            this.btnUserSelectAll.Location = new System.Drawing.Point(553, 476);
            this.btnUserSelectAll.Name = "btnUserSelectAll";
            this.btnUserSelectAll.Size = new System.Drawing.Size(90, 30);
            this.btnUserSelectAll.TabIndex = 2;
            this.btnUserSelectAll.Text = "Select all";
            this.btnUserSelectAll.UseVisualStyleBackColor = true;
            this.btnUserSelectAll.Click += new System.EventHandler(this.btnUserSelectAll_Click);
            // 
            // lsvUsers
            // 
            this.lsvUsers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lsvUsers.CheckBoxes = true;
            this.lsvUsers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.cluUsersAnalyzer,
            this.cluUserGlobal,
            this.cluUserDescription});
            this.lsvUsers.FullRowSelect = true;
            this.lsvUsers.GridLines = true;
            this.lsvUsers.HideSelection = false;
            this.lsvUsers.Location = new System.Drawing.Point(221, 16);
            this.lsvUsers.Name = "lsvUsers";
            this.lsvUsers.Size = new System.Drawing.Size(522, 456);
            this.lsvUsers.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lsvUsers.TabIndex = 1;
            this.lsvUsers.UseCompatibleStateImageBehavior = false;
            this.lsvUsers.View = System.Windows.Forms.View.Details;
            this.lsvUsers.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lsvUsers_ColumnClick);
            this.lsvUsers.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lsvUsers_ItemChecked);
            // 
            // cluUsersAnalyzer
            // 
            this.cluUsersAnalyzer.Text = "Name (Analyzer)";
            this.cluUsersAnalyzer.Width = 180;
            // 
            // cluUserGlobal
            // 
            this.cluUserGlobal.Text = "Name (Global project)";
            this.cluUserGlobal.Width = 180;
            // 
            // cluUserDescription
            // 
            this.cluUserDescription.Text = "Description";
            this.cluUserDescription.Width = 179;
            // 
            // groupBox8
            // 
            this.groupBox8.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox8.Controls.Add(this.label31);
            this.groupBox8.Controls.Add(this.label21);
            this.groupBox8.Location = new System.Drawing.Point(5, 5);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new System.Drawing.Size(209, 496);
            this.groupBox8.TabIndex = 10;
            this.groupBox8.TabStop = false;
            this.groupBox8.Text = "Users";
            // 
            // label31
            // 
            this.label31.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label31.Location = new System.Drawing.Point(7, 40);
            this.label31.Margin = new System.Windows.Forms.Padding(0);
            this.label31.MaximumSize = new System.Drawing.Size(190, 300);
            this.label31.MinimumSize = new System.Drawing.Size(180, 300);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(190, 300);
            this.label31.TabIndex = 4;
            this.label31.Text = "Please select the users to be exported.";
            // 
            // label21
            // 
            this.label21.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.label21.Location = new System.Drawing.Point(3, 39);
            this.label21.Margin = new System.Windows.Forms.Padding(0);
            this.label21.MaximumSize = new System.Drawing.Size(270, 0);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(185, 0);
            this.label21.TabIndex = 4;
            this.label21.Text = "Please select the user which should be exported.";
            // 
            // tabProjects
            // 
            this.tabProjects.Controls.Add(this.label25);
            this.tabProjects.Controls.Add(this.txtProjectStandby);
            this.tabProjects.Controls.Add(this.label26);
            this.tabProjects.Controls.Add(this.txtProjectServer);
            this.tabProjects.Controls.Add(this.btnProjectsSelectAll);
            this.tabProjects.Controls.Add(this.lsvProjects);
            this.tabProjects.Controls.Add(this.btnProjectsDeselectAll);
            this.tabProjects.Controls.Add(this.groupBox9);
            this.tabProjects.Location = new System.Drawing.Point(4, 34);
            this.tabProjects.Name = "tabProjects";
            this.tabProjects.Size = new System.Drawing.Size(756, 509);
            this.tabProjects.TabIndex = 7;
            this.tabProjects.Text = "Projects";
            this.tabProjects.UseVisualStyleBackColor = true;
            // 
            // label25
            // 
            this.label25.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(226, 440);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(66, 17);
            this.label25.TabIndex = 52;
            this.label25.Text = "Server2 :";
            // 
            // txtProjectStandby
            // 
            this.txtProjectStandby.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.txtProjectStandby.Enabled = false;
            this.txtProjectStandby.Location = new System.Drawing.Point(293, 437);
            this.txtProjectStandby.Name = "txtProjectStandby";
            this.txtProjectStandby.Size = new System.Drawing.Size(449, 23);
            this.txtProjectStandby.TabIndex = 3;
            this.txtProjectStandby.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtProjectStandby_KeyPress);
            // 
            // label26
            // 
            this.label26.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(234, 414);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(62, 17);
            this.label26.TabIndex = 50;
            this.label26.Text = "Server1:";
            // 
            // txtProjectServer
            // 
            this.txtProjectServer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.txtProjectServer.Enabled = false;
            this.txtProjectServer.Location = new System.Drawing.Point(293, 411);
            this.txtProjectServer.Name = "txtProjectServer";
            this.txtProjectServer.Size = new System.Drawing.Size(449, 23);
            this.txtProjectServer.TabIndex = 2;
            this.txtProjectServer.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtProjectServer_KeyPress);
            // 
            // btnProjectsSelectAll
            // 
            this.btnProjectsSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnProjectsSelectAll.Enabled = false;
            this.btnProjectsSelectAll.Location = new System.Drawing.Point(552, 476);
            this.btnProjectsSelectAll.Name = "btnProjectsSelectAll";
            this.btnProjectsSelectAll.Size = new System.Drawing.Size(90, 30);
            this.btnProjectsSelectAll.TabIndex = 4;
            this.btnProjectsSelectAll.Text = "Select all";
            this.btnProjectsSelectAll.UseVisualStyleBackColor = true;
            this.btnProjectsSelectAll.Click += new System.EventHandler(this.btnProjectsSelectAll_Click);
            // 
            // lsvProjects
            // 
            this.lsvProjects.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lsvProjects.CheckBoxes = true;
            this.lsvProjects.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.cluProjectAnalyzer,
            this.cluProjectWS,
            this.cluProjectDescription,
            this.cluProjectServer,
            this.cluProjectSB});
            this.lsvProjects.FullRowSelect = true;
            this.lsvProjects.GridLines = true;
            this.lsvProjects.HideSelection = false;
            this.lsvProjects.Location = new System.Drawing.Point(221, 16);
            this.lsvProjects.Name = "lsvProjects";
            this.lsvProjects.Size = new System.Drawing.Size(522, 385);
            this.lsvProjects.TabIndex = 1;
            this.lsvProjects.UseCompatibleStateImageBehavior = false;
            this.lsvProjects.View = System.Windows.Forms.View.Details;
            this.lsvProjects.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lsvProjects_ColumnClick);
            this.lsvProjects.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lsvProjects_ItemChecked);
            this.lsvProjects.SelectedIndexChanged += new System.EventHandler(this.lsvProjects_SelectedIndexChanged);
            this.lsvProjects.Leave += new System.EventHandler(this.lsvProjects_Leave);
            // 
            // cluProjectAnalyzer
            // 
            this.cluProjectAnalyzer.Text = "Name (Analyzer)";
            this.cluProjectAnalyzer.Width = 130;
            // 
            // cluProjectWS
            // 
            this.cluProjectWS.Text = "Name (Workspace)";
            this.cluProjectWS.Width = 130;
            // 
            // cluProjectDescription
            // 
            this.cluProjectDescription.Text = "Description";
            this.cluProjectDescription.Width = 108;
            // 
            // cluProjectServer
            // 
            this.cluProjectServer.Text = "Server1";
            this.cluProjectServer.Width = 108;
            // 
            // cluProjectSB
            // 
            this.cluProjectSB.Text = "Server2";
            this.cluProjectSB.Width = 108;
            // 
            // btnProjectsDeselectAll
            // 
            this.btnProjectsDeselectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnProjectsDeselectAll.Enabled = false;
            this.btnProjectsDeselectAll.Location = new System.Drawing.Point(653, 476);
            this.btnProjectsDeselectAll.Name = "btnProjectsDeselectAll";
            this.btnProjectsDeselectAll.Size = new System.Drawing.Size(90, 30);
            this.btnProjectsDeselectAll.TabIndex = 5;
            this.btnProjectsDeselectAll.Text = "Deselect all";
            this.btnProjectsDeselectAll.UseVisualStyleBackColor = true;
            this.btnProjectsDeselectAll.Click += new System.EventHandler(this.btnProjectsDeselectAll_Click);
            // 
            // groupBox9
            // 
            this.groupBox9.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox9.Controls.Add(this.label32);
            this.groupBox9.Controls.Add(this.label22);
            this.groupBox9.Location = new System.Drawing.Point(5, 5);
            this.groupBox9.Name = "groupBox9";
            this.groupBox9.Size = new System.Drawing.Size(209, 496);
            this.groupBox9.TabIndex = 14;
            this.groupBox9.TabStop = false;
            this.groupBox9.Text = "Projects";
            // 
            // label32
            // 
            this.label32.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label32.Location = new System.Drawing.Point(7, 40);
            this.label32.Margin = new System.Windows.Forms.Padding(0);
            this.label32.MaximumSize = new System.Drawing.Size(190, 300);
            this.label32.MinimumSize = new System.Drawing.Size(180, 300);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(190, 300);
            this.label32.TabIndex = 5;
            this.label32.Text = "Please select the projects to be exported.\r\n\r\nIMPORTANT: \r\nPlease check the name of the Server1 and Server2 for each project.";
            // 
            // label22
            // 
            this.label22.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.label22.Location = new System.Drawing.Point(3, 39);
            this.label22.Margin = new System.Windows.Forms.Padding(0);
            this.label22.MaximumSize = new System.Drawing.Size(270, 0);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(185, 0);
            this.label22.TabIndex = 4;
            this.label22.Text = "Please select the projects which should be exported.\r\n\r\nAdditionally you may change or add server and standby names.";
            // 
            // tapHistorians
            // 
            this.tapHistorians.Controls.Add(this.btnArchiveSelectAll);
            this.tapHistorians.Controls.Add(this.lsvArchives);
            this.tapHistorians.Controls.Add(this.btnArchiveDeselectAll);
            this.tapHistorians.Controls.Add(this.groupBox12);
            this.tapHistorians.Location = new System.Drawing.Point(4, 34);
            this.tapHistorians.Name = "tapHistorians";
            this.tapHistorians.Size = new System.Drawing.Size(756, 509);
            this.tapHistorians.TabIndex = 8;
            this.tapHistorians.Text = "Archives";
            this.tapHistorians.UseVisualStyleBackColor = true;
            // 
            // btnArchiveSelectAll
            // 
            this.btnArchiveSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnArchiveSelectAll.Enabled = false;
            this.btnArchiveSelectAll.Location = new System.Drawing.Point(552, 476);
            this.btnArchiveSelectAll.Name = "btnArchiveSelectAll";
            this.btnArchiveSelectAll.Size = new System.Drawing.Size(90, 30);
            this.btnArchiveSelectAll.TabIndex = 2;
            this.btnArchiveSelectAll.Text = "Select all";
            this.btnArchiveSelectAll.UseVisualStyleBackColor = true;
            this.btnArchiveSelectAll.Click += new System.EventHandler(this.btnArchiveSelectAll_Click);
            // 
            // lsvArchives
            // 
            this.lsvArchives.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lsvArchives.CheckBoxes = true;
            this.lsvArchives.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.cluArchiveVisualName,
            this.cluArchiveLongName,
            this.cluArchiveShortName,
            this.cluArchiveDescription});
            this.lsvArchives.FullRowSelect = true;
            this.lsvArchives.GridLines = true;
            this.lsvArchives.HideSelection = false;
            this.lsvArchives.Location = new System.Drawing.Point(221, 16);
            this.lsvArchives.Name = "lsvArchives";
            this.lsvArchives.Size = new System.Drawing.Size(522, 456);
            this.lsvArchives.TabIndex = 1;
            this.lsvArchives.UseCompatibleStateImageBehavior = false;
            this.lsvArchives.View = System.Windows.Forms.View.Details;
            this.lsvArchives.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lsvArchives_ColumnClick);
            this.lsvArchives.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lsvArchives_ItemChecked);
            // 
            // cluArchiveVisualName
            // 
            this.cluArchiveVisualName.DisplayIndex = 2;
            this.cluArchiveVisualName.Text = "Name ( Analyzer)";
            this.cluArchiveVisualName.Width = 135;
            // 
            // cluArchiveLongName
            // 
            this.cluArchiveLongName.Text = "Name (Project)";
            this.cluArchiveLongName.Width = 135;
            // 
            // cluArchiveShortName
            // 
            this.cluArchiveShortName.DisplayIndex = 0;
            this.cluArchiveShortName.Text = "Archive ID (Project)";
            this.cluArchiveShortName.Width = 135;
            // 
            // cluArchiveDescription
            // 
            this.cluArchiveDescription.Text = "Decription";
            this.cluArchiveDescription.Width = 134;
            // 
            // btnArchiveDeselectAll
            // 
            this.btnArchiveDeselectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnArchiveDeselectAll.Enabled = false;
            this.btnArchiveDeselectAll.Location = new System.Drawing.Point(653, 476);
            this.btnArchiveDeselectAll.Name = "btnArchiveDeselectAll";
            this.btnArchiveDeselectAll.Size = new System.Drawing.Size(90, 30);
            this.btnArchiveDeselectAll.TabIndex = 3;
            this.btnArchiveDeselectAll.Text = "Deselect all";
            this.btnArchiveDeselectAll.UseVisualStyleBackColor = true;
            this.btnArchiveDeselectAll.Click += new System.EventHandler(this.btnArchiveDeselectAll_Click);
            // 
            // groupBox12
            // 
            this.groupBox12.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox12.Controls.Add(this.label33);
            this.groupBox12.Controls.Add(this.label24);
            this.groupBox12.Location = new System.Drawing.Point(5, 5);
            this.groupBox12.Name = "groupBox12";
            this.groupBox12.Size = new System.Drawing.Size(209, 496);
            this.groupBox12.TabIndex = 18;
            this.groupBox12.TabStop = false;
            this.groupBox12.Text = "Archives";
            // 
            // label33
            // 
            this.label33.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label33.Location = new System.Drawing.Point(7, 40);
            this.label33.Margin = new System.Windows.Forms.Padding(0);
            this.label33.MaximumSize = new System.Drawing.Size(190, 300);
            this.label33.MinimumSize = new System.Drawing.Size(180, 300);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(190, 300);
            this.label33.TabIndex = 5;
            this.label33.Text = "Please select the archives to be exported.\r\n\r\nOnly basic archives can be selected. \r\n\r\nThe aggregated archives are selected automatically if the corresponding basic archive is selected.";
            // 
            // label24
            // 
            this.label24.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.label24.Location = new System.Drawing.Point(3, 39);
            this.label24.Margin = new System.Windows.Forms.Padding(0);
            this.label24.MaximumSize = new System.Drawing.Size(270, 0);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(185, 0);
            this.label24.TabIndex = 4;
            this.label24.Text = "Please select the projects which should be exported.\r\n\r\nAdditionally you may change or add server and standby names.";
            // 
            // tabVariables
            // 
            this.tabVariables.Controls.Add(this.groupBox13);
            this.tabVariables.Controls.Add(this.txtSearchBox);
            this.tabVariables.Controls.Add(this.btnVariableDeselectAll);
            this.tabVariables.Controls.Add(this.btnVariableSelectAll);
            this.tabVariables.Controls.Add(this.lsvVariables);
            this.tabVariables.Controls.Add(this.groupBox10);
            this.tabVariables.Controls.Add(this.groupBox11);
            this.tabVariables.Location = new System.Drawing.Point(4, 34);
            this.tabVariables.Name = "tabVariables";
            this.tabVariables.Size = new System.Drawing.Size(756, 509);
            this.tabVariables.TabIndex = 9;
            this.tabVariables.Text = "Variables";
            this.tabVariables.UseVisualStyleBackColor = true;
            // 
            // groupBox13
            // 
            this.groupBox13.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox13.Controls.Add(this.rbtnUnchecked);
            this.groupBox13.Controls.Add(this.rbtnChecked);
            this.groupBox13.Controls.Add(this.rbtnAll);
            this.groupBox13.Location = new System.Drawing.Point(5, 196);
            this.groupBox13.Name = "groupBox13";
            this.groupBox13.Size = new System.Drawing.Size(209, 123);
            this.groupBox13.TabIndex = 19;
            this.groupBox13.TabStop = false;
            this.groupBox13.Text = "Display";
            // 
            // rbtnUnchecked
            // 
            this.rbtnUnchecked.AutoSize = true;
            this.rbtnUnchecked.Location = new System.Drawing.Point(13, 87);
            this.rbtnUnchecked.Name = "rbtnUnchecked";
            this.rbtnUnchecked.Size = new System.Drawing.Size(97, 21);
            this.rbtnUnchecked.TabIndex = 2;
            this.rbtnUnchecked.Text = "Unselected";
            this.rbtnUnchecked.UseVisualStyleBackColor = true;
            this.rbtnUnchecked.CheckedChanged += new System.EventHandler(this.radioButtonVariables_CheckedChanged);
            // 
            // rbtnChecked
            // 
            this.rbtnChecked.AutoSize = true;
            this.rbtnChecked.Location = new System.Drawing.Point(13, 60);
            this.rbtnChecked.Name = "rbtnChecked";
            this.rbtnChecked.Size = new System.Drawing.Size(81, 21);
            this.rbtnChecked.TabIndex = 1;
            this.rbtnChecked.Text = "Selected";
            this.rbtnChecked.UseVisualStyleBackColor = true;
            this.rbtnChecked.CheckedChanged += new System.EventHandler(this.radioButtonVariables_CheckedChanged);
            // 
            // rbtnAll
            // 
            this.rbtnAll.AutoSize = true;
            this.rbtnAll.Checked = true;
            this.rbtnAll.Location = new System.Drawing.Point(13, 33);
            this.rbtnAll.Name = "rbtnAll";
            this.rbtnAll.Size = new System.Drawing.Size(41, 21);
            this.rbtnAll.TabIndex = 0;
            this.rbtnAll.TabStop = true;
            this.rbtnAll.Text = "All";
            this.rbtnAll.UseVisualStyleBackColor = true;
            this.rbtnAll.CheckedChanged += new System.EventHandler(this.radioButtonVariables_CheckedChanged);
            // 
            // txtSearchBox
            // 
            this.txtSearchBox.Location = new System.Drawing.Point(221, 13);
            this.txtSearchBox.Name = "txtSearchBox";
            this.txtSearchBox.Size = new System.Drawing.Size(522, 23);
            this.txtSearchBox.TabIndex = 1;
            this.txtSearchBox.TextChanged += new System.EventHandler(this.txtSearchBox_TextChanged);
            // 
            // btnVariableDeselectAll
            // 
            this.btnVariableDeselectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnVariableDeselectAll.Enabled = false;
            this.btnVariableDeselectAll.Location = new System.Drawing.Point(653, 476);
            this.btnVariableDeselectAll.Name = "btnVariableDeselectAll";
            this.btnVariableDeselectAll.Size = new System.Drawing.Size(90, 30);
            this.btnVariableDeselectAll.TabIndex = 4;
            this.btnVariableDeselectAll.Text = "Deselect all";
            this.btnVariableDeselectAll.UseVisualStyleBackColor = true;
            this.btnVariableDeselectAll.Click += new System.EventHandler(this.btnVariableDeselectAll_Click);
            // 
            // btnVariableSelectAll
            // 
            this.btnVariableSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnVariableSelectAll.Enabled = false;
            this.btnVariableSelectAll.Location = new System.Drawing.Point(552, 476);
            this.btnVariableSelectAll.Name = "btnVariableSelectAll";
            this.btnVariableSelectAll.Size = new System.Drawing.Size(90, 30);
            this.btnVariableSelectAll.TabIndex = 3;
            this.btnVariableSelectAll.Text = "Select all";
            this.btnVariableSelectAll.UseVisualStyleBackColor = true;
            this.btnVariableSelectAll.Click += new System.EventHandler(this.btnVariableSelectAll_Click);
            // 
            // lsvVariables
            // 
            this.lsvVariables.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lsvVariables.CheckBoxes = true;
            this.lsvVariables.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.cluVariableAnalyzer,
            this.cluVariableDB,
            this.cluVariableMeaning,
            this.cluVariableRescourcesLabel,
            this.cluVariablesDescription});
            this.lsvVariables.FullRowSelect = true;
            this.lsvVariables.GridLines = true;
            this.lsvVariables.HideSelection = false;
            this.lsvVariables.Location = new System.Drawing.Point(221, 43);
            this.lsvVariables.Name = "lsvVariables";
            this.lsvVariables.Size = new System.Drawing.Size(522, 429);
            this.lsvVariables.TabIndex = 2;
            this.lsvVariables.UseCompatibleStateImageBehavior = false;
            this.lsvVariables.View = System.Windows.Forms.View.Details;
            this.lsvVariables.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lsvVariables_ColumnClick);
            this.lsvVariables.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lsvVariables_ItemChecked);
            // 
            // cluVariableAnalyzer
            // 
            this.cluVariableAnalyzer.Text = "Name (Analyzer)";
            this.cluVariableAnalyzer.Width = 150;
            // 
            // cluVariableDB
            // 
            this.cluVariableDB.Text = "Name (Workspace)";
            this.cluVariableDB.Width = 150;
            // 
            // cluVariableMeaning
            // 
            this.cluVariableMeaning.Text = "Meanings";
            this.cluVariableMeaning.Width = 120;
            // 
            // cluVariableRescourcesLabel
            // 
            this.cluVariableRescourcesLabel.Text = "Resources label";
            this.cluVariableRescourcesLabel.Width = 120;
            // 
            // cluVariablesDescription
            // 
            this.cluVariablesDescription.Text = "Identification";
            this.cluVariablesDescription.Width = 110;
            // 
            // groupBox10
            // 
            this.groupBox10.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox10.Controls.Add(this.label34);
            this.groupBox10.Controls.Add(this.label23);
            this.groupBox10.Location = new System.Drawing.Point(5, 5);
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.Size = new System.Drawing.Size(209, 169);
            this.groupBox10.TabIndex = 14;
            this.groupBox10.TabStop = false;
            this.groupBox10.Text = "Variables";
            // 
            // label34
            // 
            this.label34.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label34.Location = new System.Drawing.Point(7, 40);
            this.label34.Margin = new System.Windows.Forms.Padding(0);
            this.label34.MaximumSize = new System.Drawing.Size(190, 100);
            this.label34.MinimumSize = new System.Drawing.Size(180, 100);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(190, 100);
            this.label34.TabIndex = 5;
            this.label34.Text = "Please select the variables to be exported. \r\nOnly variables from the selected projects are shown.";
            // 
            // label23
            // 
            this.label23.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.label23.Location = new System.Drawing.Point(3, 39);
            this.label23.Margin = new System.Windows.Forms.Padding(0);
            this.label23.MaximumSize = new System.Drawing.Size(270, 0);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(185, 0);
            this.label23.TabIndex = 4;
            this.label23.Text = "Please select the user which should be exported.";
            // 
            // groupBox11
            // 
            this.groupBox11.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox11.Controls.Add(this.rbtnShowAll);
            this.groupBox11.Controls.Add(this.rbtnHistorians);
            this.groupBox11.Controls.Add(this.rbtnEquipment);
            this.groupBox11.Location = new System.Drawing.Point(6, 358);
            this.groupBox11.Name = "groupBox11";
            this.groupBox11.Size = new System.Drawing.Size(209, 114);
            this.groupBox11.TabIndex = 18;
            this.groupBox11.TabStop = false;
            this.groupBox11.Text = "Variable filter";
            // 
            // rbtnShowAll
            // 
            this.rbtnShowAll.AutoSize = true;
            this.rbtnShowAll.Checked = true;
            this.rbtnShowAll.Location = new System.Drawing.Point(13, 25);
            this.rbtnShowAll.Name = "rbtnShowAll";
            this.rbtnShowAll.Size = new System.Drawing.Size(41, 21);
            this.rbtnShowAll.TabIndex = 2;
            this.rbtnShowAll.TabStop = true;
            this.rbtnShowAll.Text = "All";
            this.rbtnShowAll.UseVisualStyleBackColor = true;
            this.rbtnShowAll.CheckedChanged += new System.EventHandler(this.radioButtonVariables_CheckedChanged);
            // 
            // rbtnHistorians
            // 
            this.rbtnHistorians.AutoSize = true;
            this.rbtnHistorians.Location = new System.Drawing.Point(13, 55);
            this.rbtnHistorians.Name = "rbtnHistorians";
            this.rbtnHistorians.Size = new System.Drawing.Size(80, 21);
            this.rbtnHistorians.TabIndex = 1;
            this.rbtnHistorians.Text = "Archives";
            this.rbtnHistorians.UseVisualStyleBackColor = true;
            this.rbtnHistorians.CheckedChanged += new System.EventHandler(this.radioButtonVariables_CheckedChanged);
            // 
            // rbtnEquipment
            // 
            this.rbtnEquipment.AutoSize = true;
            this.rbtnEquipment.Location = new System.Drawing.Point(13, 85);
            this.rbtnEquipment.Name = "rbtnEquipment";
            this.rbtnEquipment.Size = new System.Drawing.Size(141, 21);
            this.rbtnEquipment.TabIndex = 0;
            this.rbtnEquipment.Text = "Equipment groups";
            this.rbtnEquipment.UseVisualStyleBackColor = true;
            this.rbtnEquipment.CheckedChanged += new System.EventHandler(this.radioButtonVariables_CheckedChanged);
            // 
            // tabFinish
            // 
            this.tabFinish.BackColor = System.Drawing.Color.White;
            this.tabFinish.Controls.Add(this.pgbFinish);
            this.tabFinish.Controls.Add(this.lsbFinish);
            this.tabFinish.Location = new System.Drawing.Point(4, 34);
            this.tabFinish.Name = "tabFinish";
            this.tabFinish.Size = new System.Drawing.Size(756, 509);
            this.tabFinish.TabIndex = 2;
            this.tabFinish.Text = "Finish";
            this.tabFinish.UseVisualStyleBackColor = true;
            // 
            // pgbFinish
            // 
            this.pgbFinish.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pgbFinish.Location = new System.Drawing.Point(17, 488);
            this.pgbFinish.Name = "pgbFinish";
            this.pgbFinish.Size = new System.Drawing.Size(725, 13);
            this.pgbFinish.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.pgbFinish.TabIndex = 5;
            this.pgbFinish.Visible = false;
            // 
            // lsbFinish
            // 
            this.lsbFinish.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lsbFinish.Enabled = false;
            this.lsbFinish.FormattingEnabled = true;
            this.lsbFinish.ItemHeight = 16;
            this.lsbFinish.Location = new System.Drawing.Point(17, 13);
            this.lsbFinish.Name = "lsbFinish";
            this.lsbFinish.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lsbFinish.Size = new System.Drawing.Size(725, 468);
            this.lsbFinish.TabIndex = 4;
            this.lsbFinish.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lsbFinish_KeyDown);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(670, 1);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 30);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnFinish
            // 
            this.btnFinish.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFinish.Enabled = false;
            this.btnFinish.Location = new System.Drawing.Point(574, 1);
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.Size = new System.Drawing.Size(90, 30);
            this.btnFinish.TabIndex = 3;
            this.btnFinish.Text = "Export";
            this.btnFinish.UseVisualStyleBackColor = true;
            this.btnFinish.Visible = false;
            this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
            // 
            // btnBack
            // 
            this.btnBack.Image = ((System.Drawing.Image)(resources.GetObject("btnBack.Image")));
            this.btnBack.Location = new System.Drawing.Point(4, 1);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(45, 30);
            this.btnBack.TabIndex = 4;
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnNext
            // 
            this.btnNext.Image = ((System.Drawing.Image)(resources.GetObject("btnNext.Image")));
            this.btnNext.Location = new System.Drawing.Point(55, 1);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(45, 30);
            this.btnNext.TabIndex = 5;
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // picZenon
            // 
            this.picZenon.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(49)))), ((int)(((byte)(80)))));
            this.picZenon.Dock = System.Windows.Forms.DockStyle.Right;
            this.picZenon.Image = ((System.Drawing.Image)(resources.GetObject("picZenon.Image")));
            this.picZenon.Location = new System.Drawing.Point(-9, 0);
            this.picZenon.Name = "picZenon";
            this.picZenon.Size = new System.Drawing.Size(773, 78);
            this.picZenon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picZenon.TabIndex = 6;
            this.picZenon.TabStop = false;
            // 
            // picOEM
            // 
            this.picOEM.Dock = System.Windows.Forms.DockStyle.Right;
            this.picOEM.Image = ((System.Drawing.Image)(resources.GetObject("picOEM.Image")));
            this.picOEM.Location = new System.Drawing.Point(-782, 0);
            this.picOEM.Name = "picOEM";
            this.picOEM.Size = new System.Drawing.Size(773, 78);
            this.picOEM.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picOEM.TabIndex = 7;
            this.picOEM.TabStop = false;
            this.picOEM.Visible = false;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(49)))), ((int)(((byte)(80)))));
            this.panel1.Controls.Add(this.picOEM);
            this.panel1.Controls.Add(this.picZenon);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(764, 78);
            this.panel1.TabIndex = 7;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnBack);
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Controls.Add(this.btnFinish);
            this.panel2.Controls.Add(this.btnNext);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 628);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(764, 34);
            this.panel2.TabIndex = 8;
            // 
            // Wizard_Export
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(49)))), ((int)(((byte)(80)))));
            this.ClientSize = new System.Drawing.Size(764, 662);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.tabMenu);
            this.Name = "Wizard_Export";
            this.ShowIcon = false;
            this.Text = "Export Wizard for Analyzer 2.20";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Wizard_Analyzer_Export_FormClosed);
            this.Load += new System.EventHandler(this.Wizard_Analyzer_Export_Load);
            this.tabMenu.ResumeLayout(false);
            this.tabWelcome.ResumeLayout(false);
            this.tabWelcome.PerformLayout();
            this.tabGeneralSettings.ResumeLayout(false);
            this.groupBox14.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.tabEquipmentModel.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.tabEventClasses.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.tabEventGroups.ResumeLayout(false);
            this.groupBox7.ResumeLayout(false);
            this.tabUsers.ResumeLayout(false);
            this.groupBox8.ResumeLayout(false);
            this.tabProjects.ResumeLayout(false);
            this.tabProjects.PerformLayout();
            this.groupBox9.ResumeLayout(false);
            this.tapHistorians.ResumeLayout(false);
            this.groupBox12.ResumeLayout(false);
            this.tabVariables.ResumeLayout(false);
            this.tabVariables.PerformLayout();
            this.groupBox13.ResumeLayout(false);
            this.groupBox13.PerformLayout();
            this.groupBox10.ResumeLayout(false);
            this.groupBox11.ResumeLayout(false);
            this.groupBox11.PerformLayout();
            this.tabFinish.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picZenon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picOEM)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabMenu;
        private System.Windows.Forms.TabPage tabWelcome;
        private System.Windows.Forms.TabPage tabGeneralSettings;
        private System.Windows.Forms.TabPage tabFinish;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnFinish;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox picZenon;
        private System.Windows.Forms.PictureBox picOEM;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TabPage tabEquipmentModel;
        private System.Windows.Forms.TabPage tabEventClasses;
        private System.Windows.Forms.TabPage tabEventGroups;
        private System.Windows.Forms.TabPage tabUsers;
        private System.Windows.Forms.TabPage tabProjects;
        private System.Windows.Forms.TabPage tapHistorians;
        private System.Windows.Forms.TabPage tabVariables;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox cboAuthentication;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.TextBox txtDBInstance;
        private System.Windows.Forms.TextBox txtDBName;
        private System.Windows.Forms.TextBox txtDBHost;
        private System.Windows.Forms.CheckBox chkRememberPassword;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button btnLoadData;
        private System.Windows.Forms.CheckBox chkPreselectDB;
        private System.Windows.Forms.CheckBox chkOnlyInsert;
        private System.Windows.Forms.ComboBox cboEquipmentRoot;
        private System.Windows.Forms.TreeView trvEquipment;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.ProgressBar pgbLoadData;
        private System.Windows.Forms.ListView lsvEventClasses;
        private System.Windows.Forms.ColumnHeader cluNameAnalyzer;
        private System.Windows.Forms.ColumnHeader cluNameGlobal;
        private System.Windows.Forms.ColumnHeader cluDescription;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Button btnEventClassesDeselectAll;
        private System.Windows.Forms.Button btnEventClassesSelectAll;
        private System.Windows.Forms.Button btnEventGroupsDeselectAll;
        private System.Windows.Forms.Button btnEventGroupsSelectAll;
        private System.Windows.Forms.ListView lsvEventGroups;
        private System.Windows.Forms.ColumnHeader cluGroupNameAnalyzer;
        private System.Windows.Forms.ColumnHeader cluGroupNameGlobal;
        private System.Windows.Forms.ColumnHeader cluGroupDescription;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.Button btnUserDeselectAll;
        private System.Windows.Forms.Button btnUserSelectAll;
        private System.Windows.Forms.ListView lsvUsers;
        private System.Windows.Forms.ColumnHeader cluUsersAnalyzer;
        private System.Windows.Forms.ColumnHeader cluUserGlobal;
        private System.Windows.Forms.ColumnHeader cluUserDescription;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.Label lblDataCollection;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Button btnProjectsSelectAll;
        private System.Windows.Forms.ListView lsvProjects;
        private System.Windows.Forms.ColumnHeader cluProjectAnalyzer;
        private System.Windows.Forms.ColumnHeader cluProjectWS;
        private System.Windows.Forms.ColumnHeader cluProjectDescription;
        private System.Windows.Forms.ColumnHeader cluProjectServer;
        private System.Windows.Forms.ColumnHeader cluProjectSB;
        private System.Windows.Forms.Button btnProjectsDeselectAll;
        private System.Windows.Forms.GroupBox groupBox9;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Button btnVariableDeselectAll;
        private System.Windows.Forms.Button btnVariableSelectAll;
        private System.Windows.Forms.ListView lsvVariables;
        private System.Windows.Forms.ColumnHeader cluVariableAnalyzer;
        private System.Windows.Forms.ColumnHeader cluVariableDB;
        private System.Windows.Forms.ColumnHeader cluVariableRescourcesLabel;
        private System.Windows.Forms.ColumnHeader cluVariablesDescription;
        private System.Windows.Forms.GroupBox groupBox10;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.GroupBox groupBox11;
        private System.Windows.Forms.RadioButton rbtnShowAll;
        private System.Windows.Forms.RadioButton rbtnHistorians;
        private System.Windows.Forms.RadioButton rbtnEquipment;
        private System.Windows.Forms.TextBox txtSearchBox;
        private System.Windows.Forms.Label lblLoadInformation;
        private System.Windows.Forms.Button btnArchiveSelectAll;
        private System.Windows.Forms.ListView lsvArchives;
        private System.Windows.Forms.ColumnHeader cluArchiveShortName;
        private System.Windows.Forms.ColumnHeader cluArchiveLongName;
        private System.Windows.Forms.ColumnHeader cluArchiveVisualName;
        private System.Windows.Forms.ColumnHeader cluArchiveDescription;
        private System.Windows.Forms.Button btnArchiveDeselectAll;
        private System.Windows.Forms.GroupBox groupBox12;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.TextBox txtProjectStandby;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.TextBox txtProjectServer;
        private System.Windows.Forms.ProgressBar pgbFinish;
        private System.Windows.Forms.ListBox lsbFinish;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.Button btnEqDeselectAll;
        private System.Windows.Forms.Button btnEqSelectAll;
        private System.Windows.Forms.GroupBox groupBox13;
        private System.Windows.Forms.RadioButton rbtnUnchecked;
        private System.Windows.Forms.RadioButton rbtnChecked;
        private System.Windows.Forms.RadioButton rbtnAll;
        private System.Windows.Forms.GroupBox groupBox14;
        private System.Windows.Forms.ListView lsvCheckProjects;
        private System.Windows.Forms.ColumnHeader cluVariableMeaning;
    }
}
