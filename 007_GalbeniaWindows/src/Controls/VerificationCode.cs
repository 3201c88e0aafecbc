/*
 * Image control showing a verification code image that the server generates for the current form.
 * Initialize takes the template's inner element as the image and builds a request URL carrying the
 * form ID, a time tick and an optional length; each click or ReFreshVerificationCode call builds a
 * new URL and reloads the image. On save, the bound data field receives the form ID rather than
 * any typed input.
 */
using System;
using Galbenia.Collections;
using System.Windows.Controls;
using System.Windows;
using Galbenia.Windows.Common;
using Galbenia.Windows;
using Galbenia.Windows.Controls.Primitives;
using System.Linq.Expressions;
using Galbenia.Common;
using System.Windows.Input;
using Galbenia.Windows.Data;
using Galbenia.Windows.Editors;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 验证码
    /// </summary>
    public class VerificationCode : Control, IDataBoundControl
    {
        //bitmap
        private System.Windows.Controls.Image image;
        //验证码的位数
        private int length;
        /// <summary>
        /// 构造函数
        /// </summary>
        public VerificationCode()
        {
            HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            VerticalAlignment = System.Windows.VerticalAlignment.Top;
            DefaultStyleKey = typeof(VerificationCode);
        }
        /// <summary>
        /// 重写父类方法
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.Cursor = System.Windows.Input.Cursors.Hand;
            UIUtils.SetHint(this, "点击图片 重新获得验证码");
            // The inner element is cast to Image, so the control's template must supply one.
            image = (System.Windows.Controls.Image)innerElement;
            InitImage();
        }
        /// <summary>
        /// 重写父类方法
        /// </summary>
        protected override bool GetCanFocus()
        {
            // The control is clicked but never receives keyboard focus.
            return false;
        }

        private void InitImage() 
        {
            // The tick is the number of milliseconds since midnight, so each request gets a
            // different URL and a click fetches a new image instead of reusing the same address.
            var ts = (DateTime.Now - DateTime.Today);
            string paramUrl = "?ID=" + this.ID + "&SL=true" + "&Tick=" + (int)ts.TotalMilliseconds;
            if (Length > 0)
            {
                // Length is sent only when it is positive; otherwise the server decides how many
                // characters to use.
                paramUrl += "&Len=" + Length;
            }
             string url = BrowserUtils.GetSysUIUrl("VerificationCode.gspx")+paramUrl;
            image.Source = UIUtils.GetFormImageSource(this, url, UrlKind.Server);
        }
        /// <summary>
        /// 获取当前的FormID
        /// </summary>
        public string ID
        {
            get 
            {
                return this.Form.ID;
            }
        }
        /// <summary>
        /// 重写父类方法
        /// </summary>
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            // After the base handling, any click on the image requests a new code.
            base.OnMouseLeftButtonDown(e);
            InitImage();
        }
        /// <summary>
        /// 强制刷新验证码
        /// </summary>
        public void ReFreshVerificationCode() 
        {
            InitImage();
        }
        /// <summary>
        /// 验证码的位数
        /// </summary>
        public int Length
        {
            get { return this.length; }
            set { this.length = value; }
        }

        string dataField;
        /// <summary>
        /// 获取或设置控件输入值所绑定的数据字段名称
        /// </summary>
        public string DataField
        {
            get
            {
                return this.dataField;
            }
            set
            {
                this.dataField = value;
            }
        }

        /// <summary>
        /// Incoming data is ignored; the image depends only on the form ID.
        /// </summary>
        void IDataBoundControl.DataBind(IFormDataController dataController)
        {
        }

        void IDataBoundControl.SaveData(IFormDataController dataController, bool ignoreValidation)
        {
            if (!string.IsNullOrEmpty(this.DataField))
            {
                // The form ID is written to the field, so the server can match the entered code to
                // the image it issued for this form.
                dataController.SetValue(this.DataField, ID);
            }
        }
    }
}
