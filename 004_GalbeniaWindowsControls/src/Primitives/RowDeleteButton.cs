/*
 * A button with its own default style that sets its hint when constructed and, once its template
 * is applied, fills the template's Icon image from a theme resource.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Galbenia.Windows.Controls.Primitives
{
    public class RowDeleteButton : System.Windows.Controls.Button
    {
        public RowDeleteButton()
        {
            this.DefaultStyleKey = typeof(RowDeleteButton);
            Common.UIUtils.SetHint(this, "删除本行");
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template must contain an Image named Icon. A missing part gives null and a
            // NullReferenceException below, and a part of another type gives an
            // InvalidCastException.
            System.Windows.Controls.Image img = (System.Windows.Controls.Image)this.GetTemplateChild("Icon");
            img.Source = Common.UIUtils.GetImageSource(typeof(RowDeleteButton),
                "Themes/DataGrid/rowDelete.png");
        }
    }
}
