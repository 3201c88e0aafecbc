/*
 * Shared base for display-only labels: it holds the raw text, an optional replacement text and
 * font settings, and leaves drawing to subclasses through RefreshText and RefreshStyle. Setting
 * Text or ReplaceText calls RefreshText at once, while the font setters call RefreshStyle only
 * when the value actually changes. As a data-bound control it loads its text from the form's data
 * controller by DataField and never writes back. As a report control it reports the same
 * DisplayText that is shown. Subclasses raise Click through RaiseClick.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Galbenia.Windows.Common;
using Galbenia.Windows.Data;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// Label的基类
    /// </summary>
    public abstract class LabelBase
        : Control, IDataBoundControl, IReportControl {

        /// <summary>
        /// 原始文本
        /// </summary>
        protected string text;

        /// <summary>
        /// 文本
        /// </summary>
        public string Text {
            get {
                return text;
            }
            set {
                // There is no equality check here, so every assignment, including one from
                // DataBind, triggers a redraw.
                text = value;
                RefreshText();
            }
        }

        /// <summary>
        /// 显示的文本
        /// </summary>
        protected string DisplayText {
            get {
                // A non-empty ReplaceText wins over the stored text. For example, Text "12" with
                // ReplaceText "***" shows "***", and setting ReplaceText back to null or empty
                // shows the processed "12" again.
                return ( string.IsNullOrEmpty( ReplaceText ) ? UIUtils.GetDisplayText( text ) : ReplaceText );
            }
        }

        #region EventClick

        /// <summary>
        /// Click事件
        /// </summary>
        public event EventHandler Click;

        #endregion

        /// <summary>
        /// 替换文本
        /// </summary>
        public string ReplaceText {
            get {
                return replaceText;
            }
            set {
                replaceText = value;
                RefreshText();
            }
        }

        /// <summary>
        /// 字体尺寸
        /// </summary>
        public double? FontSize {
            get {
                return fontSize;
            }
            set {
                if ( fontSize != value ) {
                    fontSize = value;
                    RefreshStyle();
                }
            }
        }

        /// <summary>
        /// 是否是粗体
        /// </summary>
        public bool BoldFont {
            get {
                return boldFont;
            }
            set {
                if ( boldFont != value ) {
                    boldFont = value;
                    RefreshStyle();
                }
            }
        }

        /// <summary>
        /// 自动换行
        /// </summary>
        public bool WordWrap {
            get {
                return wordWrap;
            }
            set {
                if ( wordWrap != value ) {
                    wordWrap = value;
                    RefreshStyle();
                }
            }
        }

        #region ReportField

        private string reportField;

        /// <summary>
        /// 报表字段
        /// </summary>
        public string ReportField {
            get {
                return reportField;
            }
            set {
                reportField = value;
            }
        }

        #endregion;

        /// <summary>
        /// Defaults to true, so labels are included in printing unless this is turned off.
        /// </summary>
        private bool isReportVisible = true;

        /// <summary>
        /// 打印时候是否显示
        /// </summary>
        public bool ReportVisible {
            get {
                return isReportVisible;
            }
            set {
                isReportVisible = value;
            }
        }

        /// <summary>
        /// 报表数据
        /// </summary>
        string IReportControl.ReportText {
            get {
                // Reports receive what the label displays, so a replacement text is reported
                // instead of the raw text.
                return DisplayText;
            }
        }

        #region Initialize

        /// <summary>
        /// 初始化
        /// </summary>
        protected override void Initialize() {
            base.Initialize();

            // 初始化光标
            EventHandler click = Click;
            // Checked once at initialization: only handlers already attached to Click at that
            // point give the hand cursor, and handlers added later do not change it.
            if ( innerElement != null && click != null ) {
                innerElement.Cursor = Cursors.Hand;
            }
        }

        #endregion;

        #region CanFocus

        /// <summary>
        /// 覆盖实现“是否能获得焦点”
        /// </summary>
        /// <returns></returns>
        protected override bool GetCanFocus() {
            // Labels never report that they can take focus.
            return false;
        }

        #endregion;

        #region RefreshText

        /// <summary>
        /// 刷新内容文本
        /// </summary>
        protected abstract void RefreshText();

        #endregion

        private double? fontSize;

        private bool boldFont;

        private bool wordWrap;

        private string replaceText;

        #region DataField

        private string dataField;

        /// <summary>
        /// 关联数据
        /// </summary>
        public string DataField {
            get {
                return dataField;
            }
            set {
                dataField = value;
            }
        }

        #endregion;

        #region DoDataBind

        /// <summary>
        /// 显示关联数据
        /// </summary>
        /// <param name="dataController"></param>
        void IDataBoundControl.DataBind( IFormDataController dataController ) {
            string fieldName = DataField;

            // A label without a DataField is left untouched and keeps whatever Text it already
            // has.
            if ( string.IsNullOrEmpty( fieldName ) ) {
                return;
            }

            // 数据项存在,提取数据 
            object data = dataController.GetValue( fieldName );
            // Going through the Text setter makes the bound value appear immediately via
            // RefreshText.
            Text = UIUtils.ValueToStr( data );
        }

        #endregion;

        #region SaveData

        /// <summary>
        /// 标签没有数据映射。下同
        /// </summary>
        /// <param name="dataController"></param>
        /// <param name="ignoreValidation"></param>
        void IDataBoundControl.SaveData( IFormDataController dataController, bool ignoreValidation ) {
            //什么都不做　
        }

        #endregion;

        #region RaiseClick

        /// <summary>
        /// 触发Click事件
        /// </summary>
        protected void RaiseClick() {
            // The delegate is copied to a local so that the null check and the call use the same
            // handler list.
            EventHandler click = Click;
            if ( click != null ) {
                click( this, EventArgs.Empty );
            }
        }

        #endregion

    }
}
