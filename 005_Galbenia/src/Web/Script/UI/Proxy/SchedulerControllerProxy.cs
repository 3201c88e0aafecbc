/*
 * Client-side proxy for the scheduler service at one fixed ajax endpoint, built on
 * WebServiceProxy. Each method packs its arguments into a HashObject keyed by the service's
 * parameter names and calls the inherited Invoke with the remote method name. The result is passed
 * to onSuccess: a hash object for reads, adds and updates, and a bool for deletes.
 */
using System;
using Galbenia.Collections;
using Galbenia.Net;

namespace Galbenia.Web.Script.UI.Proxy
{
    public class SchedulerControllerProxy : WebServiceProxy
    {
        public  SchedulerControllerProxy()
            : base("Galbenia.Web/Galbenia.Web.Script.UI.SchedulerController.ajax")
        {
        }

        public void GetDataSource(string controlClientID, DateTime dateTime, Galbenia.Windows.Controls.SchedulerMode mode, WebServiceSucceedEventHandler<IHashObject> onSuccess)
        {
            // The key array and the value array are matched by position, so the names must stay in
            // the same order as the values.
            this.Invoke<IHashObject>("GetDataSource", new HashObject(new string[] { "controlClientID", "dateTime", "mode" }, new object[] { controlClientID, dateTime, mode }), onSuccess);
        }

        public void AddSchedule(string controlClientID, IHashObject schedule, WebServiceSucceedEventHandler<IHashObject> onSuccess)
        {
            this.Invoke<IHashObject>("AddSchedule", new HashObject(new string[] { "controlClientID", "schedule" }, new object[] { controlClientID, schedule }), onSuccess);
        }

        public void UpdateSchedule(string controlClientID, IHashObject schedule, WebServiceSucceedEventHandler<IHashObject> onSuccess)
        {
            this.Invoke<IHashObject>("UpdateSchedule", new HashObject(new string[] { "controlClientID", "schedule" }, new object[] { controlClientID, schedule }), onSuccess);
        }

        public void DeleteSchedule(string controlClientID, IHashObject schedule, WebServiceSucceedEventHandler<bool> onSuccess)
        {
            this.Invoke<bool>("DeleteSchedule", new HashObject(new string[] { "controlClientID", "schedule" }, new object[] { controlClientID, schedule }), onSuccess);
        }
    }
}
