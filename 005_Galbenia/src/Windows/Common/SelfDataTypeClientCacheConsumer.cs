/*
 * Turns a cached list of self-defined data types into registered selectors: for each entry it
 * reads the integer "_id" and the "name", builds an XWSelfDataSelector for that id, and registers
 * it under "__SelfDataType" plus the id.
 */
using System.Collections.Generic;
using System.Collections;
using Galbenia.Windows.Controls;
using Galbenia.Collections;
using Galbenia.Windows.Controls.Editors;

namespace Galbenia.Windows.Common
{
    /// <summary>
    /// 自定义本地数据缓存的数据消费者
    /// </summary>
    public class SelfDataTypeClientCacheConsumer : IClientCacheConsumer
    {
        public void SetData(object value)
        {
            // A null value returns before anything is unregistered, leaving the current
            // registrations as they are.
            if (value == null)
                return;

            //解除所有已注册的自定义数据
            
            IList selfDataTypeList = (IList)value;

            XWSelectorManager.UnregisterSelectors("__SelfDataType");

            foreach (IHashObject ho in selfDataTypeList)
            {
                int id = ho.GetValue<int>("_id");

                XWSelfDataSelector selfDataSelector = new XWSelfDataSelector(id);

                // For id 12 the selector name is "__SelfDataType12"; the same string is also
                // passed as the final argument.
                string selectorName = "__SelfDataType" + id.ToString();

                XWSelectorManager.RegisterSelector(selectorName, selfDataSelector.GetType(), ho.GetValue<string>("name"), XWSelectorKind.SupportsBoth, selectorName);
            }
        }

    }
}
