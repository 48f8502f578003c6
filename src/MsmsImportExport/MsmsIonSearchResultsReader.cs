using System;
using System.Collections.Generic;
using System.IO;

namespace MsmsImportExport
{
    /// <summary>
    /// Base of the readers of MS/MS ion search results.
    /// </summary>
    public abstract class MsmsIonSearchResultsReader : IDisposable
    {
        /// <summary>
        /// Create a reader of the search results in a stream.
        /// </summary>
        /// <param name="stream">The stream to read. It stays the caller's, who
        /// closes it.</param>
        protected MsmsIonSearchResultsReader(Stream stream)
        {
        }

        /// <summary>
        /// Read the identified hits.
        /// </summary>
        /// <returns>The identified hits.</returns>
        public abstract IEnumerable<TitledPeptideSearchHit> ReadHits();

        /// <summary>
        /// Ends the reading. The stream is left open for its owner.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
