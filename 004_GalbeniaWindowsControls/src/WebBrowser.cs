/*
 * Shows a URL inside the iframe from HtmlControlBase, lined up over innerElement. A Url set before
 * the control loads is applied in DoInitElement when the iframe is created; one set later is
 * applied to the iframe at once, after conversion by BrowserUtils.ConvertUrl. Value is stored
 * separately and does not affect the page shown.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Browser;
using Galbenia.Common;

namespace Galbenia.Windows.Controls {
    public class WebBrowser : HtmlControlBase {
        private string url;
        public WebBrowser() {
            this.DefaultStyleKey = typeof(WebBrowser);
        }

        protected override FrameworkElement GetFrameElement() {
            return innerElement;
        }
        protected override void DoInitElement() {
            base.DoInitElement();

            RefreshUrl();
        }

        private void RefreshUrl() {
            iFrame.SetAttribute("src", Galbenia.Common.BrowserUtils.ConvertUrl(url));
        }

        public string Url {
            get {
                return url;
            }
            set {
                url = value;
                // Before the first load, or after the form has closed, iFrame is null and only the
                // field is stored.
                if (iFrame != null) {
                    RefreshUrl();
                }
            }
        }

        private object value;
        public override object Value {
            get {
                return this.value;
            }
            set {
                this.value = value;
            }
        }
    }
}
