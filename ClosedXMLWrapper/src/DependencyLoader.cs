/*
 * The static constructor registers a resolver, once, that loads a missing assembly as name.dll
 * from the application base directory, then from its data subfolder.
 */
using System;
using System.IO;
using System.Reflection;

public static class DependencyLoader
{

    static DependencyLoader()
    {
        AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            string assemblyName = new AssemblyName(args.Name).Name + ".dll";

            // 1) cartella bin
            string path = Path.Combine(baseDir, assemblyName);
            if (File.Exists(path))
                return Assembly.LoadFrom(path);

            // 2) cartella bin\data\
            path = Path.Combine(Path.Combine(baseDir, "data"), assemblyName);
            if (File.Exists(path))
                return Assembly.LoadFrom(path);

            return null;
        };
    }

    /// <summary>
    /// Calling it is enough to run the static constructor.
    /// </summary>
    public static void Init() { }
}
