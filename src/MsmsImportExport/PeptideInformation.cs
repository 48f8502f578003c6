using System.Collections.Generic;

namespace MsmsImportExport
{
    /// <summary>
    /// Information about a peptide and the residues beside it in the protein.
    /// </summary>
    public class PeptideInformation
    {
        /// <summary>
        /// Create a <see cref="PeptideInformation"/>.
        /// </summary>
        /// <param name="previousAminoAcid">The residue before the peptide.</param>
        /// <param name="sequence">The amino acid sequence.</param>
        /// <param name="nextAminoAcid">The residue after the peptide.</param>
        /// <param name="modifications">The modifications on the peptide.</param>
        /// <param name="calculatedMass">The calculated molecular mass of the
        /// peptide.</param>
        public PeptideInformation(char previousAminoAcid, string sequence, char nextAminoAcid,
            IEnumerable<PeptideModification> modifications, double calculatedMass)
        {
            PreviousAminoAcid = previousAminoAcid;
            Sequence = new PeptideSequence(sequence, modifications, calculatedMass);
            NextAminoAcid = nextAminoAcid;
        }

        /// <summary>
        /// The residue before the peptide.
        /// </summary>
        public char PreviousAminoAcid { get; private set; }

        /// <summary>
        /// The sequence, modifications and calculated mass of the peptide.
        /// </summary>
        public PeptideSequence Sequence { get; private set; }

        /// <summary>
        /// The residue after the peptide.
        /// </summary>
        public char NextAminoAcid { get; private set; }
    }
}
