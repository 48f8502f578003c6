/*
 * Checks that PeptideSequence keeps its variable modifications sorted by position however they are
 * added and finds one by position. It also checks that ReplaceMass returns a new sequence rather
 * than changing the mass in place.
 */
using System.Linq;
using MsmsImportExport;
using Xunit;

namespace MascotErrorTolerantSearchMsmsReader.Tests
{
    public class PeptideSequenceTests
    {
        private static int[] Positions(PeptideSequence sequence)
        {
            return sequence.VariableModifications.Select(m => m.Position).ToArray();
        }

        [Fact]
        public void KeepsModificationsInPositionOrder()
        {
            var sequence = new PeptideSequence("PEPTIDE", new[]
            {
                new PeptideModification("Phospho (ST)", 3),
                new PeptideModification("Amidated (C-term)", 7),
                new PeptideModification("Acetyl (N-term)", -1)
            }, 799.4);
            // The input order 3, 7, -1 comes back as -1, 3, 7, so the constructor sorts.
            Assert.Equal(new[] { -1, 3, 7 }, Positions(sequence));

            sequence.AddModification(new PeptideModification("Deamidated (NQ)", 1));
            Assert.Equal(new[] { -1, 1, 3, 7 }, Positions(sequence));

            sequence.AddModifications(new[]
            {
                new PeptideModification("Oxidation (M)", 5),
                new PeptideModification("Methyl (E)", 0)
            });
            // Two modifications added at once still merge into place: 0 falls between the
            // N-terminal -1 and 1.
            Assert.Equal(new[] { -1, 0, 1, 3, 5, 7 }, Positions(sequence));

            Assert.Equal("Phospho (ST)", sequence.ModificationAtPosition(3).Description);
            Assert.Null(sequence.ModificationAtPosition(2));
            // -1 and 7 follow the position rule of PeptideModification: -1 is before the first
            // residue, and 7 is the length of PEPTIDE.
            Assert.Equal(-1, sequence.NTerminal);
            Assert.Equal(7, sequence.CTerminal);

            PeptideSequence replaced = sequence.ReplaceMass(800.5);
            Assert.Equal(800.5, replaced.CalculatedMolecularMass);
            Assert.Equal(799.4, sequence.CalculatedMolecularMass);
            Assert.Equal("PEPTIDE", replaced.Sequence);
            Assert.Equal(Positions(sequence), Positions(replaced));
        }
    }
}
