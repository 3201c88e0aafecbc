/*
 * Rebuilds a lookup of custom report info, keyed by procedure name, from the object array passed
 * to SetData. Each call clears the lookup first, so entries from an earlier call are replaced.
 */
using System.Collections.Generic;
using Galbenia.Windows.Common;
using Galbenia.Collections;

namespace Galbenia.Windows.Controls.IxveRix.Common
{
    /// <summary>
    /// 表示CustomReportConfig的客户端数据缓存消费者
    /// </summary>
    class CustomReportConfigClientCacheConsumer : IClientCacheConsumer
    {


        #region 公共属性

        /// <summary>
        /// 获得或设置字典类型的自定义报表信息
        /// </summary>
        public IDictionary<string, CustomReport.CustomReportInfo> CustomReports
        {
            get;
            private set;

        }
        #endregion

        #region IClientCacheConsumer 成员

        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="value">数据值</param>
        public void SetData(object value)
        {
            if (CustomReports == null)
                //初始化列表
                CustomReports = new Dictionary<string, CustomReport.CustomReportInfo>();

            CustomReports.Clear();
            //从Json数据中得到相应的列表
            object[] reportConfigs = (object[])value;
            // The value must be an object array whose elements are all IHashObject; otherwise one
            // of the casts throws.
            foreach (IHashObject configItem in reportConfigs)
            {
                CustomReport.CustomReportInfo reportInfo = new CustomReport.CustomReportInfo(configItem.GetValue<string>("ReportInfo"));
                reportInfo.IsSystemic = configItem.GetValue<string>("IsSystemic", "false");
                // Dictionary.Add throws on a repeated procedure name, so the call fails and leaves
                // only the items added before it.
                CustomReports.Add(configItem.GetValue<string>("ProcedureName"), reportInfo);
            }
        }

        #endregion
    }
}
