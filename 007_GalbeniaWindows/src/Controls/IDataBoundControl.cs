/*
 * Declares a data field name plus loading from, and saving to, an IFormDataController, with an
 * option to skip validation.
 */
using Galbenia.Windows.Data;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 绑定到窗体数据的控件
    /// </summary>
    public interface IDataBoundControl {
        string DataField { get; set; }

        void DataBind(IFormDataController dataController);

        void SaveData(IFormDataController dataController, bool ignoreValidation);
    }
}
