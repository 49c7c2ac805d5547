using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    /// <summary>The repository the tests run in, found from the test assembly's folder.</summary>
    static class Repository
    {
        public static string Root
        {
            get
            {
                var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!File.Exists(Path.Combine(root.FullName, "stubs", "seed_registry.sh")))
                    root = root.Parent;
                return root.FullName;
            }
        }

        /// <summary>Seeds the Windows default registry values that the icons read, as the start does.</summary>
        public static void SeedRegistry()
        {
            Process.Start(new ProcessStartInfo("sh", "stubs/seed_registry.sh") { WorkingDirectory = Root, UseShellExecute = false }).WaitForExit();
        }
    }
}
