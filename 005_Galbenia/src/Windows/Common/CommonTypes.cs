/*
 * Declares shared contracts: a two-value placement enum, a named-variable lookup interface, an
 * interface for handling message commands given a name and parameter hash, and two event-handler
 * delegates.
 */
namespace Galbenia.Windows.Common
{
    public enum AffixationFieldsPosition
    {
        EndOfCurrentColumn,
        EndOfAllColumn
    }

    public interface IVariableHolder
    {
        bool Exists(string name);

        object GetVariable(string name);
    }

    public interface IXWMessageCommandProcessor
    {
        void ProcessMessageCommand(string commandName, Galbenia.Collections.IHashObject commandParams);
    }

    public delegate void XWAttachmentSavedEventHandler(System.Guid tempGuid);

    public delegate void XWGotNewMessageEventHandler();
}
