// Stand-in for the plug-in that the report host component (see ReportHost.cs) holds: the report
// program (part 002, assembly Galbenia.Report) running in an instance of its own. It lives in the
// application domain the host creates for it, loads the program's assembly by name, as a host
// loads its plug-in, creates the program's App with the domain's start parameters and runs it on
// a thread of its own; the host's calls then go to the scripting object that App registers with
// the page as "Facade", on the program's thread.
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Browser;
using System.Windows.Threading;

namespace GalbeniaReport
{
    public sealed class ReportProgram : MarshalByRefObject
    {
        private Dispatcher dispatcher;
        private ScriptObject facade;

        /// <summary>
        /// Starts the program and waits until it has started; throws when it cannot start.
        /// </summary>
        public void Start()
        {
            ManualResetEvent started = new ManualResetEvent(false);
            string error = null;
            Thread thread = new Thread(delegate()
            {
                try
                {
                    this.Run(started);
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                    started.Set();
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            started.WaitOne();
            if (error != null)
            {
                throw new InvalidOperationException("The report program did not start: " + error);
            }
            this.facade = HtmlPage.ScriptableObjects["Facade"];
        }

        /// <summary>
        /// Creates App (its static constructor registers the Facade) and runs it; reports the start
        /// once App has shown its first page.
        /// </summary>
        private void Run(ManualResetEvent started)
        {
            Type appType = Assembly.Load("Galbenia.Report").GetType("Galbenia.Report.App", true);
            System.Windows.Application app = (System.Windows.Application)Activator.CreateInstance(appType);
            app.Startup += delegate
            {
                this.dispatcher = app.Dispatcher;
                started.Set();
            };
            app.Run();
        }

        /// <summary>Calls a Facade member on the program's thread and returns its result.</summary>
        public object Invoke(string name, object[] args)
        {
            return this.OnProgramThread(delegate { return this.facade.Invoke(name, args); });
        }

        public void SetProperty(string name, object value)
        {
            this.OnProgramThread(delegate
            {
                this.facade.SetProperty(name, value);
                return null;
            });
        }

        /// <summary>
        /// An error of the program comes back as its message only: the program's own exception
        /// types do not cross to the host's domain.
        /// </summary>
        private object OnProgramThread(Func<object> call)
        {
            object result = null;
            string error = null;
            this.dispatcher.Invoke(new Action(delegate
            {
                try
                {
                    result = call();
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
            }));
            if (error != null)
            {
                throw new InvalidOperationException(error);
            }
            return result;
        }

        /// <summary>The program lives as long as the host's domain.</summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
