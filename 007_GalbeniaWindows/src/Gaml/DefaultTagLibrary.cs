/*
 * Registers the core control types under the tag prefix "c" and exposes one shared instance that
 * is built lazily. The constructor does all the registering, so any code that reads Instance gets
 * a library that already holds all 53 types. Each type is passed as a Type through typeof, so
 * every control listed must be visible to this assembly at compile time.
 */
using Galbenia.Silverlight.Extensions;

using Galbenia.Windows.Controls;

namespace Galbenia.Windows.Gaml
{
    internal class DefaultTagLibrary : TagLibrary
    {
        /// <summary>
        /// Cache behind Instance; stays null until the first read.
        /// </summary>
        private static TagLibrary instance;

        internal static TagLibrary Instance
        {
            get
            {
                // The first read runs the constructor, and with it every registration; later reads
                // return that same cached object.
                if (instance == null)
                {
                    instance = new DefaultTagLibrary();
                }

                return instance;
            }
        }

        /// <summary>
        /// "c" is the tag prefix, and the other two arguments go to the base constructor unchanged.
        /// The body runs after the base constructor, so base state is set up before the first
        /// RegisterTag call.
        /// </summary>
        public DefaultTagLibrary() : base("c", "Galbenia.Windows.Controls", "Galbenia.Windows.Controls")
        {
            // Each call hands over the control's Type itself. Renaming or removing a listed
            // control breaks the build here rather than failing at lookup time.
            RegisterTag(typeof(Label));
            RegisterTag(typeof(TextLabel));
            RegisterTag(typeof(Image));
            RegisterTag(typeof(MemoEdit));
            RegisterTag(typeof(ButtonEdit));
            RegisterTag(typeof(FileEdit));
            RegisterTag(typeof(ListItem));
            RegisterTag(typeof(SelectorEdit));
            RegisterTag(typeof(PasswordEdit));
            RegisterTag(typeof(VBlock));
            RegisterTag(typeof(HBlock));
            RegisterTag(typeof(GridBlock));
            RegisterTag(typeof(RootPanel));
            RegisterTag(typeof(VPanel));
            RegisterTag(typeof(HPanel));
            RegisterTag(typeof(Form));
            RegisterTag(typeof(TextEdit));
            RegisterTag(typeof(VSpacer));
            RegisterTag(typeof(HSpacer));
            RegisterTag(typeof(RowSpacer));
            RegisterTag(typeof(Calendar));
            RegisterTag(typeof(NumberEdit));
            RegisterTag(typeof(SpinEdit));
            RegisterTag(typeof(TimeEdit));
            RegisterTag(typeof(Button));
            RegisterTag(typeof(OkButton));
            RegisterTag(typeof(CancelButton));
            RegisterTag(typeof(CloseButton));
            RegisterTag(typeof(SpeedButton));
            RegisterTag(typeof(Hotkey));
            RegisterTag(typeof(CheckBox));
            RegisterTag(typeof(RadioButton));
            RegisterTag(typeof(DropDownEdit));
            RegisterTag(typeof(ListBox));
            RegisterTag(typeof(HiddenField));
            RegisterTag(typeof(DateEdit));
            RegisterTag(typeof(FileUpload));
            RegisterTag(typeof(Run));
            RegisterTag(typeof(DateLimitEdit));
            RegisterTag(typeof(ImageButton));
            RegisterTag(typeof(ImageAnimation));
            RegisterTag(typeof(LinkButton));
            RegisterTag(typeof(VerificationCode));
            RegisterTag(typeof(MenuItem));
            RegisterTag(typeof(MenuBar));
            RegisterTag(typeof(DynamicMenu));
            RegisterTag(typeof(PopupMenu));
            RegisterTag(typeof(WrapPanel));
            RegisterTag(typeof(ProgressBar));
            RegisterTag(typeof(TrackBar));
            RegisterTag(typeof(Block));
            RegisterTag(typeof(HLine));
            RegisterTag(typeof(VLine));
        }
    }
}
