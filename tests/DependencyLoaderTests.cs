/*
 * Checks that constructing a ClosedXMLWrapper lets the runtime load assemblies kept in the data
 * folder under the base directory. A dynamic assembly with one public type is saved there first;
 * after construction it loads by name, while an unknown name still throws FileNotFoundException.
 */
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;

using Xunit;

public class DependencyLoaderTests
{
    [Fact]
    public void AssemblyInDataFolder_LoadsOnceWrapperExists()
    {
        // An assembly that exists only as data/DataFolderProbe.dll under the base directory.
        string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
        Directory.CreateDirectory(data);
        var builder = new PersistedAssemblyBuilder(new AssemblyName("DataFolderProbe"), typeof(object).Assembly);
        builder.DefineDynamicModule("DataFolderProbe").DefineType("Probe", TypeAttributes.Public).CreateType();
        builder.Save(Path.Combine(data, "DataFolderProbe.dll"));

        new ClosedXMLWrapper();

        Assert.NotNull(Assembly.Load("DataFolderProbe").GetType("Probe"));
        Assert.Throws<FileNotFoundException>(() => Assembly.Load("NoSuchAssembly"));
    }
}
