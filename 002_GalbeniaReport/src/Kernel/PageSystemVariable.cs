/*
 * Keeps a single lazily created collection of string-keyed object values; the private constructor
 * means only this class can create one.
 */
namespace Galbenia.Report.Kernel
{
    /// <summary>
    /// 页面系统变量，如页码、页眉、页脚等变量
    /// </summary>
    public class  PageSystemVariable:VariableCollection<string,object>
    {        
        
        private static PageSystemVariable instance = null;
        private PageSystemVariable() { }
        private static PageSystemVariable Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PageSystemVariable();
                }
                return instance;
            }
        }

        private static PageSystemVariable NewInstance
        {
            get
            {
                // Clearing the field first makes Instance build a fresh, empty collection, which
                // later Instance reads then return.
                instance = null;
                return PageSystemVariable.Instance;
            }
        }
    }
}
