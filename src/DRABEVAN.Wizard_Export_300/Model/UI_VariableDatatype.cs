namespace DRABEVAN.Wizard_Export_300.Model
{
    /// <summary>
    /// Data type of a variable in the Analyzer database (VARIABLE.DATATYPE)
    /// </summary>
    public enum UI_VariableDatatype
    {
        /// <summary>
        /// Values are explicit so they stay stable if members are ever reordered.
        /// </summary>
        BINARY = 0,
        ANALOG = 1,
        TEXT = 2
    }
}
