-- Stand-in for the zenon Analyzer database server (SQL Server), used here because SQL Server can't be had:
-- the Analyzer catalog schema, as SQLite DDL. `AnalyzerDbServer.exe create` runs it on an empty catalog file
-- and stores the catalog's version in ZRS_DATABASE_VERSION (what dbo.zrsGetDatabaseVersion() answers).
--
-- The union of the tables and columns the three wizard generations use (3.00: Databacecontext.cs,
-- 2.20: Wizard_Export_20/Conversion/SQLCollector.cs, 2.10: the SQLCollector parts). Types are SQL Server type
-- names: the server sends each column with the SQL Server type it is declared with, because the wizards cast
-- (int), (short), (byte), (bool), (double). Text is COLLATE NOCASE, like SQL Server's default case-insensitive
-- collation. Only ID is NOT NULL; a column that one generation does not insert is NULLable anyway.
-- Index names are the ones the wizards' index rebuild batch names (ALTER INDEX [x] ON [dbo].[T] REBUILD ...);
-- the PK_ ones are unique indexes on ID beside SQLite's own integer primary key.

CREATE TABLE [ZRS_DATABASE_VERSION] (
    [VERSION] int NOT NULL
);

CREATE TABLE [EVENTCLASS] (
    [ID]          INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [REFERENCE]   nvarchar(255) COLLATE NOCASE,
    [VISUALNAME]  nvarchar(255) COLLATE NOCASE,
    [DESCRIPTION] nvarchar(1000) COLLATE NOCASE,
    [COLOR_R]     tinyint,
    [COLOR_G]     tinyint,
    [COLOR_B]     tinyint,
    [SEVERITY]    smallint,
    [IMPORT_TAG]  nvarchar(255) COLLATE NOCASE
);
CREATE UNIQUE INDEX [PK_EVENTCLASS] ON [EVENTCLASS]([ID]);
CREATE UNIQUE INDEX [UN_EVENTCLASS_REFERENCE] ON [EVENTCLASS]([REFERENCE]);

CREATE TABLE [EVENTGROUP] (
    [ID]          INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [REFERENCE]   nvarchar(255) COLLATE NOCASE,
    [VISUALNAME]  nvarchar(255) COLLATE NOCASE,
    [DESCRIPTION] nvarchar(1000) COLLATE NOCASE,
    [COLOR_R]     tinyint,
    [COLOR_G]     tinyint,
    [COLOR_B]     tinyint,
    [IMPORT_TAG]  nvarchar(255) COLLATE NOCASE
);
CREATE UNIQUE INDEX [PK_EVENTGROUP] ON [EVENTGROUP]([ID]);
CREATE UNIQUE INDEX [UN_EVENTGROUP_REFERENCE] ON [EVENTGROUP]([REFERENCE]);

CREATE TABLE [USER] (
    [ID]          INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [REFERENCE]   nvarchar(255) COLLATE NOCASE,
    [VISUALNAME]  nvarchar(255) COLLATE NOCASE,
    [DESCRIPTION] nvarchar(1000) COLLATE NOCASE,
    [ROLES]       nvarchar(1000) COLLATE NOCASE,
    [RIGHTS]      nvarchar(1000) COLLATE NOCASE,
    [IMPORT_TAG]  nvarchar(255) COLLATE NOCASE
);
CREATE UNIQUE INDEX [PK_USER] ON [USER]([ID]);
CREATE UNIQUE INDEX [UN_USER_REFERENCE] ON [USER]([REFERENCE]);

CREATE TABLE [PROJECT] (
    [ID]          INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [REFERENCE]   nvarchar(255) COLLATE NOCASE,
    [VISUALNAME]  nvarchar(255) COLLATE NOCASE,
    [DESCRIPTION] nvarchar(1000) COLLATE NOCASE,
    [SERVER]      nvarchar(255) COLLATE NOCASE,
    [STANDBY]     nvarchar(255) COLLATE NOCASE,
    [IMPORT_TAG]  nvarchar(255) COLLATE NOCASE
);
CREATE UNIQUE INDEX [PK_PROJECT] ON [PROJECT]([ID]);
CREATE UNIQUE INDEX [UN_PROJECT_REFERENCE] ON [PROJECT]([REFERENCE]);

CREATE TABLE [EQUIPMENT] (
    [ID]           INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [REFERENCE]    nvarchar(255) COLLATE NOCASE,
    [VISUALNAME]   nvarchar(255) COLLATE NOCASE,
    [DESCRIPTION]  nvarchar(1000) COLLATE NOCASE,
    [NESTINGLEVEL] int,
    [PARENT_ID]    int,
    [MODEL_ID]     int,
    [IMPORT_TAG]   nvarchar(255) COLLATE NOCASE
);
CREATE UNIQUE INDEX [PK_EQUIPMENT] ON [EQUIPMENT]([ID]);
CREATE UNIQUE INDEX [UN_EQUIPMENT_REFERENCE] ON [EQUIPMENT]([REFERENCE]);

