/*
 * Base for large toolbar items that take neither focus nor a tab stop and show a template
 * separator when BeginGroup is set. The flag is stored until the template is applied.
 */
using System.Windows.Controls;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
    public abstract class LargeToolItem : Control
    {
        private bool beginGroup;
        private ToolBarSeparator seperator;

        public LargeToolItem()
        {
            this.IsTabStop = false;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The part is looked up by the name "Seperator" as spelled here, so the template must
            // use that spelling.
            this.seperator = this.GetTemplateChild("Seperator") as ToolBarSeparator;
            InitSeperator();
        }

        protected override bool GetCanFocus()
        {
            return false;
        }

        private void InitSeperator()
        {
            UIUtils.SetElementVisible(this.seperator, this.beginGroup);
        }

        public bool BeginGroup
        {
            get { return this.beginGroup; }
            set
            {
                this.beginGroup = value;

                if (this.IsInitialized)
                {
                    InitSeperator();
                }
            }
        }
    }
}
