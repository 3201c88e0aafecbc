/*
 * Next-layer button: isNext is true, and the text and hint come from client settings, falling back
 * to built-in defaults when those are empty.
 */
using Galbenia.Windows.Common;
namespace Galbenia.Windows.Controls
{
    public class XWNextLayerButton : XWLayerButtonBase
    {
        public XWNextLayerButton()
        {
            Text = string.IsNullOrEmpty(XWClientSettings.XWNextLayerButtonText) ? "下一层" : XWClientSettings.XWNextLayerButtonText;
            Hint = string.IsNullOrEmpty(XWClientSettings.XWNextLayerButtonHint) ? "快捷键 →" : XWClientSettings.XWNextLayerButtonHint;
            isNext = true;
        }
    }
}
