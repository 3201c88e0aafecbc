/*
 * Previous-layer button: isNext is false, and the text and hint come from client settings, falling
 * back to built-in defaults when those are empty.
 */
using Galbenia.Windows.Common;
namespace Galbenia.Windows.Controls
{
    public class XWPrevLayerButton : XWLayerButtonBase
    {
        public XWPrevLayerButton()
        {
            Text = string.IsNullOrEmpty(XWClientSettings.XWPrevLayerButtonText) ? "上一层" : XWClientSettings.XWPrevLayerButtonText;
            Hint = string.IsNullOrEmpty(XWClientSettings.XWPrevLayerButtonHint) ? "快捷键 ←" : XWClientSettings.XWPrevLayerButtonHint;
            isNext = false;
        }
    }
}
