/*
 * Defines a list item whose Content, Height and Name are stored as dependency properties, so they
 * can be set from XAML or bound. The ContentProperty attribute lets child markup fill Content
 * directly.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Galbenia.Windows.Controls
{
    [ContentProperty("Content")]
    public class ComboBoxItem : ListItem
    {
        public ComboBoxItem()
        {
        }

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public static readonly DependencyProperty ContentProperty =
                DependencyProperty.Register("Content", typeof(object), typeof(ComboBoxItem), null);

        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        public static readonly DependencyProperty HeightProperty =
                DependencyProperty.Register("Height", typeof(double), typeof(ComboBoxItem), null);

        /// <summary>
        /// Name reads and writes the framework's shared Name property rather than a property
        /// registered on this class.
        /// </summary>
        public string Name
        {
            get { return (string)GetValue(FrameworkElement.NameProperty); }
            set { SetValue(FrameworkElement.NameProperty, value); }
        }
    }
}
