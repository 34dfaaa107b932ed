/*
 * Compiles throwaway assemblies into a per-test temporary folder, hooks the handler for the add-in
 * into the current AppDomain, and checks that a reference lying in lib is found when the add-in
 * asks for it but not when another assembly does. The constructor compiles both libraries before
 * the add-in, because each caller is compiled against its library file. Dispose unhooks the
 * handler before disposing it and deleting the folder.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using Microsoft.CSharp;
using Xunit;

namespace CCliInitializationHandlerTests
{
    /// <summary>
    /// Builds an add-in in &lt;root&gt;/bin whose references lie in &lt;root&gt;/lib, where the runtime does not
    /// look, and lets the handler answer the runtime's AssemblyResolve requests.
    /// </summary>
    public class AssemblyResolveTests : IDisposable
    {
        /// <summary>
        /// Suffixes the folder and every assembly name, so that each test's assemblies bear names
        /// no other test in the same process has used.
        /// </summary>
        private readonly string id = Guid.NewGuid().ToString("N");
        private readonly string root;
        private readonly CCliInitializationHandler handler;
        private readonly Assembly addin;

        public AssemblyResolveTests()
        {
            root = Path.Combine(Path.GetTempPath(), "melradex-resolve-" + id);
            string lib = Directory.CreateDirectory(Path.Combine(root, "lib")).FullName;
            string bin = Directory.CreateDirectory(Path.Combine(root, "bin")).FullName;
            foreach (string name in new[] { "AddinLib", "OtherLib" })
            {
                Compile(Path.Combine(lib, name + id + ".dll"), "public class " + name + " { public static string Where() { return typeof(" + name + ").Assembly.Location; } }");
            }
            addin = Assembly.LoadFrom(Compile(Path.Combine(bin, "Addin" + id + ".dll"),
                "public class Addin { public static string Call() { return AddinLib.Where(); } }", Path.Combine(lib, "AddinLib" + id + ".dll")));
            handler = new CCliInitializationHandler(addin);
            // From here on, every failed binding in the domain reaches the handler, not only the
            // add-in's.
            AppDomain.CurrentDomain.AssemblyResolve += handler.AssemblyResolveEventHandler;
        }

        public void Dispose()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= handler.AssemblyResolveEventHandler;
            handler.Dispose();
            Directory.Delete(root, true);
        }

        [Fact]
        public void RequestFromTheAddinLoadsTheAssemblyFromTheLibFolder()
        {
            // Call runs AddinLib.Where, which returns the Location of its own assembly, so the
            // path shows which file the runtime loaded.
            string location = (string)addin.GetType("Addin").GetMethod("Call").Invoke(null, null);

            Assert.Equal(Path.Combine(root, "lib", "AddinLib" + id + ".dll"), location);
        }

        [Fact]
        public void RequestFromAnotherAssemblyIsLeftUnresolved()
        {
            Assembly other = Assembly.LoadFrom(Compile(Path.Combine(root, "bin", "Other" + id + ".dll"),
                "public class Other { public static string Call() { return OtherLib.Where(); } }", Path.Combine(root, "lib", "OtherLib" + id + ".dll")));

            // Other needs OtherLib, which the handler does not supply because Other is not its
            // add-in; the runtime's FileNotFoundException arrives wrapped by Invoke.
            TargetInvocationException e = Assert.Throws<TargetInvocationException>(() => other.GetType("Other").GetMethod("Call").Invoke(null, null));
            Assert.IsType<FileNotFoundException>(e.InnerException);
        }

        private static string Compile(string output, string code, params string[] references)
        {
            // The references are passed as files, and the output is written to disk so it can be
            // loaded from there; a compile error fails the test at once.
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters(references, output), code);
            Assert.False(results.Errors.HasErrors);
            return output;
        }
    }
}
