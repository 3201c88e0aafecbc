/*
 * Overlays an HTML iframe on the Silverlight page, lined up with a Silverlight element that
 * subclasses supply through GetFrameElement. On the first Loaded event it creates an absolutely
 * positioned div in the page body holding the iframe and a hidden element, and adds a script whose
 * functions set or click that hidden element. When the iframe loads, its html element is hooked
 * for ESC and elements whose ids are in CloseControlId are hooked for clicks, and both paths close
 * Form. Form notifications move the div (drag, ResetPosition), hide or show it (deactivate,
 * activate) and remove it from the body on close.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Browser;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 浏览器窗口
    /// </summary>
    public abstract class HtmlControlBase : EditControl, INotifyFormClosed, INotifyFormDragged, INotifyFormDeactivated, INotifyFormActivated, IHtmlControl {
        /// <summary>
        /// Guards DoLoaded so the HTML elements are created once, because Loaded can fire again
        /// when the control re-enters the visual tree.
        /// </summary>
        private bool isLoaded = false;

        /// <summary>
        /// Protected so subclasses such as WebBrowser can set attributes on it; it is null before
        /// the first load and after the form closes.
        /// </summary>
        protected HtmlElement iFrame;
        private HtmlElement hostElement;
        private List<string> closeControlIds;
        private HtmlElement hiddenElement;
        private bool isCloseInEsc;
        private bool isShowFrameBorder;
        /// <summary>
        /// Supplies the Silverlight element whose page position and actual size the host div and
        /// iframe are made to match.
        /// </summary>
        protected abstract FrameworkElement GetFrameElement();

        public HtmlControlBase() {
            HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            IsShowFrameBorder = false;
            this.Loaded += (sender, e) => {
                if (!isLoaded) {
                    DoLoaded();
                }
                isLoaded = true;
            };
        }

        private void DoLoaded() {
            // NaN means no Width was set, so a default of 800 by 600 is applied before the HTML
            // elements are created.
            if (double.IsNaN(this.Width)) {
                this.Width = 800;
            }
            if (double.IsNaN(this.Height)) {
                this.Height = 600;
            }
            CreateElement();
        }

        private void CreateElement() {
            HtmlDocument doc = HtmlPage.Document;

            // The host div is absolutely positioned so that RefreshSize can place it with pixel
            // left and top values, and a fresh Guid gives each instance a distinct id.
            hostElement = doc.CreateElement("div");
            hostElement.SetStyleAttribute("position", "absolute");
            hostElement.SetStyleAttribute("zIndex", "0");
            hostElement.Id = Guid.NewGuid().ToString();

            iFrame = HtmlPage.Document.CreateElement("iframe");
            iFrame.SetStyleAttribute("position", "relative");
            iFrame.SetStyleAttribute("left", "0px");
            iFrame.SetStyleAttribute("top", "0px");
            // A false border gives "no"; true gives the string produced by bool.ToString, which is
            // "True".
            iFrame.SetAttribute("frameBorder", IsShowFrameBorder == false ? "no" : IsShowFrameBorder.ToString());
            iFrame.AttachEvent("onblur", new EventHandler(IFrameOnblur));
            iFrame.Id = Guid.NewGuid().ToString();

            // onload is attached before DoInitElement, so a src set there (as WebBrowser does)
            // leads to iFrame_Load when the page loads.
            AttachOnload();

            DoInitElement();
            RefreshSize();

            // The value attribute acts as a flag: Silverlight_setCloseCurrentPage sets it to "1",
            // Silverlight_setCloseAll resets it to "0", and iFrame_KeyDown allows ESC to close
            // only while it is "0". closePage clicks this element, and that click closes Form
            // through FormClose.
            hiddenElement = doc.CreateElement("hidden");
            hiddenElement.Id = "hiddenId";
            hiddenElement.AttachEvent("onclick", new EventHandler(FormClose));
            hiddenElement.SetAttribute("value", "0");
            string script = @"function Silverlight_setCloseCurrentPage(){window.document.getElementById(""hiddenId"").setAttribute(""value"", ""1"");} ";
            script += @" function Silverlight_setCloseAll(){window.document.getElementById(""hiddenId"").setAttribute(""value"", ""0"");}";
            script += @" function closePage(){window.document.getElementById(""hiddenId"").click();}";

            HtmlElement scriptEle = HtmlPage.Document.CreateElement("script");
            scriptEle.SetAttribute("type", "text/javascript");
            scriptEle.SetAttribute("text", script);

            // The iframe and hidden element are added to the div, and the div and the script are
            // then appended to the body; getElementById("hiddenId") in the script finds the
            // element only once it is in the document.
            hostElement.AppendChild(this.iFrame);
            hostElement.AppendChild(hiddenElement);

            doc.Body.AppendChild(hostElement);
            doc.Body.AppendChild(scriptEle);

            this.Form.GotFocus += new RoutedEventHandler(Form_GotFocus);
        }

        void FormClose(object sender, EventArgs e) {
            Form.Close();
        }

        void IFrameOnblur(object sender, EventArgs e) {
            SetVisibility();
        }

        void Form_GotFocus(object sender, RoutedEventArgs e) {
            SetVisibility();
        }

        /// <summary>
        /// Applies the style value "null" to visibility on the iframe's parent, which is the host
        /// div; it is called when the iframe loses focus and when Form gets focus.
        /// </summary>
        private void SetVisibility() {
            if (iFrame != null && iFrame.Parent != null) {
                iFrame.Parent.SetStyleAttribute("visibility", "null");
            }
        }

        public List<string> CloseControlId {
            get {
                return closeControlIds;
            }
            set {
                closeControlIds = value;
            }
        }

        public bool IsCloseInEsc {
            get {
                return isCloseInEsc;
            }
            set {
                isCloseInEsc = value;
            }
        }

        private void AttachOnload() {
            iFrame.AttachEvent("onload", new EventHandler(iFrame_Load));
        }

        private void DetachOnload() {
            iFrame.DetachEvent("onload", new EventHandler(iFrame_Load));
        }

        /// <summary>
        /// Detaches the onload handler, then opens the iframe's document, writes the given html
        /// with a Paint.js script tag appended, and closes the document.
        /// </summary>
        protected void SetIFrameHtml(string html) {
            DetachOnload();

            try {
                HtmlWindow container = (iFrame.GetProperty("contentWindow") as HtmlWindow);

                // invoke open for all emulation browsers to allow write
                HtmlDocument iFrameDoc = (container.GetProperty("document") as HtmlDocument);
                iFrameDoc.Invoke("open");

                // The script URL is SitePath followed directly by the R.axd resource query.
                html += string.Format(@"<script src=""{0}R.axd?Galbenia.Web/UI/Silverlight/Paint.js"" type=""text/javascript""></script>", Galbenia.Common.BrowserUtils.SitePath);
                iFrameDoc.Invoke("write", html);
                iFrameDoc.Invoke("close");

            } finally {

            }
        }

        /// <summary>
        /// The DoIFrameLoaded hook runs first; then every element in the iframe document's all
        /// collection is visited once.
        /// </summary>
        void iFrame_Load(object sender, EventArgs e) {
            DoIFrameLoaded();

            ScriptObjectCollection children = ((iFrame.GetProperty("contentWindow") as ScriptObject).GetProperty("document") as ScriptObject).GetProperty("all") as ScriptObjectCollection;
            foreach (HtmlElement element in children) {
                if (!string.IsNullOrEmpty(element.TagName) && element.TagName.ToLower() == "html") {
                    element.AttachEvent("onkeydown", iFrame_KeyDown);
                }

                // This skip applies only to the close-id check; the html element's keydown hook
                // above it has already been attached.
                if (CloseControlId == null || CloseControlId.Count == 0 || string.IsNullOrEmpty(element.Id)) {
                    continue;
                }

                if (CloseControlId.Contains(element.Id)) {
                    element.AttachEvent("onclick", new EventHandler(Frame_Close));
                }
            }
        }

        void iFrame_KeyDown(object sender, HtmlEventArgs e) {
            if (IsCloseInEsc && e.KeyCode == 27 && hiddenElement != null && hiddenElement.GetAttribute("value") == "0") { //ESC键为27
                Form.Close();
            }
        }

        void Frame_Close(object sender, EventArgs e) {
            Form.Close();
        }

        #region 内部方法
        protected virtual void DoInitElement() {
        }

        protected virtual void DoIFrameLoaded() {
        }

        /// <summary>
        /// The div and iframe take the frame element's actual size, and the div also takes its
        /// position. For example, an element at (100, 50) that is 640 by 480 gives the div left
        /// 100px, top 50px, width 640px and height 480px, and the iframe width 640px and height
        /// 480px.
        /// </summary>
        private void RefreshSize() {
            FrameworkElement frameElement = GetFrameElement();

            Point point = UIUtils.GetPosition(frameElement);
            Rect rect = new Rect(point.X, point.Y, frameElement.ActualWidth, frameElement.ActualHeight);

            if (hostElement != null) {
                hostElement.SetStyleAttribute("width", rect.Width + "px");
                hostElement.SetStyleAttribute("height", rect.Height + "px");
                hostElement.SetStyleAttribute("left", rect.Left + "px");
                hostElement.SetStyleAttribute("top", rect.Top + "px");
            }
            if (iFrame != null) {
                iFrame.SetStyleAttribute("width", rect.Width + "px");
                iFrame.SetStyleAttribute("height", rect.Height + "px");
            }
        }
        #endregion

        #region INotifyFormClosed 成员

        /// <summary>
        /// Clearing iFrame makes SetVisibility and subclass code that checks for null skip the
        /// iframe; the host div, with the iframe and hidden element inside it, is removed from the
        /// body.
        /// </summary>
        void INotifyFormClosed.DoFormClosed() {
            if (iFrame != null) {
                DetachOnload();
                iFrame = null;
            }
            if (hostElement != null) {
                HtmlPage.Document.Body.RemoveChild(hostElement);
                hostElement = null;
            }
        }

        #endregion

        #region INotifyFormDragged 成员

        void INotifyFormDragged.DoFormDragged() {
            RefreshSize();
        }

        #endregion

        #region INotifyFormDeactivated 成员

        void INotifyFormDeactivated.DoFormDeactivated() {
            SetIFrameHostVisible(false);
        }
        /// <summary>
        /// An empty display value hands control back to the stylesheet's default, which shows the
        /// div again; "none" hides it while the form is inactive.
        /// </summary>
        private void SetIFrameHostVisible(bool value) {
            if (hostElement != null) {
                hostElement.SetStyleAttribute("display", value ? string.Empty : "none");
            }
        }

        #endregion

        #region INotifyFormActivated 成员

        void INotifyFormActivated.DoFormActivated() {
            SetIFrameHostVisible(true);
        }

        /// <summary>
        /// Stored as VBlock's auto column width setting on this control, not in a field.
        /// </summary>
        public bool AutoWidth {
            get {
                return VBlock.GetAutoColumnWidth(this);
            }
            set {
                VBlock.SetAutoColumnWidth(this, value);
            }
        }

        /// <summary>
        /// Stored as VBlock's auto row height setting on this control.
        /// </summary>
        public bool AutoHeight {
            get {
                return VBlock.GetAutoRowHeight(this);
            }
            set {
                VBlock.SetAutoRowHeight(this, value);
            }
        }
        #endregion

        #region IFrameControl 成员


        public bool IsShowFrameBorder {
            get {
                return isShowFrameBorder;
            }
            set {
                isShowFrameBorder = value;
            }
        }
        #endregion

        #region IHtmlControl 成员

        /// <summary>
        /// The x and y arguments are ignored, and the position is recomputed from GetFrameElement.
        /// </summary>
        void IHtmlControl.ResetPosition(double x, double y) {
            RefreshSize();
        }
        #endregion
    }
}
