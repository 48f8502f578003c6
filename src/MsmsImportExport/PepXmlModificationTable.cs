/*
 * Groups PepXmlModification entries by id and turns a mass and sequence position back into a
 * PeptideModification with its description. Because the id's mass is rounded, several definitions
 * can share one key, so each key holds a list that is resolved by nearest exact mass.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MsmsImportExport
{
    internal class PepXmlModificationTable
    {
        private readonly Dictionary<PepXmlModificationId, List<PepXmlModification>>
            modifications = new Dictionary<PepXmlModificationId, List<PepXmlModification>>();

        public void Add(PepXmlModification modification)
        {
            List<PepXmlModification> list;
            // Nothing is deduplicated; entries are appended in insertion order.
            if (!modifications.TryGetValue(modification.Id, out list))
            {
                list = new List<PepXmlModification>();
                modifications.Add(modification.Id, list);
            }
            list.Add(modification);
        }

        public PeptideModification CreateModification(double mass, int position,
            string sequence)
        {
            return new PeptideModification(RetrieveDescription(mass, position, sequence),
                position);
        }

        private string RetrieveDescription(double mass, int position, string sequence)
        {
            PepXmlModificationId id;
            // Positions follow the PeptideSequence convention: below 0 is the N terminus, 0 to
            // Length - 1 is the residue at that index, and Length or more is the C terminus. For
            // "PEMK", position 2 with mass 147.0354 gives key ("M", 147).
            if (position < 0)
            {
                id = PepXmlModificationId.NTerminusId(mass);
            }
            else if (position < sequence.Length)
            {
                id = PepXmlModificationId.AminoAcidModificationId(sequence[position], mass);
            }
            else
            {
                id = PepXmlModificationId.CTerminusId(mass);
            }
            List<PepXmlModification> list;
            if (modifications.TryGetValue(id, out list))
            {
                return ClosestModification(list, mass).Description;
            }
            string message = string.Format(CultureInfo.CurrentCulture,
                "Modification not found: Site {0}, Mass {1}, Peptide {2}.", id.Site, mass,
                sequence);
            throw new InvalidOperationException(message);
        }

        private static PepXmlModification ClosestModification(
            IEnumerable<PepXmlModification> list, double mass)
        {
            var minDifference = double.MaxValue;
            PepXmlModification result = null;
            foreach (PepXmlModification modification in list)
            {
                // The strict < keeps the first-added entry when two are equally close. Add never
                // stores an empty list, so a non-null result is found for every key present.
                double diff = Math.Abs(mass - modification.Mass);
                if (diff < minDifference)
                {
                    minDifference = diff;
                    result = modification;
                }
            }
            return result;
        }
    }
}
