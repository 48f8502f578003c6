/*
 * Composes this assembly with MEF and checks that the import method is exported once, with its
 * metadata. It then calls the method and lets a timer fill in and accept the file dialog it opens,
 * reading a file that another stream holds open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace MascotErrorTolerantSearchMsmsReader.Tests
{
    public class ReaderApiTests
    {
        [Fact]
        public void ExportsTheImportMethodToTheHost()
        {
            string contract = typeof(ReaderApi).GetMethod("ImportFromXml")
                .GetCustomAttribute<ExportAttribute>().ContractName;
            using (var catalog = new AssemblyCatalog(typeof(ReaderApi).Assembly))
            using (var container = new CompositionContainer(catalog))
            {
                var export = Assert.Single(container.GetExports<
                    Func<IEnumerable<IDictionary<string, object>>>, IDictionary<string, object>>(contract));
                Assert.Equal("MascotErrorTolerant", export.Metadata["Identifier"]);
                Assert.Equal("Mascot", export.Metadata["Title"]);

                string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
                File.WriteAllText(path, @"<mascot_search_results><hits><hit><protein accession=""P1"">
                    <peptide><pep_seq>GAK</pep_seq></peptide></protein></hit></hits></mascot_search_results>");
                // Another reader holds the file open and shares it for reading only.
                using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (var timer = new Timer { Interval = 100 })
                {
                    // Mono's file dialog is a form: put the path in its file name box and press Open.
                    timer.Tick += (sender, e) =>
                    {
                        Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault();
                        if (dialog == null)
                        {
                            return;
                        }
                        timer.Stop();
                        dialog.ActiveControl.Text = path;
                        dialog.AcceptButton.PerformClick();
                    };
                    // export.Value() blocks in the modal dialog, whose message loop runs the
                    // timer's Tick on this thread. The timer polls every 100 ms until a form is
                    // open, then stops so that a later tick can't act on another form.
                    timer.Start();
                    // The file holds one peptide, so there is exactly one hit. The read succeeds
                    // only if the import opens the file with read access alone, since the holding
                    // stream shares nothing else.
                    IDictionary<string, object> hit = Assert.Single(export.Value());
                    Assert.Equal("P1", hit["Accession"]);
                }
                File.Delete(path);
            }
        }
    }
}
