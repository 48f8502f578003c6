/*
 * Checks that MascotSearchResultsReader turns a Mascot XML document into hits and that
 * ToExportFormat flattens a hit into plain values. Read drives the reader over an in-memory
 * stream. The fact test compares every field of the three hits from a two-protein sample, and the
 * theory test expects an InvalidOperationException for each malformed file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MsmsImportExport;
using Xunit;

namespace MascotErrorTolerantSearchMsmsReader.Tests
{
    public class MascotSearchResultsReaderTests
    {
        /// <summary>
        /// The sample names each peptide's modifications in pep_var_mod and marks their sites in
        /// pep_var_mod_pos with identifiers from variable_mods. The expected results show that an X
        /// site takes its name from pep_var_mod, as Deamidated (NQ) does, although variable_mods
        /// never declares it.
        /// </summary>
        private const string Results = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<mascot_search_results>
  <header><URI>http://localhost/mascot</URI></header>
  <variable_mods>
    <modification identifier=""1"">
      <name>Oxidation (M)</name>
      <delta>15.994915</delta>
    </modification>
    <modification identifier=""2"">
      <name>Acetyl (N-term)</name>
    </modification>
  </variable_mods>
  <hits>
    <hit number=""1"">
      <protein accession=""P1"">
        <prot_desc>First protein</prot_desc>
        <prot_mass>12345.6</prot_mass>
        <peptide query=""1"">
          <pep_calc_mr>1000.5</pep_calc_mr>
          <pep_score>45.6</pep_score>
          <pep_res_before>K</pep_res_before>
          <pep_seq>PEMTIDE</pep_seq>
          <pep_res_after>R</pep_res_after>
          <pep_var_mod>Acetyl (N-term); Oxidation (M)</pep_var_mod>
          <pep_var_mod_pos>2.0010000.0</pep_var_mod_pos>
          <pep_scan_title>Scan 1</pep_scan_title>
        </peptide>
        <peptide query=""2"">
          <pep_calc_mr>650.25</pep_calc_mr>
          <pep_score>30</pep_score>
          <pep_res_before>-</pep_res_before>
          <pep_seq>NQMEK</pep_seq>
          <pep_res_after>S</pep_res_after>
          <pep_var_mod>Oxidation (M); Deamidated (NQ)</pep_var_mod>
          <pep_var_mod_pos>0.0X100.0</pep_var_mod_pos>
          <pep_scan_title>Scan 2</pep_scan_title>
        </peptide>
      </protein>
    </hit>
    <hit number=""2"">
      <protein accession=""P2"">
        <prot_desc>Second protein</prot_desc>
        <prot_mass>500</prot_mass>
        <peptide query=""3"">
          <pep_calc_mr>203.1</pep_calc_mr>
          <pep_score>12.5</pep_score>
          <pep_res_before>R</pep_res_before>
          <pep_seq>GAK</pep_seq>
          <pep_res_after>-</pep_res_after>
          <pep_var_mod>Amidated (C-term)</pep_var_mod>
          <pep_var_mod_pos>0.000.X</pep_var_mod_pos>
          <pep_scan_title>Scan 3</pep_scan_title>
        </peptide>
      </protein>
    </hit>
  </hits>
</mascot_search_results>";

        private static List<TitledPeptideSearchHit> Read(string xml)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            using (var reader = new MascotSearchResultsReader(stream))
            {
                // ToList reads every hit while the stream and reader are still open; if ReadHits
                // defers its work, returning the bare enumerable would read only after both usings
                // had disposed them.
                return reader.ReadHits().ToList();
            }
        }

        /// <summary>
        /// Joins each modification as Description@Position with "; ", so one peptide's whole list,
        /// in the order VariableModifications yields it, compares as one string.
        /// </summary>
        private static string Modifications(PeptideSequence sequence)
        {
            return string.Join("; ",
                sequence.VariableModifications.Select(m => m.Description + "@" + m.Position));
        }

        [Fact]
        public void ReadsEveryHitWithItsModifications()
        {
            List<TitledPeptideSearchHit> hits = Read(Results);

            Assert.Equal(3, hits.Count);
            Assert.Equal(new[] { "P1", "P1", "P2" }, hits.Select(h => h.Protein.Accession));
            Assert.Equal(new[] { "First protein", "First protein", "Second protein" },
                hits.Select(h => h.Protein.Description));
            Assert.Equal(new[] { 12345.6, 12345.6, 500 }, hits.Select(h => h.Protein.Mass));
            Assert.Equal("K-R,--S,R--", string.Join(",",
                hits.Select(h => h.Peptide.PreviousAminoAcid + "-" + h.Peptide.NextAminoAcid)));
            Assert.Equal(new[] { "PEMTIDE", "NQMEK", "GAK" },
                hits.Select(h => h.Peptide.Sequence.Sequence));
            Assert.Equal(new[] { 1000.5, 650.25, 203.1 },
                hits.Select(h => h.Peptide.Sequence.CalculatedMolecularMass));
            Assert.Equal(new[] { 45.6, 30, 12.5 }, hits.Select(h => h.Score));
            Assert.Equal(new[] { "Scan 1", "Scan 2", "Scan 3" }, hits.Select(h => h.Title));
            // Modifications come in position order, not pep_var_mod order: for NQMEK, Deamidated
            // at index 1 (Q) comes before Oxidation at index 2 (M). Acetyl (N-term) gets -1, and
            // Amidated (C-term) on GAK gets 3, the sequence length.
            Assert.Equal(new[]
                {
                    "Acetyl (N-term)@-1; Oxidation (M)@2",
                    "Deamidated (NQ)@1; Oxidation (M)@2",
                    "Amidated (C-term)@3"
                },
                hits.Select(h => Modifications(h.Peptide.Sequence)));

            IDictionary<string, object> exported = hits[0].ToExportFormat();
            Assert.Equal("P1", exported["Accession"]);
            Assert.Equal("First protein", exported["ProteinDescription"]);
            Assert.Equal(12345.6, exported["ProteinMass"]);
            // The residues are boxed chars, so they equal 'K' and would not equal the string "K".
            Assert.Equal('K', exported["PreviousAminoAcid"]);
            Assert.Equal("PEMTIDE", exported["Sequence"]);
            Assert.Equal('R', exported["NextAminoAcid"]);
            Assert.Equal(1000.5, exported["CalculatedMolecularMass"]);
            Assert.Equal("Scan 1", exported["Title"]);
            Assert.Equal(45.6, exported["Score"]);
            // The cast holds because ToExportFormat builds a List<IDictionary<string, object>>;
            // Position is a boxed int, so -1 and 2 must be int literals.
            var modifications = (IEnumerable<IDictionary<string, object>>)exported["Modifications"];
            Assert.Equal(new object[] { "Acetyl (N-term)", -1, "Oxidation (M)", 2 },
                modifications.SelectMany(m => new[] { m["Description"], m["Position"] }));
        }

        /// <summary>
        /// The files fail at different stages: a wrong root element, text that isn't XML, an
        /// unclosed hits element, a site marked with identifier 3 when only 1 is declared, and the
        /// non-numeric identifiers A1 and A2. StartsWith allows more text after each message.
        /// </summary>
        [Theory]
        [InlineData("<results/>", "File root element 'mascot_search_results' not found.")]
        [InlineData("not xml", "Incorrect file format.")]
        [InlineData("<mascot_search_results><hits></mascot_search_results>", "Incorrect file format.")]
        [InlineData(@"<mascot_search_results><variable_mods>
            <modification identifier=""1""><name>Oxidation (M)</name></modification></variable_mods>
            <hits><hit><protein accession=""P""><peptide><pep_seq>MK</pep_seq>
            <pep_var_mod_pos>0.13.0</pep_var_mod_pos></peptide></protein></hit></hits>
            </mascot_search_results>", "Unrecognised modifier id: '3'.")]
        [InlineData(@"<mascot_search_results><variable_mods>
            <modification identifier=""A1""><name>Oxidation (M)</name></modification>
            <modification identifier=""A2""><name>Phospho (ST)</name></modification>
            </variable_mods></mascot_search_results>", "Error reading Mascot modifications.")]
        public void RejectsABadFile(string xml, string message)
        {
            // Assert.Throws wants the exact type, so a subclass or any other exception escaping
            // the reader fails the test.
            var exception = Assert.Throws<InvalidOperationException>(() => Read(xml));
            Assert.StartsWith(message, exception.Message);
        }
    }
}
