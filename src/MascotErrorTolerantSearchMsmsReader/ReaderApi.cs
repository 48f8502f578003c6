/*
 * Exposes Mascot XML import as a MEF export. ImportFromXml shows a multi-select file dialog, runs
 * MascotSearchResultsReader over each chosen file and flattens every hit into an export dictionary
 * with ToExportFormat.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MsmsImportExport;
using System.ComponentModel.Composition;

namespace MascotErrorTolerantSearchMsmsReader
{
    public static class ReaderApi
    {
        /// <summary>
        /// Asks the user to select the Mascot results XML files for import.
        /// </summary>
        /// <returns>a list of the results loaded from the XML results files.
        /// </returns>
        [Export("Nonlinear.Rothbury.Lcms.ProteinIdImportMethod")]
        [ExportMetadata("OverridesBuiltInMethod", "Mascot")]
        [ExportMetadata("Identifier", "MascotErrorTolerant")]
        [ExportMetadata("Title", "Mascot")]
        [ExportMetadata("MsmsExportMethod", "MgfFileBuiltIn")]
        public static IEnumerable<IDictionary<string, object>> ImportFromXml()
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = @"Mascot search results (*.xml)|*.xml";
                dialog.Multiselect = true;
                dialog.SupportMultiDottedExtensions = true;
                dialog.Title = @"Import search results";
                // A cancelled dialog returns null, not an empty list.
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }
                var results = new List<IDictionary<string, object>>();
                foreach (string fileName in dialog.FileNames)
                {
                    var info = new FileInfo(fileName);
                    // Opened read-only with FileShare.Read so others may also read the file. The
                    // XML helper leaves the stream open, so this outer using is what closes it.
                    using (
                FileStream stream = info.Open(FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        using (var reader = new MascotSearchResultsReader(stream))
                        {
                            // Select is lazy, but AddRange enumerates it before the reader is
                            // disposed. An exception in any file propagates out, and the results
                            // already gathered from earlier files are discarded.
                            results.AddRange(reader.ReadHits().Select(h => h.ToExportFormat()));
                        }
                    }
                }
                return results;
            }
        }
    }
}
