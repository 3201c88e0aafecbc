/*
 * Button type whose default style key is its own type, so a theme style keyed by SpeedButton
 * applies.
 */
namespace Galbenia.Windows.Controls
{
    using Galbenia.Windows.Controls.Primitives;

    public class SpeedButton : ButtonBase
    {
        public SpeedButton()
        {
            base.DefaultStyleKey = typeof(SpeedButton);
        }
    }
}