CREATE TABLE [EQUIPMENTSHIFT] (
    [ID]           INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [PROJECT_ID]   int,
    [EQUIPMENT_ID] int,
    [SHIFT]        nvarchar(255) COLLATE NOCASE,
    [IMPORT_TAG]   nvarchar(255) COLLATE NOCASE
);
CREATE UNIQUE INDEX [PK_EQUIPMENTSHIFT] ON [EQUIPMENTSHIFT]([ID]);

CREATE TABLE [VARIABLE] (
    [ID]             INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [PROJECT_ID]     int,
    [REFERENCE]      nvarchar(255) COLLATE NOCASE,
    [VISUALNAME]     nvarchar(255) COLLATE NOCASE,
    [DESCRIPTION]    nvarchar(1000) COLLATE NOCASE,
    [DATATYPE]       smallint,
    [MEANING]        nvarchar(50) COLLATE NOCASE,
    [RANGE_MIN]      float,
    [RANGE_MAX]      float,
    [UNIT]           nvarchar(255) COLLATE NOCASE,
    [DECIMALS]       smallint,
    [HYSTERESIS_NEG] float,
    [HYSTERESIS_POS] float,
    [LIMIT1_MIN]     float,
    [LIMIT1_MAX]     float,
    [LIMIT2_MIN]     float,
    [LIMIT2_MAX]     float,
    [LIMIT3_MIN]     float,
    [LIMIT3_MAX]     float,
    [LIMIT4_MIN]     float,
    [LIMIT4_MAX]     float,
    [IMPORT_TAG]     nvarchar(255) COLLATE NOCASE
);
CREATE UNIQUE INDEX [PK_VARIABLE] ON [VARIABLE]([ID]);
CREATE INDEX [IX_VARIABLE_MEANING] ON [VARIABLE]([MEANING]);
CREATE INDEX [IX_VARIABLE_PROJECT_ID_REFERENCE] ON [VARIABLE]([PROJECT_ID], [REFERENCE]);

CREATE TABLE [VARIABLEMEANING] (
    [ID]          INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [VARIABLE_ID] int,
    [MEANING]     nvarchar(50) COLLATE NOCASE,
    [IMPORT_TAG]  nvarchar(255) COLLATE NOCASE
);
CREATE UNIQUE INDEX [PK_VARIABLEMEANING] ON [VARIABLEMEANING]([ID]);

-- The three side-machine columns are 3.00's only.
CREATE TABLE [WATERFALL] (
    [ID]                           INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [VARIABLE_ID]                  int,
    [WF_MODEL_NAME]                nvarchar(255) COLLATE NOCASE,
    [ROW]                          int,
    [COLUMN]                       int,
    [COLOR_R]                      tinyint,
    [COLOR_G]                      tinyint,
    [COLOR_B]                      tinyint,
    [LOSS_FROM_SIDE_MACHINE]       tinyint,
    [ADD_SIDE_MACHINE_LOSSES]      tinyint,
    [SUBTRACT_SIDE_MACHINE_LOSSES] tinyint,
    [IMPORT_TAG]                   nvarchar(255) COLLATE NOCASE
);
CREATE UNIQUE INDEX [PK_WATERFALL] ON [WATERFALL]([ID]);

-- The colours are not inserted by 2.10.
CREATE TABLE [STATENAME] (
    [ID]          INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [VARIABLE_ID] int,
    [VALUE]       numeric(18,6),
    [TEXT]        nvarchar(1000) COLLATE NOCASE,
    [COLOR_R]     tinyint,
    [COLOR_G]     tinyint,
    [COLOR_B]     tinyint,
    [IMPORT_TAG]  nvarchar(255) COLLATE NOCASE
);
CREATE UNIQUE INDEX [PK_STATENAME] ON [STATENAME]([ID]);

CREATE TABLE [VARIABLEEQUIPMENT] (
    [ID]           INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [EQUIPMENT_ID] int,
    [VARIABLE_ID]  int,
    [IMPORT_TAG]   nvarchar(255) COLLATE NOCASE
);
CREATE UNIQUE INDEX [PK_VARIABLEEQUIPMENT] ON [VARIABLEEQUIPMENT]([ID]);
CREATE INDEX [IX_VARIABLEEQUIPMENT_VARIABLE] ON [VARIABLEEQUIPMENT]([VARIABLE_ID]);

CREATE TABLE [ARCHIV] (
    [ID]          INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [PROJECT_ID]  int,
    [REFERENCE]   nvarchar(255) COLLATE NOCASE,
    [VISUALNAME]  nvarchar(255) COLLATE NOCASE,
    [DESCRIPTION] nvarchar(1000) COLLATE NOCASE,
    [CYCLETIME]   bigint,
    [LOTARCHIV]   bit,
    [PARENT_ID]   int,
    [IMPORT_TAG]  nvarchar(255) COLLATE NOCASE
);
CREATE UNIQUE INDEX [PK_ARCHIV] ON [ARCHIV]([ID]);
CREATE INDEX [IX_ARCHIV_PROJECT_ID_REFERENCE] ON [ARCHIV]([PROJECT_ID], [REFERENCE]);

