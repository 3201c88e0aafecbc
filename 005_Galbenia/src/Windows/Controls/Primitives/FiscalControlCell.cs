/*
 * Defines a bordered text cell control whose Text, TextAlignment and TextDecorations are
 * dependency properties, so styles and bindings can set them. Editing state is a plain field whose
 * setter drives the decoration. The constructor sets the default look: a 1-pixel red border,
 * vertical centering, empty text, left alignment and font size 10. RightIndex is an integer slot
 * for other code in the assembly and has no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls.Primitives
{
    public class FiscalControlCell : Control
    {
        /// <summary>
        /// These properties are registered with null metadata, so they have no default value and no
        /// change callback; the constructor sets the starting values instead.
        /// </summary>
        private static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register("TextAlignment",
                                                                                                      typeof(TextAlignment),
                                                                                                      typeof(FiscalControlCell),
                                                                                                      null);

        private bool isEditing;
        private static readonly DependencyProperty TextDecorationsProperty = DependencyProperty.Register("TextDecorations",
                                                                                                        typeof(TextDecorationCollection),
                                                                                                        typeof(FiscalControlCell),
                                                                                                        null);

        private static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string),
                                                                                              typeof(FiscalControlCell), null);

        private int rightIndex;

        public FiscalControlCell()
        {
            // Makes the control pick up the default template keyed by its own type.
            DefaultStyleKey = typeof(FiscalControlCell);

            BorderThickness = new Thickness(1);
            BorderBrush = ColorUtils.CreateSolidColorBrush("Red");
            VerticalAlignment = VerticalAlignment.Center;
            // Without this the registered string would start as null, and Text would return null
            // until set.
            Text = "";
            TextAlignment = TextAlignment.Left;
            FontSize = 10;
        }

        public TextAlignment TextAlignment
        {
            get { return (TextAlignment)GetValue(TextAlignmentProperty); }
            set { SetValue(TextAlignmentProperty, value); }
        }


        public TextDecorationCollection TextDecorations
        {
            get { return (TextDecorationCollection)GetValue(TextDecorationsProperty); }
            set { SetValue(TextDecorationsProperty, value); }
        }

        /// <summary>
        /// This is not a dependency property, so it can't be bound or styled. Turning it on
        /// underlines the text, and turning it off clears all decorations, including any that were
        /// set directly.
        /// </summary>
        public bool IsEditing
        {
            get { return isEditing; }
            set
            {
                this.isEditing = value;
                if (isEditing) TextDecorations = System.Windows.TextDecorations.Underline;
                else TextDecorations = null;
            }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        internal int RightIndex
        {
            get { return rightIndex; }
            set { rightIndex = value; }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
    }
}
