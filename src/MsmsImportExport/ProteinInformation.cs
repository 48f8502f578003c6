namespace MsmsImportExport
{
    /// <summary>
    /// Information about a given protein.
    /// </summary>
    public class ProteinInformation
    {
        /// <summary>
        /// The value of <see cref="ProteinInformation.Mass"/> if the information
        /// is unknown.
        /// </summary>
        public const double UnknownMass = -1;

        /// <summary>
        /// Create a <see cref="ProteinInformation"/>.
        /// </summary>
        /// <param name="accession">The protein's accession number.</param>
        /// <param name="description">The proccessed human readable description.
        /// </param>
        /// <param name="mass">The protein mass.</param>
        public ProteinInformation(string accession, string description, double mass)
        {
            Accession = accession;
            Description = description;
            // Pass UnknownMass (-1) when the mass is not known. Nothing here enforces a range.
            Mass = mass;

        }

        ///<summary>
        /// The protein's accession number.
        /// </summary>
        /// <remarks>
        /// This will typically be unique, for example IPI00000069.2
        /// </remarks>
        public string Accession { get; private set; }

        /// <summary>
        /// The protein's human readable description.
        /// </summary>
        /// <remarks>
        /// This is a potentially user-editable property.
        /// </remarks>
        public string Description { get; set; }

        /// <summary>
        /// The protein's mass.
        /// </summary>
        public double Mass { get; set; }
    }
}
