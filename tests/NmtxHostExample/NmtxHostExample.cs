using System;
using System.Linq;
using System.Windows.Forms;
using nmtxPluginDefinitions;
using ObroRel.InterfacesToApps.nmtxPluginInterface;

namespace NmtxHostExample
{
    // What an nmtx host does with the program, in its order: InitPlugin, then the project by its code (ProjectExists,
    // OpenProject), the host's drawings (AddDrawings), the measuring window (MeasureQunatitiesOnBOQItems), CloseProject and
    // ClosingServer. A call refused ends it with the plug-in's flag, as a host would. Arguments: project code, drawing files.
    static class Program
    {
        const string Param = "Data Source=localhost";

        [STAThread]
        static int Main(string[] args)
        {
            string code = args.Length > 0 ? args[0] : "P1";
            var plugin = new nmtxPluginInterface();
            nmtxPluginInterface.Intfc = plugin;
            if (!plugin.InitPlugin(Environment.UserName, GC.Collect))
                return Refused(plugin, "InitPlugin");
            Console.WriteLine("ProjectExists({0}): {1}", code, plugin.ProjectExists(code, Param));
            if (!plugin.OpenProject(code, Param))
                return Refused(plugin, "OpenProject");
            if (args.Length > 1 && !plugin.AddDrawings(code, args.Skip(1).ToArray()))
                return Refused(plugin, "AddDrawings");
            using (var host = new Form { Text = "nmtx host" })
            {
                host.Show();
                if (!plugin.MeasureQunatitiesOnBOQItems(code, (int)host.Handle, "", new BOQItem[0], new int[0], new WindowSpec { WdwTitle = code }, null, (id, ev, spec) => { }))
                    return Refused(plugin, "MeasureQunatitiesOnBOQItems");
            }
            plugin.CloseProject(code);
            plugin.ClosingServer();
            return 0;
        }

        static int Refused(nmtxPluginInterface plugin, string call)
        {
            Console.WriteLine("{0} refused: {1}", call, plugin.flag);
            return 1;
        }
    }
}
