/*
 * Plain List of TreeNode; adds nothing but a parameterless constructor.
 */
using System.Collections.Generic;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
    public class TreeNodeCollection : List<TreeNode>
    {
        public TreeNodeCollection()
        {
        }

    }

}
