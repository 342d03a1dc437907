/*
 * Result codes for wizard operations: Successful is 1, NoneEntries is 0, and every failure is
 * negative, so the sign alone separates success, an empty result and an error.
 */
namespace DRABEVAN.Wizard_Export_300.ErrorHandling
{
    public enum ErrorCode
    {
        Successful = 1,
        NoneEntries = 0,
        GeneralError = -1,
        ConnectionError = -2,
        WrongGlobalProject = -3,
        WrongDBVersion = -4,
        NoGlobalProject = -5,
        EmptyDBAndNoGlobalProject = -6,
        NoneProject = -7,
        NoneEquipment = -8,
        EquipmentShiftExist = -9,
        //// Sankey
        SankeyExist = -10,
        SankeyVariableNotExist = -11,
        SankeyDiagramImportError = -12,
        SankeyObjectImportError = -13,
        SankeyVariableImportError = -14,
        VariableUsedForSankey = -15,
        ArchiveUsedForSannkey = -16,
        VisualNameError = -17,
        ParentEquipmentNotExist = -18,
        NoUpdate = -19,
        DoubleEntry = -20,
        VisualNameExist = -21,
        TableIDNotExist = -22,
        EfficiencyClassItemImportError = -23,
        EfficiencyClassItemDeleteError = -24,
        EfficiencyClassDeleteError = -25
    }
}
