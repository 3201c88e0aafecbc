/*
 * Rich-text class with only a parameterless constructor and a Text method that returns an empty
 * string.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows;

namespace Galbenia.Windows.Controls
{
    public class XWRichText
    {
        public XWRichText()
        {
        }
        public string Text()
        {
            return "";
        }
    }
}
