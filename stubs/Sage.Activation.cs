// Stand-ins for the host framework's component activation (Sage.Activation) and path configuration
// (Sage.Configuration): create a plug-in type from its assembly, and resolve a plug-in's location.
using System;
using System.IO;
using System.Reflection;

namespace Sage.Activation
{
    public static class TypeFactory
    {
        /// <summary>Loads the assembly (from the code base when given, else by name) and creates the type.</summary>
        public static object CreateDotNetComponent(string assemblyName, string typeName, string codeBase)
        {
            Assembly assembly = null;
            if (!string.IsNullOrEmpty(codeBase))
            {
                string path = File.Exists(codeBase) ? codeBase : Path.Combine(codeBase, assemblyName + ".dll");
                if (File.Exists(path))
                {
                    assembly = Assembly.LoadFrom(path);
                }
            }
            if (assembly == null)
            {
                assembly = Assembly.Load(assemblyName);
            }
            Type type = assembly.GetType(typeName, true);
            return Activator.CreateInstance(type);
        }
    }
}

namespace Sage.Configuration
{
    public static class PathRegistrar
    {
        /// <summary>Resolves a location to a full path: environment variables expanded, relative to the application's folder.</summary>
        public static string ResolveUrl(string location)
        {
            if (string.IsNullOrEmpty(location))
            {
                return location;
            }
            string expanded = Environment.ExpandEnvironmentVariables(location);
            return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, expanded));
        }
    }
}
