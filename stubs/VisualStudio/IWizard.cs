// Stand-in for Visual Studio's Microsoft.VisualStudio.TemplateWizard.IWizard (the template
// wizard interface, not served as a package here): the calls Visual Studio makes on a template's
// wizard while it adds an item or a project, in the order RunStarted, ProjectFinishedGenerating /
// ProjectItemFinishedGenerating, BeforeOpeningFile, RunFinished.
using System.Collections.Generic;
using EnvDTE;

namespace Microsoft.VisualStudio.TemplateWizard
{
    public interface IWizard
    {
        void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams);

        void ProjectFinishedGenerating(Project project);

        void ProjectItemFinishedGenerating(ProjectItem projectItem);

        bool ShouldAddProjectItem(string filePath);

        void BeforeOpeningFile(ProjectItem projectItem);

        void RunFinished();
    }
}
