using System.Collections.Generic;
using System.Linq;

namespace MsmsImportExport
{
    /// <summary>
    /// A peptide identified in a protein for the spectrum with the given title.
    /// </summary>
    public class TitledPeptideSearchHit
    {
        /// <summary>
        /// Create a <see cref="TitledPeptideSearchHit"/>.
        /// </summary>
        /// <param name="protein">The protein the peptide was found in.</param>
        /// <param name="peptide">The identified peptide.</param>
        /// <param name="title">The title of the spectrum.</param>
        /// <param name="score">The score of the identification.</param>
        public TitledPeptideSearchHit(ProteinInformation protein, PeptideInformation peptide,
            string title, double score)
        {
            Protein = protein;
            Peptide = peptide;
            Title = title;
            Score = score;
        }

        /// <summary>
        /// The protein the peptide was found in.
        /// </summary>
        public ProteinInformation Protein { get; private set; }

        /// <summary>
        /// The identified peptide.
        /// </summary>
        public PeptideInformation Peptide { get; private set; }

        /// <summary>
        /// The title of the spectrum.
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// The score of the identification.
        /// </summary>
        public double Score { get; private set; }

        /// <summary>
        /// Converts the hit to plain values that a host can read without these types.
        /// </summary>
        /// <returns>The values of the hit by property name; the modifications are a
        /// list of dictionaries with Description and Position, in position order.</returns>
        public IDictionary<string, object> ToExportFormat()
        {
            PeptideSequence sequence = Peptide.Sequence;
            return new Dictionary<string, object>
            {
                { "Accession", Protein.Accession },
                { "ProteinDescription", Protein.Description },
                { "ProteinMass", Protein.Mass },
                { "PreviousAminoAcid", Peptide.PreviousAminoAcid },
                { "Sequence", sequence.Sequence },
                { "NextAminoAcid", Peptide.NextAminoAcid },
                { "CalculatedMolecularMass", sequence.CalculatedMolecularMass },
                {
                    "Modifications", sequence.VariableModifications
                        .Select(m => (IDictionary<string, object>)new Dictionary<string, object>
                        {
                            { "Description", m.Description },
                            { "Position", m.Position }
                        }).ToList()
                },
                { "Title", Title },
                { "Score", Score }
            };
        }
    }
}
