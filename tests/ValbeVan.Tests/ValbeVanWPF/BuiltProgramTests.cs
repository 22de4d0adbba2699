/*
 * Inspects the built WPF program on disk. The tests find the solution root by walking up from the
 * test folder and derive the program's output folder for the same configuration. They then compare
 * the compiled page resources of the executable and its sibling assemblies with every .xaml
 * address found in the program's source. A second test checks the build output for a tmp folder.
 * It also checks that the settings path in the main window's source uses the executable's company
 * name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using Xunit;

namespace ValbeVan.Tests.ValbeVanWPF
{
    /// <summary>
    /// WPF does not load under Mono: these read the built ValbeVan.WPF.exe (and the assemblies beside it)
    /// as files, never its types.
    /// </summary>
    public class BuiltProgramTests
    {
        /// <summary>
        /// Static initializers run in textual order, so Root must be declared before ProgramFolder,
        /// which reads it.
        /// </summary>
        private static readonly string Root = FindRoot();
        // the test runs from tests/ValbeVan.Tests/bin/<Configuration>/net48
        private static readonly string ProgramFolder = Path.Combine(Root, "006_ValbeVanWPF", "bin",
            new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name, "net48");

        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "ValbeVan.sln"))) dir = dir.Parent;
            return dir.FullName;
        }

        private static HashSet<string> Pages(string assemblyFile)
        {
            // A reflection-only load reads metadata without running the assembly's code. The
            // ".g.resources" stream lists the compiled XAML as lowercase .baml paths.
            var assembly = Assembly.ReflectionOnlyLoadFrom(Path.Combine(ProgramFolder, assemblyFile));
            var names = new HashSet<string>();
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream(assembly.GetName().Name + ".g.resources")))
            {
                var entry = reader.GetEnumerator();
                while (entry.MoveNext()) names.Add((string)entry.Key);
            }
            return names;
        }

        [Fact]
        public void BuiltProgram_HoldsAPageForEachAddressTheCodeNavigatesTo()
        {
            // every .xaml address in 006's code and XAML: new Uri("/Home.xaml"), Source="/Logout.xaml",
            // GoToPage "/Admin/Stocks/AddStocks.xaml", StartupUri, and "/Assembly;component/..." of another assembly
            var addresses = Directory.GetFiles(Path.Combine(Root, "006_ValbeVanWPF", "src"), "*.*", SearchOption.AllDirectories)
                .Where(x => x.EndsWith(".cs", StringComparison.OrdinalIgnoreCase) || x.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase))
                .SelectMany(x => Regex.Matches(File.ReadAllText(x), "\"(/?[A-Za-z0-9_./;]+\\.xaml)\"").Cast<Match>().Select(m => m.Groups[1].Value))
                .Distinct().ToList();
            // Each assembly's page list is cached by file name, so each assembly is loaded and
            // read only once.
            var pages = new Dictionary<string, HashSet<string>>();
            var missing = new List<string>();

            foreach (var address in addresses)
            {
                // "/Other;component/Views/X.xaml" splits into "Other" and "Views/X.xaml" and is
                // looked up in Other.dll. "/Home.xaml" has no component part, so it is looked up
                // in the executable as "home.baml".
                var parts = address.TrimStart('/').Split(new[] { ";component/" }, StringSplitOptions.None);
                var assemblyFile = parts.Length == 2 ? parts[0] + ".dll" : "ValbeVan.WPF.exe";
                if (!pages.ContainsKey(assemblyFile)) pages[assemblyFile] = Pages(assemblyFile);
                var baml = parts.Last().ToLowerInvariant().Replace(".xaml", ".baml");
                if (!pages[assemblyFile].Contains(baml)) missing.Add(address);
            }

            // These known addresses confirm that the regex actually found addresses. Without them,
            // an empty scan would pass the Assert.Empty check trivially.
            Assert.Contains("/Home.xaml", addresses);
            Assert.Contains("/Sales/Sales/Tables.xaml", addresses);
            Assert.Empty(missing);
        }

        [Fact]
        public void BuiltProgram_ShipsTmpAndKeepsItsSettingsWhereTheStartRecoveryLooks()
        {
            // Shared.ClearTemp and the receipt documents write to tmp beside the program
            Assert.True(Directory.Exists(Path.Combine(ProgramFolder, "tmp")));
            // .NET keeps the user settings under LocalApplicationData\<company>, the folder MainWindow's recovery deletes
            var company = System.Diagnostics.FileVersionInfo.GetVersionInfo(Path.Combine(ProgramFolder, "ValbeVan.WPF.exe")).CompanyName;
            // The test looks in the source for the literal path fragment built from the company
            // name stamped in the executable's version info.
            Assert.Contains("LocalApplicationData) + @\"\\" + company + "\"", File.ReadAllText(Path.Combine(Root, "006_ValbeVanWPF", "src", "MainWindow.xaml.cs")));
        }
    }
}
