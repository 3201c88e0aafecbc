/*
 * Holds a template style's name, its index and its content, and builds the label shown for it,
 * which gets an index prefix only when the index is non-zero.
 */
namespace Galbenia.Report.Elements
{
    public class TemplateStyleInfo
    {
        private string styleName;
        private int styleIndex = 0;
        private string content = string.Empty;

        public string StyleName
        {
            get { return styleName; }
            set { styleName = value; }
        }

        public int StyleIndex
        {
            get { return styleIndex; }
            set { styleIndex = value; }
        }

        internal string StyleContent 
        { 
            get{return content;}
            set { content = value; }
        }

        internal string StyleDisplayName
        {
            get
            {
                // Index 0 shows the bare name; index 3 with name "A" shows "3:A".
                if (StyleIndex == 0)
                {
                    return StyleName;
                }
                return string.Format("{0}:{1}", StyleIndex, StyleName);
            }
        }
    }
}
