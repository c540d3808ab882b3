using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Cloud_Workspace_Client
{
    /// <summary>
    /// Loads the DLLs embedded in the executable, so that AssemblyResolve can answer from them.
    /// </summary>
    public static class EmbeddedAssembly
    {
        private static readonly Dictionary<string, Assembly> Assemblies = new Dictionary<string, Assembly>();

        public static void Load(string embeddedResource, string fileName)
        {
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(embeddedResource))
            {
                if (stream == null)
                    throw new FileNotFoundException(embeddedResource + " is not embedded in the executable.", fileName);

                var bytes = new byte[stream.Length];
                stream.Read(bytes, 0, bytes.Length);
                var assembly = Assembly.Load(bytes);
                Assemblies[assembly.FullName] = assembly;
            }
        }

        public static Assembly Get(string assemblyFullName)
        {
            Assemblies.TryGetValue(assemblyFullName, out var assembly);
            return assembly;
        }
    }
}
