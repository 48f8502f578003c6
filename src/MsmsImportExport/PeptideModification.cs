namespace MsmsImportExport
{
    /// <summary>
    /// A modification at a given position of a peptide.
    /// </summary>
    public class PeptideModification
    {
        /// <summary>
        /// Create a <see cref="PeptideModification"/>.
        /// </summary>
        /// <param name="description">The human readable description of the
        /// modification.</param>
        /// <param name="position">The position of the modification: -1 for the
        /// N terminus, the amino acid index, or the sequence length for the
        /// C terminus.</param>
        public PeptideModification(string description, int position)
        {
            Description = description;
            Position = position;
        }

        /// <summary>
        /// The human readable description of the modification.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// The position of the modification in the peptide.
        /// </summary>
        public int Position { get; private set; }
    }
}
