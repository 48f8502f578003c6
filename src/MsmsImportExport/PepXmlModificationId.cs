/*
 * Value key for modification lookup made of a site string and a mass rounded to a whole number, so
 * definitions whose masses round alike compare equal and must be told apart by their exact mass.
 */
using System;
namespace MsmsImportExport
{
    internal struct PepXmlModificationId : IEquatable<PepXmlModificationId>
    {
        public string Site { get; private set; }

        public int Mass { get; private set; }

        /// <summary>
        /// The site is the single residue letter. The mass is rounded with Math.Round's default
        /// to-even rule, so 15.9949 becomes 16 and 16.5 also becomes 16.
        /// </summary>
        public static PepXmlModificationId AminoAcidModificationId(char aminoAcid, double mass)
        {
            var result = new PepXmlModificationId
            {
                Site = new string(aminoAcid, 1),
                Mass = (int)Math.Round(mass)
            };
            return result;
        }

        public static PepXmlModificationId NTerminusId(double mass)
        {
            var result = new PepXmlModificationId()
            {
                Site = "nTerm",
                Mass = (int)Math.Round(mass)
            };
            return result;
        }

        public static PepXmlModificationId CTerminusId(double mass)
        {
            var result = new PepXmlModificationId()
            {
                Site = "cTerm",
                Mass = (int)Math.Round(mass)
            };
            return result;
        }

        public override bool Equals(object obj)
        {
            // null, or a boxed value of any other type, is never equal.
            if (obj == null || !(obj is PepXmlModificationId))
            {
                return false;
            }
            var that = (PepXmlModificationId)obj;
            return Site == that.Site && Mass == that.Mass;
        }

        public override int GetHashCode()
        {
            // Consistent with Equals, since both use only Site and Mass.
            return Site.GetHashCode() ^ Mass.GetHashCode();
        }

        public static bool operator ==(PepXmlModificationId one, PepXmlModificationId two)
        {
            return one.Equals(two);
        }

        public static bool operator !=(PepXmlModificationId one, PepXmlModificationId two)
        {
            return !one.Equals(two);
        }

        public bool Equals(PepXmlModificationId other)
        {
            return Site == other.Site && Mass == other.Mass;
        }
    }
}
