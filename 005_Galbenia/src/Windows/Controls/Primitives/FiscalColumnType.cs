using System.Windows;
using System.Windows.Controls;
using Galbenia.Collections;
using Galbenia.IxveRix.Script.Proxy;

namespace Galbenia.Windows.Controls.Primitives
{
    #region FiscalColumnType
    /// <summary>
    /// 账务栏类型(借，贷，外币金额）
    /// </summary>
    public enum FiscalColumnType
    {
        ///<summary>
        /// 借栏
        ///</summary>
        Debit ,
        /// <summary>
        ///  贷栏 
        /// </summary>
        Credit,
        /// <summary>
        ///  外币金额栏 
        /// </summary>
        Foreign  
    }
    #endregion
}
