// Stand-in for the .NET install utility (InstallUtil.exe), the host that runs an assembly's
// installer actions. Mono ships one, but it calls Install again when asked to uninstall (/u),
// so this one runs the [RunInstaller(true)] installers: Install then Commit, or Uninstall with /u.
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;

class InstallUtil
{
    static int Main(string[] args)
    {
        bool uninstall = Array.Exists(args, a => a == "/u" || a == "-u");
        string path = Array.Find(args, System.IO.File.Exists);
        foreach (Type type in Assembly.LoadFrom(path).GetTypes())
        {
            var run = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
            if (!type.IsSubclassOf(typeof(Installer)) || run == null || !run.RunInstaller)
                continue;
            var installer = (Installer)Activator.CreateInstance(type);
            var state = new Hashtable();
            if (uninstall)
                installer.Uninstall(state);
            else
            {
                installer.Install(state);
                installer.Commit(state);
            }
            Console.WriteLine((uninstall ? "Uninstalled: " : "Installed: ") + type.FullName);
        }
        return 0;
    }
}
