/*
 * Declares three internal column and control contracts: an after-data-bind callback, a source of
 * report image field info, and per-row cell hint text.
 */
using System.Collections.Generic;
using Galbenia.Windows.Controls;
using Galbenia.Common;

namespace Galbenia.Windows.Controls
{
    #region IColumnAfterDataBind
    internal interface IColumnAfterDataBind
    {
        void DoAfterDataBind();
    }
    #endregion

    #region IMultiImageReportControl
    internal interface IMultiImageReportControl
    {
        System.Collections.Generic.IList<ReportImageFieldInfo> GetImages();
    }
    #endregion

    #region INeedCellHintColumn
    internal interface INeedCellHintColumn
    {
        bool NeedCellHint { get; }
        /// <summary>
        /// Hint text is computed from the whole row passed in.
        /// </summary>
        string GetCellHintText(Galbenia.Windows.Controls.Primitives.DataGridRow row);
    }
    #endregion

}
