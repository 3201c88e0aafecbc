/*
 * Lets an implementer decide from a page's parameters whether opening a form needs checking.
 */
using Galbenia.Collections;

namespace Galbenia.Windows.Controls
{

    public interface ICheckFormCanOpen
    {
        bool NeedCheckFormCanOpen(IHashObject pageParams);
    }
}
