// Stand-in for Visual Studio's Microsoft.VisualStudio.TemplateWizard.WizardRunKind (not served as a
// package here): what kind of template Visual Studio is running the wizard for.
namespace Microsoft.VisualStudio.TemplateWizard
{
    public enum WizardRunKind
    {
        AsNewItem = 1,
        AsNewProject = 2
    }
}
