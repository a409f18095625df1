/*
 * Serializable electrolyte properties, identified by a code string.
 */
using ProtoBuf;

namespace SyvoVik
{
    [ProtoContract]
    public class Electrolyte
    {
        public Electrolyte() { }

        /// <summary>
        /// Valid only when permittivity, resistivity and viscosity are all non-zero; charge and
        /// code are not checked.
        /// </summary>
        public bool ValidElectrolyte()
        {
            return (Permittivity != 0 && Resistivity != 0 && Viscosity != 0);
        }

        public Electrolyte(double resistivity, double viscosity, double permittivity)
        {
            Resistivity = resistivity;
            Viscosity = viscosity;
            Permittivity = permittivity;
        }

        [ProtoMember(10)]
        public double Resistivity { get; set; }

        [ProtoMember(20)]
        public double Viscosity { get; set; }

        [ProtoMember(30)]
        public double Permittivity { get; set; }

        /// <summary>
        /// Left at 0 when absent from serialized data.
        /// </summary>
        [ProtoMember(35, IsRequired = false)]
        public double Charge { get; set; }

        [ProtoMember(40)]
        public string Code { get; set; }
    }
}
