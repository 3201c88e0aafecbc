// Stand-in for Silverlight's System.Windows.Interop.SilverlightHost (the plug-in that hosts the
// program is not available here). Its start parameters come from the setting
// GALBENIA_INIT_PARAMS ("name=value,name=value", as a page passes initParams to the plug-in): the
// data of that name of the program's application domain, where a host that starts the program in
// a domain of its own puts it (the report host component's stand-in does), else the environment
// variable. Its size comes from GALBENIA_HOST_WIDTH and GALBENIA_HOST_HEIGHT (1024 x 768 when not
// set).
using System.Collections.Generic;
using System.Globalization;

namespace System.Windows.Interop
{
    public sealed class SilverlightHost
    {
        private static SilverlightHost current;
        private readonly IDictionary<string, string> initParams = new Dictionary<string, string>();
        private readonly Content content = new Content();

        private SilverlightHost()
        {
            string text = AppDomain.CurrentDomain.GetData("GALBENIA_INIT_PARAMS") as string ?? Environment.GetEnvironmentVariable("GALBENIA_INIT_PARAMS");
            if (!string.IsNullOrEmpty(text))
            {
                foreach (string pair in text.Split(','))
                {
                    int i = pair.IndexOf('=');
                    if (i > 0)
                    {
                        this.initParams[pair.Substring(0, i).Trim()] = pair.Substring(i + 1).Trim();
                    }
                }
            }
        }

        /// <summary>The host of this program.</summary>
        internal static SilverlightHost Current
        {
            get { return current ?? (current = new SilverlightHost()); }
        }

        public IDictionary<string, string> InitParams
        {
            get { return this.initParams; }
        }

        public Content Content
        {
            get { return this.content; }
        }
    }

    /// <summary>The plug-in's display area.</summary>
    public sealed class Content
    {
        public double ActualWidth
        {
            get { return ReadSize("GALBENIA_HOST_WIDTH", 1024); }
        }

        public double ActualHeight
        {
            get { return ReadSize("GALBENIA_HOST_HEIGHT", 768); }
        }

        private static double ReadSize(string setting, double defaultValue)
        {
            double value;
            string text = Environment.GetEnvironmentVariable(setting);
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }
    }
}
