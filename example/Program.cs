/*
 * Signs in to a site from the command-line arguments, prints the personal desktop and the project
 * tree as indented lines, then signs out. LogOn has to come first because the current user and the
 * desktop need a signed-in user.
 */
using System;
using DormeMex.ClientLibrary;

namespace DormeMex.Example
{
    /// <summary>
    /// Logs on to a site, prints the personal desktop and the project tree, and logs off.
    /// Usage: DormeMex.Example.exe &lt;site url&gt; &lt;user&gt; &lt;password&gt; [domain]
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("usage: DormeMex.Example.exe <site url> <user> <password> [domain]");
                // With fewer than three arguments, it prints the usage line and exits with code 2.
                return 2;
            }
            PSSite site = new PSSite(args[0]);
            site.LogOn(args[1], args[2], args.Length > 3 ? args[3] : "DORMEMEX");
            Console.WriteLine("Signed in to " + site.Url + " as " + site.CurrentUser.Name);

            Console.WriteLine("Desktop:");
            Print(site.PersonalRoot, 1, false);
            Console.WriteLine("Projects:");
            Print(site.RootProject, 1, true);

            site.LogOff();
            return 0;
        }

        private static void Print(IPSNode node, int depth, bool expand)
        {
            Console.WriteLine(new string(' ', depth * 2) + node.Name + " (" + node.NodeType + ")");
            // Only the project tree is expanded from the server. Desktop nodes print just the
            // children they already hold.
            if (expand)
                node.Expand();
            foreach (IPSNode child in node.Children)
                Print(child, depth + 1, expand);
        }
    }
}