-- (sic) ARCHIVEQUIPMENT, as the wizards spell it.
CREATE TABLE [ARCHIVEQUIPMENT] (
    [ID]           INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [EQUIPMENT_ID] int,
    [ARCHIV_ID]    int,
    [IMPORT_TAG]   nvarchar(255) COLLATE NOCASE
);
CREATE UNIQUE INDEX [PK_ARCHIVEQUIPMENT] ON [ARCHIVEQUIPMENT]([ID]);

-- (sic) PK_VARIABLARCHIV, as the index rebuild names it.
CREATE TABLE [VARIABLEARCHIV] (
    [ID]          INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [ARCHIV_ID]   int,
    [VARIABLE_ID] int,
    [COMPRESSION] int,
    [IMPORT_TAG]  nvarchar(255) COLLATE NOCASE
);
CREATE UNIQUE INDEX [PK_VARIABLARCHIV] ON [VARIABLEARCHIV]([ID]);
CREATE INDEX [IX_VARIABLEARCHIV_VARIABLE] ON [VARIABLEARCHIV]([VARIABLE_ID]);

CREATE TABLE [EXPORT_HISTORY] (
    [ID]               INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [USERNAME]         nvarchar(255) COLLATE NOCASE,
    [TIMESTAMP]        datetime,
    [CHANGED_PROJECTS] nvarchar COLLATE NOCASE,
    [GLOBAL_PROJECT]   nvarchar(255) COLLATE NOCASE
);
CREATE UNIQUE INDEX [PK_EXPORT_HISTORY] ON [EXPORT_HISTORY]([ID]);

CREATE TABLE [SANKEY_DIAGRAM] (
    [ID]                      INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [VISUALNAME]              nvarchar(255) COLLATE NOCASE,
    [LOSS_DETECTION_ACTIVE]   bit,
    [LOSS_COLOR_R]            tinyint,
    [LOSS_COLOR_G]            tinyint,
    [LOSS_COLOR_B]            tinyint,
    [UNDEFINED_INPUT_COLOR_R] tinyint,
    [UNDEFINED_INPUT_COLOR_G] tinyint,
    [UNDEFINED_INPUT_COLOR_B] tinyint,
    [RELATIVE_VALUES]         bit,
    [AGGREGATE_FUNCTION]      tinyint
);
CREATE UNIQUE INDEX [PK_SANKEY_DIAGRAM] ON [SANKEY_DIAGRAM]([ID]);

-- IMPORT_TAG holds the node's hash (an int as text).
CREATE TABLE [SANKEY_OBJECT] (
    [ID]               INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [DIAGRAM_ID]       int,
    [NAME]             nvarchar(255) COLLATE NOCASE,
    [COLOR_R]          tinyint,
    [COLOR_G]          tinyint,
    [COLOR_B]          tinyint,
    [HORIZONTAL_INDEX] int,
    [VERTICAL_INDEX]   int,
    [IS_START_ELEMENT] bit,
    [IS_END_ELEMENT]   bit,
    [IMPORT_TAG]       nvarchar(255) COLLATE NOCASE
);
CREATE UNIQUE INDEX [PK_SANKEY_OBJECT] ON [SANKEY_OBJECT]([ID]);

-- IMPORT_TAG holds the diagram's ID (an int as text).
CREATE TABLE [SANKEY_VARIABLE] (
    [ID]                    INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [SOURCE_OBJECT_ID]      int,
    [DESTINATION_OBJECT_ID] int,
    [VARIABLE_ID]           int,
    [ARCHIV_ID]             int,
    [COMPRESSION]           int,
    [IMPORT_TAG]            nvarchar(255) COLLATE NOCASE
);
CREATE UNIQUE INDEX [PK_SANKEY_VARIABLE] ON [SANKEY_VARIABLE]([ID]);

-- 3.00 only.
CREATE TABLE [EFFICIENCY_CLASS_MODEL] (
    [ID]            INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [VISUALNAME]    nvarchar(255) COLLATE NOCASE,
    [UNIT]          nvarchar(255) COLLATE NOCASE,
    [NORMALISATION] int,
    [IMPORT_TAG]    nvarchar(255) COLLATE NOCASE
);
CREATE UNIQUE INDEX [PK_EFFICIENCY_CLASS_MODEL] ON [EFFICIENCY_CLASS_MODEL]([ID]);

-- 3.00 only.
CREATE TABLE [EFFICIENCY_CLASS] (
    [ID]         INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    [MODEL_ID]   int,
    [VISUALNAME] nvarchar(255) COLLATE NOCASE,
    [FROM]       real,
    [TO]         real,
    [COLOR_R]    tinyint,
    [COLOR_G]    tinyint,
    [COLOR_B]    tinyint,
    [IMPORT_TAG] nvarchar(255) COLLATE NOCASE
);
CREATE UNIQUE INDEX [PK_EFFICIENCY_CLASS] ON [EFFICIENCY_CLASS]([ID]);
