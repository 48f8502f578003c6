/*
 * Holds one modification definition: its lookup id, its exact mass, and a display description
 * fixed once in the constructor.
 */
using System.Globalization;

namespace MsmsImportExport
{
    internal class PepXmlModification
    {
        private readonly PepXmlModificationId id;
        private readonly double mass;
        private readonly string description;

        public double Mass
        {
            get { return mass; }
        }

        public PepXmlModification(PepXmlModificationId id,
            double massDifference, double mass, string description)
        {
            this.id = id;
            this.mass = mass;
            this.description = GenerateDescription(id.Site, massDifference, description);
        }

        public PepXmlModificationId Id
        {
            get { return id; }
        }

        public string Description
        {
            get { return description; }
        }

        private static string GenerateDescription(string site, double massDifference,
            string description)
        {
            string result = description;
            if (string.IsNullOrEmpty(description))
            {
                // With no description given, the name is the site followed by the signed mass
                // difference with up to four decimals and no leading zero: site "N" with 0.984
                // gives "N+.984", and "M" with 15.99491 gives "M+15.9949".
                result = string.Format(CultureInfo.InvariantCulture,
                    "{0}{1:+.####;-.####}", site, massDifference);
            }
            return result;
        }
    }
}
