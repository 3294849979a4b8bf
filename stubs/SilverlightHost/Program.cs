// Stand-in for the browser plug-in: a console program that starts the application out of the
// browser (or, with --in-browser, as the install page in the browser) and takes the user's commands
// on standard input, one per line, printing the screen after each:
//   show · click <name or text> · click <list name> <index> · type <name> <text> ·
//   select <list name> <index> · check <name> · move <name> · key <Key> · wait <seconds> · close · quit
using System;
using System.IO;

namespace SilverlightHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "RenbeRiaPlay");
            Directory.CreateDirectory(folder);
            bool inBrowser = Array.IndexOf(args, "--in-browser") >= 0;
            using (var session = new HostSession(inBrowser, Path.Combine(folder, "install-state")))
            {
                Console.Write(session.Screen());
                string line;
                while (!session.HasExited && (line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    if (line.Trim().Length == 0)
                    {
                        continue;
                    }
                    Console.WriteLine("> " + line.Trim());
                    Console.Write(session.Run(line));
                }
            }
        }
    }
}
