/*
 * Parses a Mascot XML search-results stream into TitledPeptideSearchHit objects with one
 * forward-only XmlReader. The constructor builds a NameTable whose atomized names are kept in
 * fields, so each element test is a reference comparison against LocalNameObject, and then checks
 * the root element. ReadHits walks the document once. A variable_mods element fills
 * modificationTable, which maps one-character identifiers to names, and a hits element is expanded
 * hit by hit into protein and peptide records. Nested elements are read through ReadSubtree
 * wrappers whose disposal returns the parent reader to the closing tag, so each using block must
 * end before the parent goes on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using MsmsImportExport;

namespace MascotErrorTolerantSearchMsmsReader
{
    /// <summary>
    /// Reads mascot results from an xml format.
    /// </summary>
    public class MascotSearchResultsReader : MsmsIonSearchResultsReader
    {
        /// <summary>
        /// Name-table atoms assigned in CreateXmlReader. The object-typed ones are compared by
        /// reference with LocalNameObject, so they only match names from readers built on that same
        /// table.
        /// </summary>
        private object proteinDescriptionNode;
        private object proteinMassNode;
        private object peptideNode;
        private object queryTitleName;
        private object peptideMassName;
        private object peptideScoreName;
        private object peptideVariableModificationsName;
        private object precedingAminoName;
        private object followingAminoName;
        private object sequenceName;
        private object rootName;
        private object variableModificationPositionName;
        private object variableModificationsName;
        private object hitsNode;
        private object modificationName;
        /// <summary>
        /// These string-typed atoms are passed by name to ReadToFollowing and GetAttribute rather
        /// than compared by reference.
        /// </summary>
        private string hitNode;
        private string modificationNode;
        private string proteinNode;
        private string accessionAttribute;
        private string identifierAttribute;
        private readonly XmlReaderHelper xml;
        /// <summary>
        /// Keyed by the first character of each variable_mods identifier. ParseModifications looks
        /// up the pep_var_mod_pos characters here, so the table must be filled before any hits are
        /// read.
        /// </summary>
        private readonly Dictionary<char, string> modificationTable = new Dictionary<char, string>();

        /// <summary>
        /// Construct a <see cref="MascotSearchResultsReader"/> from a MASCOT XML
        /// results file.
        /// </summary>
        /// <param name="stream">The stream to read.</param>
        /// <returns>A <see cref="MascotSearchResultsReader"/> from a Mascot XML
        /// results file.</returns>
        public MascotSearchResultsReader(Stream stream)
            : base(stream)
        {
            try
            {
                // CreateXmlReader must run before the root check because it is what assigns
                // rootName, which is null until then.
                xml = CreateXmlReader(stream);
                // Moves to the first element, which must be mascot_search_results; ReadHits
                // continues from this position.
                xml.ReadToNextStartElement();
                if (rootName != xml.LocalNameObject)
                {
                    string problem = string.Format(
                        CultureInfo.CurrentCulture,
                        Properties.Resources.ExpectedRootElementNotFound,
                        rootName);
                    throw new InvalidOperationException(problem);
                }
            }
            catch (System.Xml.XmlException exception)
            {
                // Malformed XML met while finding the root is rethrown with the XmlException kept
                // as the inner exception.
                throw new InvalidOperationException(
                    Properties.Resources.IncorrectlyFormattedFile, exception);
            }
        }

        private XmlReaderHelper CreateXmlReader(Stream stream)
        {
            // A fresh table per reader. Add returns the atomized instance that the XmlReader also
            // hands back for matching names, which is what makes the == tests in this class valid.
            var names = new System.Xml.NameTable();
            proteinDescriptionNode = names.Add("prot_desc");
            proteinMassNode = names.Add("prot_mass");
            hitNode = names.Add("hit");
            hitsNode = names.Add("hits");

            proteinNode = names.Add("protein");
            accessionAttribute = names.Add("accession");

            peptideNode = names.Add("peptide");
            queryTitleName = names.Add("pep_scan_title");
            peptideScoreName = names.Add("pep_score");
            peptideVariableModificationsName = names.Add("pep_var_mod");
            precedingAminoName = names.Add("pep_res_before");
            followingAminoName = names.Add("pep_res_after");
            sequenceName = names.Add("pep_seq");
            rootName = names.Add("mascot_search_results");
            variableModificationPositionName = names.Add("pep_var_mod_pos");
            variableModificationsName = names.Add("variable_mods");
            modificationNode = names.Add("modification");
            identifierAttribute = names.Add("identifier");
            modificationName = names.Add("name");
            peptideMassName = names.Add("pep_calc_mr");

            // closeInput is false, so closing the helper leaves the caller's stream open for the
            // caller to dispose.
            return new XmlReaderHelper(stream, names, false);
        }

        /// <summary>
        /// Read the identified hits from the xml file.
        /// </summary>
        /// <returns>The identified hits as a list of
        /// <see cref="TitledPeptideSearchHit"/>.</returns>
        public override IEnumerable<TitledPeptideSearchHit> ReadHits()
        {
            try
            {
                var results = new List<TitledPeptideSearchHit>();
                // Visits every element in document order. variable_mods must come before hits:
                // ReadHitNodes searches the main reader to the end of the document, so this loop
                // sees nothing after the first hits element, and peptides parsed before the table
                // is filled fail lookup.
                while (xml.ReadToNextStartElement())
                {
                    object currentName = xml.LocalNameObject;
                    if (currentName == variableModificationsName)
                    {
                        ReadVariableModifications();
                    }
                    else if (currentName == hitsNode)
                    {
                        // AddRange enumerates the lazy ReadHitNodes sequence at once, so all
                        // parsing, and any XmlException, happens inside this try.
                        results.AddRange(ReadHitNodes());
                    }
                }
                return results;
            }
            catch (System.Xml.XmlException exception)
            {
                throw new InvalidOperationException(
                    Properties.Resources.IncorrectlyFormattedFile, exception);
            }
        }

        private void ReadVariableModifications()
        {
            // Limiting the search to the variable_mods subtree keeps ReadToFollowing from running
            // on into the hits. Disposing modsReader leaves the main reader on the closing
            // variable_mods tag.
            using (XmlReaderHelper modsReader = xml.ReadSubtree())
            {
                while (modsReader.Reader.ReadToFollowing(modificationNode))
                {
                    ReadModification(modsReader);
                }
            }
        }

        private void ReadModification(XmlReaderHelper node)
        {
            // The attribute is read while the reader still sits on the modification start tag,
            // before the subtree reader moves into the child nodes.
            string identifier = node.Reader.GetAttribute(identifierAttribute);
            using (XmlReaderHelper modReader = node.ReadSubtree())
            {
                while (modReader.ReadToNextStartElement())
                {
                    // Only the first name child is used. The break stops the scan, and disposing
                    // modReader skips the rest of the modification.
                    if (modReader.LocalNameObject == modificationName)
                    {
                        ReadModificationDescription(identifier, modReader);
                        break;
                    }
                }
            }
        }

        private void ReadModificationDescription(string identifier,
            XmlReaderHelper modReader)
        {
            // A missing or empty identifier makes the entry be ignored. Only identifier[0] becomes
            // the key, so identifiers "1" and "12" both map to '1' and the second Add throws; this
            // is reported as InvalidOperationException carrying the dictionary's message.
            string description = modReader.Reader.ReadString();
            if (!string.IsNullOrEmpty(identifier) && description != null)
            {
                try
                {
                    modificationTable.Add(identifier[0],
                        description);
                }
                catch (ArgumentException exception)
                {
                    throw new InvalidOperationException(
                        Properties.Resources.ErrorReadingModifications +
                        exception.Message, exception);
                }
            }
        }

        private IEnumerable<TitledPeptideSearchHit> ReadHitNodes()
        {
            // Runs on the main reader rather than a subtree, so after the last hit it reads on to
            // the end of the document.
            while (xml.Reader.ReadToFollowing(hitNode))
            {
                foreach (TitledPeptideSearchHit hit in ReadProteinHit())
                {
                    yield return hit;
                }
            }

        }

        private IEnumerable<TitledPeptideSearchHit> ReadProteinHit()
        {
            // Hits are gathered in a list and returned only after both subtree readers have been
            // disposed.
            var hits = new List<TitledPeptideSearchHit>();
            // Scoped to the current hit element, so proteins of the next hit are not picked up
            // here.
            using (XmlReaderHelper proteinsXml = xml.ReadSubtree())
            while (proteinsXml.Reader.ReadToFollowing(proteinNode))
            {
                // The description and mass start as empty and ProteinInformation.UnknownMass
                // until their elements are read. Every peptide under this protein shares this one
                // instance.
                var protein = new ProteinInformation(
                    proteinsXml.Reader.GetAttribute(accessionAttribute),
                    string.Empty, ProteinInformation.UnknownMass);
                using (XmlReaderHelper proteinXml = proteinsXml.ReadSubtree())
                {
                    while (proteinXml.ReadToNextStartElement())
                    {
                        object currentItem = proteinXml.LocalNameObject;
                        // Every hit of this protein holds the same instance, so a prot_desc or
                        // prot_mass that appears after a peptide still ends up on that peptide's
                        // hit.
                        if (currentItem == proteinDescriptionNode)
                        {
                            protein.Description = proteinXml.Reader.ReadString();
                        }
                        else if (currentItem == proteinMassNode)
                        {
                            // ReadElementContentAsDouble consumes through the end tag, so the next
                            // ReadToNextStartElement starts after prot_mass.
                            protein.Mass = proteinXml.Reader.ReadElementContentAsDouble();
                        }
                        else if (currentItem == peptideNode)
                        {
                            hits.Add(
                                ReadPeptideHit(proteinXml, protein));
                        }
                    }
                }
            }
            return hits;
        }

        private TitledPeptideSearchHit ReadPeptideHit(
            XmlReaderHelper peptideXml, ProteinInformation protein)
        {
            // Any field missing from the peptide keeps these defaults: a space for each flanking
            // residue, empty strings, and -1 for score and calculated mass.
            char preAminoAcid = ' ';
            char postAminoAcid = ' ';
            string sequence = string.Empty;
            string queryTitle = string.Empty;
            string lastModification = string.Empty;
            var score = -1d;
            var calculatedMass = -1d;
            var modifications = new List<PeptideModification>();

            using (XmlReaderHelper node = peptideXml.ReadSubtree())
            {
                while (node.ReadToNextStartElement())
                {
                    object currentItem = node.LocalNameObject;
                    if (currentItem == queryTitleName)
                    {
                        queryTitle = node.Reader.ReadString();
                    }
                    else if (currentItem == peptideScoreName)
                    {
                        score = node.Reader.ReadElementContentAsDouble();
                    }
                    else if (currentItem == peptideVariableModificationsName)
                    {
                        // pep_var_mod must come before pep_var_mod_pos in the peptide, since the
                        // 'X' positions take their name from lastModification as read so far.
                        lastModification = ParseLastModification(node);
                    }
                    else if (currentItem == peptideMassName)
                    {
                        calculatedMass = ReadPeptideMass(node);
                    }
                    else if (currentItem == precedingAminoName)
                    {
                        // Only the first character of the flanking residue text is kept.
                        preAminoAcid = node.Reader.ReadString()[0];
                    }
                    else if (currentItem == followingAminoName)
                    {
                        postAminoAcid = node.Reader.ReadString()[0];
                    }
                    else if (currentItem == sequenceName)
                    {
                        sequence = node.Reader.ReadString();
                    }
                    else if (currentItem == variableModificationPositionName)
                    {
                        string variableMods = node.Reader.ReadString();
                        if (variableMods != null)
                        {
                            // AddRange enumerates the lazy ParseModifications at once, so an
                            // unknown identifier throws while this peptide is being read.
                            modifications.AddRange(
                                ParseModifications(variableMods, lastModification));
                        }
                    }

                }
            }
            var peptide = new PeptideInformation(preAminoAcid, sequence, postAminoAcid,
                modifications, calculatedMass);
            return new TitledPeptideSearchHit(protein, peptide, queryTitle, score);
        }

        private static string ParseLastModification(XmlReaderHelper node)
        {
            var lastModification = string.Empty;
            // Split always yields at least one element, so the entry after the last ';' is taken
            // and trimmed: "A; B" gives "B", and text without ';' is returned whole after
            // trimming.
            string[] modifications = node.Reader.ReadString().Split(';');
            if (modifications.Length > 0)
            {
                lastModification = modifications[modifications.Length - 1].Trim();
            }
            return lastModification;
        }
        
        private static double ReadPeptideMass(XmlReaderHelper node)
        {
            var calculatedMass = -1d;
            try
            {
                // Parsed with the invariant culture, so '.' is the decimal separator whatever the
                // user's locale. Non-numeric text, including an empty element, raises
                // FormatException and leaves the -1 default.
                calculatedMass = Convert.ToDouble(node.Reader.ReadString(),
                    CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
            }
            return calculatedMass;
        }

        private IEnumerable<PeptideModification> ParseModifications(string modificationString, string lastModification)
        {
            // Dots are dropped and each remaining character stands for one position, at index - 1.
            // Index 0 therefore maps to -1, the N-terminal position used by PeptideSequence. For
            // "0.0100.0" the array is "001000", and the '1' at index 2 gives a modification at
            // position 1.
            char[] modArray = modificationString.Replace(".", string.Empty).ToCharArray();
            for (var index = 0; index < modArray.Length; index++)
            {
                char current = modArray[index];
                // '0' marks an unmodified position. 'X' takes the last pep_var_mod name; if that
                // name is empty, 'X' falls through and is looked up in the table like any
                // identifier, throwing if absent.
                if (current == 'X' && lastModification.Length > 0)
                {
                    yield return new PeptideModification(lastModification, index - 1);
                }
                else if (current != '0')
                {
                    string modificationDesc;
                    if (modificationTable.TryGetValue(current, out modificationDesc))
                    {
                        yield return new PeptideModification(modificationDesc, index - 1);
                    }
                    else
                    {
                        throw new InvalidOperationException(
                            string.Format(CultureInfo.CurrentCulture,
                              Properties.Resources.UnrecognisedModifierId, current));
                    }
                }
            }
        }
    }
}
