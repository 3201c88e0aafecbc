/*
 * Declares a single callback that receives a property name.
 */
namespace Galbenia.Windows.Gaml {
    /// <summary>
    /// 表达式属性赋值后得到通知的控件
    /// </summary>
    public interface INofifyPropertyEvaluated {
        void DoPropertyEvaluated(string propName);
    }
}
