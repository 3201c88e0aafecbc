/*
 * Declares page hosting: showing a page by url with page and form parameters and a target,
 * refreshing pages or a given form, showing or activating forms, plus page count, forms and a
 * settable active form.
 */
using Galbenia.Collections;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 以多页方式显示页面的面板
    /// </summary>
    public interface IMDIPanel {
        Form InternalShowPage(string url, IHashObject pageParams, IHashObject formParams, MDITarget target);

        void InternalRefreshPage(string url, IHashObject pageParams);

        void RefreshForm(Form oldForm, string url, IHashObject pageParams);

        void ShowForm(Form form, MDIVisualState visualState);

        bool ActivateForm(string url, IHashObject pageParams);

        int PageCount { get; }

        Form[] Forms { get; }

        Form ActiveForm { get; set; }
    }
}
