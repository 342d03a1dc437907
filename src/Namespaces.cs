// Namespaces the wizards import and of which they use no type.
namespace DRABEVAN.Wizard_Export_300.Databasedirector
{
}
namespace DRABEVAN.Wizard_Export_220.Modeler
{
}
namespace DRABEVAN.Wizard_Export_220.Modeler.Initialiser
{
}
namespace DRABEVAN.Wizard_Export_220.Database
{
}
namespace DRABEVAN.Wizard_Export_220.Enumerations
{
}
