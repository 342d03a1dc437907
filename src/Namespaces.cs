// Namespaces the wizards import and of which they use no type.
namespace DRABEVAN.Wizard_Export_300.Databasedirector
{
}
