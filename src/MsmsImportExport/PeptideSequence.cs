using System.Collections.Generic;

namespace MsmsImportExport
{
    /// <summary>
    /// Stores details of a peptie amino acid sequence.
    /// </summary>
    public class PeptideSequence
    {
        /// <summary>
        /// Positions of modifications use -1 for the N-terminus and sequence.Length for the
        /// C-terminus, so the valid range is -1 to Length.
        /// </summary>
        private readonly string sequence;
        private readonly double molecularMass;
        private readonly List<PeptideModification> variableModifications;

        /// <summary>
        /// Creates a <see cref="PeptideSequence"/> containing just the 
        /// sequence without any further information about its mass, etc..
        /// </summary>
        /// <param name="sequence">The amino acid sequence.</param>
        public PeptideSequence(string sequence)
            : this(sequence, new PeptideModification[0], -1)
        {
        }

        /// <summary>
        /// Creates a <see cref="PeptideSequence"/> containing just the 
        /// sequence and molecular mass.
        /// </summary>
        /// <param name="sequence">The amino acid sequence.</param>
        /// <param name="molecularMass">The molecular mass of the
        /// peptide.</param>
        public PeptideSequence(string sequence, double molecularMass)
            : this(sequence, new PeptideModification[0], molecularMass)
        {
        }

        /// <summary>
        /// Creates a <see cref="PeptideSequence"/> containing just the 
        /// sequence and variable modifications.
        /// </summary>
        /// <param name="sequence">The amino acid sequence.</param>
        /// <param name="variableModifications">The variable modifications on
        /// the peptide.</param>
        public PeptideSequence(string sequence,
            IEnumerable<PeptideModification> variableModifications)
            : this(sequence, variableModifications, -1)
        {
        }

        /// <summary>
        /// Creates a <see cref="PeptideSequence"/> containing the sequence, 
        /// variable modifications and molecular mass.
        /// </summary>
        /// <param name="sequence">The amino acid sequence.</param>
        /// <param name="variableModifications">Any variable modifications.
        /// </param>
        /// <param name="molecularMass">The molecular mass of the peptide.
        /// </param>
        public PeptideSequence(string sequence, IEnumerable<PeptideModification>
            variableModifications, double molecularMass)
        {
            this.sequence = sequence;
            // The input is copied into a new list, so later changes to the caller's collection do
            // not affect this instance.
            this.variableModifications = new List<PeptideModification>(variableModifications);
            // The list is kept ordered by position. List.Sort is not stable, so modifications that
            // share a position may come out in any order.
            this.variableModifications.Sort(SortByAsscendingPosition);
            this.molecularMass = molecularMass;
        }

        /// <summary>
        /// Returns a version of this instance with the calculated molecular mass
        /// replaced by the argument.
        /// </summary>
        /// <param name="calculatedMolecularMass">The new molecular mass.</param>
        /// <returns>The new peptide sequence.</returns>
        public PeptideSequence ReplaceMass(double calculatedMolecularMass)
        {
            // The modification list is copied by the constructor, so the new instance does not
            // share it with this one.
            return new PeptideSequence(sequence, variableModifications, calculatedMolecularMass);
        }

        private static int SortByAsscendingPosition(PeptideModification mod1, PeptideModification mod2)
        {
            return mod1.Position.CompareTo(mod2.Position);
        }

        /// <summary>
        /// The peptide molecular mass calculated by the database.
        /// </summary>
        /// <remarks>
        /// This will be -1 if this value has not been supplied by the database.
        /// </remarks>
        public double CalculatedMolecularMass
        {
            get { return molecularMass; }
        }

        /// <summary>
        /// Adds an amino acid modification.
        /// </summary>
        /// <param name="modification">The modification.</param>
        public void AddModification(PeptideModification modification)
        {
            variableModifications.Add(modification);
            // The list is re-sorted after each single add to keep it ordered by position.
            variableModifications.Sort((m1, m2) => m1.Position.CompareTo(m2.Position));
        }

        /// <summary>
        /// The amino acid sequence.
        /// </summary>
        public string Sequence
        {
            get { return sequence; }
        }

        /// <summary>
        /// The number of amino acid variable modifications.
        /// </summary>
        public int ModificationCount
        {
            get { return variableModifications.Count; }
        }

        /// <summary>
        /// A list of any amino acid variable modifications.
        /// </summary>
        public IList<PeptideModification> VariableModifications
        {
            // This returns the live internal list, so callers can change this instance's
            // modifications through it.
            get { return variableModifications; }
        }

        /// <summary>
        /// Adds a set of modifications to the sequence.
        /// </summary>
        /// <param name="modifications">The modifications to add.</param>
        public void AddModifications(IEnumerable<PeptideModification> modifications)
        {
            // The list is re-sorted after the add to keep it ordered by position.
            variableModifications.AddRange(modifications);
            variableModifications.Sort(SortByAsscendingPosition);
        }

        /// <summary>
        /// The peptide modification that is at the specified index.
        /// </summary>
        /// <param name="index">The index of the amino acid.</param>
        /// <returns>The peptide modification at the specified index, or null
        /// if there is no modification.</returns>
        public PeptideModification ModificationAtPosition(int index)
        {
            // Returns the first match in list order, or null if no modification is at that index.
            // Terminal modifications use index -1 or Length.
            return variableModifications.Find(modification => modification.Position == index);
        }

        /// <summary>
        /// The terminal position at the N terminus.
        /// </summary>
        /// <remarks>
        /// The N terminus is at -1, so that only amino acid indeces can
        /// be used to specify positions.
        /// </remarks>
        public int NTerminal
        {
            get { return -1; }
        }

        /// <summary>
        /// The terminal position at the C terminus.
        /// </summary>
        /// <remarks>
        /// The C terminus is the length of the sequence, so that
        /// only amino acid indeces can be used to specify positions.
        /// </remarks>
        public int CTerminal
        {
            // This equals one past the last residue index. For "PEPTIDE", the C-terminus is 7.
            get { return sequence.Length; }
        }
    }
}
