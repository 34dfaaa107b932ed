using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;

/// <summary>
/// Class which handles the assembly resolve so that the Melradex.Sheetmetal assemblies are loaded
/// The assembly name to get is the first part
/// </summary>
public class CCliInitializationHandler : IDisposable
{
    private Assembly sheetMetalAssembly;

    /// <summary>
    /// C'tor
    /// </summary>
    public CCliInitializationHandler(Assembly assembly)
    {
        sheetMetalAssembly = assembly;
    }

    /// <summary>
    /// Executes if the assembly is unknown
    /// This is the better way to resolve assemblies when the assemblies are only loaded after a specific trigger command.
    /// To get the assemblies that are awaited some kind of Information must be added which assemblies to search for
    /// The assemblies must be located in the folder lib beside the directory where the Plugin is located
    /// </summary>
    public Assembly AssemblyResolveEventHandler(object sender, ResolveEventArgs args)
    {
        Assembly result = null;
        var requestingAssembly = args.RequestingAssembly;
        // Requests from any other assembly are left unresolved.
        if (sheetMetalAssembly == requestingAssembly)
        {
            string assemblyName = args.Name.Split(new char[] { ',', '\u0001' })[0];
            // Looks in "lib" beside the add-in's folder, so an add-in at C:\A\bin\Add.dll gives
            // C:\A\lib\Name.dll.
            string dllPath = Path.Combine(Path.Combine(Path.GetDirectoryName(
                Path.GetDirectoryName(sheetMetalAssembly.Location)), "lib"), assemblyName + ".dll");
            if (File.Exists(dllPath))
            {
                result = Assembly.LoadFrom(dllPath);
            }
        }
        // Null tells the runtime this handler could not resolve the name.
        return result;
    }

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose(bool disposing)
	{
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}
