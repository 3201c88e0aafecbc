// Stand-ins for Silverlight's System.Windows.Deployment and AssemblyPart: the package (XAP) the
// plug-in downloaded and the assemblies listed in it. The program here is not a package, so the
// list of parts is empty.
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace System.Windows
{
    public sealed class Deployment
    {
        private static readonly Deployment current = new Deployment();
        private readonly List<AssemblyPart> parts = new List<AssemblyPart>();

        public static Deployment Current
        {
            get { return current; }
        }

        public IList<AssemblyPart> Parts
        {
            get { return this.parts; }
        }
    }

    public sealed class AssemblyPart
    {
        public string Source { get; set; }

        public Assembly Load(Stream assemblyStream)
        {
            MemoryStream buffer = new MemoryStream();
            assemblyStream.CopyTo(buffer);
            return Assembly.Load(buffer.ToArray());
        }
    }
}
