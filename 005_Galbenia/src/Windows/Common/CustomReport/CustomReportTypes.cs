/*
 * Two enums: the edit control kinds, and parameters classed as Input, Output or Other.
 */
namespace Galbenia.Windows.Common.CustomReport
{
    public enum ControlType
    {
        CheckBox,
        TextEdit,
        DropDownEdit,
        CheckBoxList
    }

    public enum ParameterType
    {
        Input,
        Output,
        Other
    }
}
