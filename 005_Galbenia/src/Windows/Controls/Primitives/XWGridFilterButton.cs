/*
 * A toggle button for one saved grid filter. It holds the filter's name and data, and its IsActive
 * flag drives both the caption and the visual state. Setting FilterName or IsActive refreshes the
 * caption at once. The constructor does the same once, so a new button starts inactive, with the
 * "执行" prefix and the Normal state. Filter can be replaced without changing anything on screen.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Galbenia.Collections;

namespace Galbenia.Windows.Controls.Primitives
{
    public class XWGridFilterButton : Galbenia.Windows.Controls.Button
    {
        string filterName;
        bool isActive;
        IHashObject filter;

        public string FilterName
        {
            get
            {
                // A null name reads as empty, so the caption shows "【执行】" or "【取消】" with nothing
                // after it, never a null.
                if (filterName == null)
                {
                    return string.Empty;
                }
                else
                    return filterName;
            }
            set
            {
                filterName = value;
                RefreshText();
            }
        }

        public bool IsActive
        {
            get { return isActive; }
            set 
            { 
                isActive = value;
                RefreshText();
                // Caption and visual state are both refreshed so that the label and the pressed
                // look always agree with the flag.
                SetVisualState();
            }
        }

        public IHashObject Filter
        {
            get
            {
                return filter;
            }
            set
            {
                filter = value;
            }
        }

        public XWGridFilterButton(string filterName, IHashObject filter)
        {
            // Fields are assigned directly rather than through the setters, so the caption and
            // state are refreshed once below instead of once per setter.
            this.filterName = filterName;
            this.filter = filter;

            RefreshText();
            SetVisualState();
        }

        private void SetVisualState()
        {
            if (isActive)
            {
                // An active filter stays in the "Pressed" state so it keeps looking pushed in
                // after the click ends. An inactive one returns to "Normal".
                VisualStateManager.GoToState(this, "Pressed", true);
            }
            else
            {
                VisualStateManager.GoToState(this, "Normal", true);
            }
        }

        private void RefreshText()
        {
            this.Text = GetShowText();
        }

        private string GetShowText()
        {
            // An active button shows "取消" and an inactive one shows "执行". For example, an inactive
            // filter named A reads "【执行】A".
            string youxiao = isActive ? "取消" : "执行";

            return string.Format("【{0}】{1}", youxiao, FilterName);
        }
    }
}
