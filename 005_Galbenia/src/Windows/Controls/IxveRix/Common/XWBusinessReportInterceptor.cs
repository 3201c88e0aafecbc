/*
 * Print interceptor that decides whether a business report may print under the user-configured
 * limit rules held in ReportLimitDataCustomer.ReportLimitData. DoCheckReport applies rules only
 * when the form's action implements IXWReportLimit and limit data is loaded; otherwise it prints
 * at once. With rules, the action fills an XWReportLimitContext, then PrintReport asks the data
 * service for the bill's print count, either overall or for the current user. PrintReportControl
 * compares that count with the configured maximum, and SavePrintReportRecord records the print and
 * calls DoReport.
 */
using System;
using Galbenia.IxveRix.Script.Proxy;
using Galbenia.Net;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.IxveRix.UI;

namespace Galbenia.Windows.Controls.IxveRix.Common
{
    /// <summary>
    /// XW用户可配置规则的打印拦截器.
    /// </summary>
    public class XWBusinessReportInterceptor : IBusinessReportInterceptor
    {
        public void DoCheckReport(BusinessReportInterceptorCheckReportEventArgs e)
        {
            PageAction action = e.Form.Action;

            if (action is IXWReportLimit && ReportLimitDataCustomer.ReportLimitData != null)
            {//数据配置需要限制打印规则
                XWReportLimitContext context = new XWReportLimitContext();

                IXWReportLimit reportLimit = (IXWReportLimit)action;

                // GetLimit returns the context to use, which replaces the one created above;
                // IsLimit true means printing is allowed.
                context = reportLimit.GetLimit(context);

                if (!context.IsLimit) throw new Exception("没有打印权限.");//不允许打印

                PrintReport(context,e);
            }
            else
            {//不需要规则限制
                e.DoReport();
            }
        }

        public void DoAfterReport(BusinessReportInterceptorAfterReportEventArgs e)
        {
        }

        public void DoNoReport(BusinessReportInterceptorNoReportEventArgs e)
        {
        }

        private void PrintReport(XWReportLimitContext context,BusinessReportInterceptorCheckReportEventArgs e)
        {
            //获取数据库中的打印限额
           
            XWDataServiceProxy service = new XWDataServiceProxy();

            // When "printCount" is false no count is read or saved and the report prints
            // immediately.
            if (ReportLimitDataCustomer.ReportLimitData.GetValue<bool>("printCount"))//控制打印次数
            {
                if (ReportLimitDataCustomer.ReportLimitData.GetValue<bool>("radioAllCount"))
                {//单据所有用户所有次数限制
                    // The limit check continues inside this callback once the count arrives from
                    // the service.
                    service.GetReportRecordCount(context.BillNo,
                        (count) =>
                        {
                            PrintReportControl(service,context,e,count,"allCount",false);
                        });
                }
                else
                {//单据按单个用户次数限制

                    service.GetReportRecordCountByUserId(context.BillNo,
                         (count) =>
                         {
                             PrintReportControl(service,context,e,count,"custmorCount",true);
                         });
                }
            }
            else
            {//不限制打印次数
                e.DoReport();
            }
        }

        private void PrintReportControl(XWDataServiceProxy service,
            XWReportLimitContext context, BusinessReportInterceptorCheckReportEventArgs e, int count, string countName,bool isSaveByUser)
        {
            // Example: with a configured limit of 3, a count of 2 saves a record with count 3 and
            // prints; a count of 3 goes to the password or error branch.
            if (count < ReportLimitDataCustomer.ReportLimitData.GetValue<int>(countName))
            {//未超过打印次数限制
                SavePrintReportRecord(service,
                    context,
                    e,
                    ++count,
                    isSaveByUser);
            }
            else
            {
                if (ReportLimitDataCustomer.ReportLimitData.GetValue<bool>("inputPassword"))
                {//允许输入密码
                    ReportLimitPasswordAction action = new ReportLimitPasswordAction();

                    // The handler compares the typed text with the configured "password"; a match
                    // saves the record and prints, anything else only shows a message.
                    action.Form.Ok += (sender, e1) =>
                    {
                        if (action.Form.password != null
                            && action.Form.password.Text.Equals(ReportLimitDataCustomer.ReportLimitData.GetValue<string>("password")))
                        {
                            SavePrintReportRecord(service,
                                context,
                                e,
                                count,
                                isSaveByUser);
                        }
                        else
                        {
                            MessageBox.Show("打印密码不正确。");
                        }
                    };
                    action.ExecuteModal();
                }
                else
                {
                    throw new Exception("打印次数已超过限制，请联系管理员。");
                }
            }
        }

        /// <summary>
        /// 增加单据的打印记录，并且允许打印.
        /// </summary>
        private void SavePrintReportRecord(XWDataServiceProxy service
            ,XWReportLimitContext context
            , BusinessReportInterceptorCheckReportEventArgs e, int count, bool isSaveByUser)
        {
            // isSaveByUser picks the per-user record, matching the per-user count that PrintReport
            // read.
            if (isSaveByUser)
            {
                service.SaveReportRecordByUserId(context.BillNo,
                    count,
                    () => { });
            }
            else
            {
                service.SaveReportRecord(context.BillNo,
                    count,
                    () => { });
            }

            // DoReport runs straight after the save request is sent; the empty callbacks mean
            // printing does not wait for the save to finish.
            e.DoReport();

        }
    }
}
