// Stand-in for the desktop host program that loads import plug-ins through MEF; that program
// cannot be had here. It does the host's part only: compose the plug-ins beside it, show each
// import method's metadata, call it and print the hits it hands back.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MascotErrorTolerantSearchMsmsReader;

namespace ImportHost
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            string contract = typeof(ReaderApi).GetMethod("ImportFromXml")
                .GetCustomAttribute<ExportAttribute>().ContractName;
            using (var catalog = new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory))
            using (var container = new CompositionContainer(catalog))
            {
                foreach (var export in container.GetExports<
                    Func<IEnumerable<IDictionary<string, object>>>, IDictionary<string, object>>(contract))
                {
                    foreach (string key in new[] { "Title", "Identifier", "OverridesBuiltInMethod", "MsmsExportMethod" })
                    {
                        Console.WriteLine("{0}: {1}", key, export.Metadata[key]);
                    }
                    IEnumerable<IDictionary<string, object>> hits = export.Value();
                    if (hits == null)
                    {
                        Console.WriteLine("cancelled");
                        continue;
                    }
                    foreach (IDictionary<string, object> hit in hits)
                    {
                        Console.WriteLine(string.Join(", ", hit.Select(value => value.Key + "=" + Format(value.Value))));
                    }
                }
            }
        }

        private static string Format(object value)
        {
            var modifications = value as IEnumerable<IDictionary<string, object>>;
            if (modifications == null)
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            return "[" + string.Join("; ", modifications.Select(
                modification => modification["Description"] + " at " + modification["Position"])) + "]";
        }
    }
}
