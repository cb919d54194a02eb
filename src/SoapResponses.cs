/*
 * XmlSerializer mappings for the SOAP reply of the lookup by RUT: Envelope, Body, simularReturn
 * and R_wsConsxRUT wrap R_General, which holds one header and the contract rows. Each R_Det row
 * carries a shop code and a contract description. Its two comparison methods let a caller pick the
 * row for a given shop or contract without needing exact string equality.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using MileLio.InterfacesShopping.Utils.Extensions;

namespace MileLio.InterfacesShopping
{
    namespace SoapManager.SoapResponses
    {
        #region Internal classes
        [XmlRoot(ElementName = "R_Cab")]
        public class RCab
        {
            /// <summary>
            /// The RUT is read as a double, so its text must parse as a number; letters or
            /// separators in it make deserialization fail.
            /// </summary>
            [XmlElement(ElementName = "R_NumeroRUT")]
            public double RNumeroRUT { get; set; }
        }

        [XmlRoot(ElementName = "R_Det")]
        public class RDet
        {
            [XmlElement(ElementName = "R_CodigoShopping")]
            public string RCodigoShopping { get; set; }
            [XmlElement(ElementName = "R_NombreShopping")]
            public string RNombreShopping { get; set; }
            /// <summary>
            /// An absent element leaves 0, while non-numeric text makes deserialization fail.
            /// </summary>
            [XmlElement(ElementName = "R_NumerodeContrato")]
            public int RNumerodeContrato { get; set; }
            [XmlElement(ElementName = "R_Descripcioncontrato")]
            public string RDescripcioncontrato { get; set; }
            [XmlElement(ElementName = "R_Locales")]
            public string RLocales { get; set; }
            [XmlElement(ElementName = "R_EtapaPublicacion")]
            public string REtapaPublicacion { get; set; }

            public bool IsEqualShopping(string codigoShopping)
            {
                // Both sides are trimmed and compared ordinally ignoring case, so " abc " matches
                // "ABC", and two null codes count as equal.
                return string.Equals(RCodigoShopping?.Trim(), codigoShopping?.Trim(), System.StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// Descriptions match ignoring case and accents, with up to two characters of difference.
            /// </summary>
            public bool IsEqualContrato(string descripcionContrato)
            {
                // A null description on either side counts as empty, and both sides are trimmed
                // and upper-cased before accents are removed.
                return (RDescripcioncontrato ?? "").Trim().ToUpper().RemoveAccents()
                    .AreStringsSimilar((descripcionContrato ?? "").Trim().ToUpper().RemoveAccents(), 2);
            }
        }
        #endregion

        #region Principales
        [XmlRoot(ElementName = "R_General")]
        public class RGeneral
        {
            [XmlElement(ElementName = "R_Cab")]
            public RCab RCab { get; set; }
            /// <summary>
            /// With XmlElement on a list, each R_Det element placed directly under R_General
            /// becomes one entry, with no wrapping element around them.
            /// </summary>
            [XmlElement(ElementName = "R_Det")]
            public List<RDet> RDet { get; set; }
        }

        [XmlRoot(ElementName = "R_wsConsxRUT")]
        public class RWsConsxRUT
        {
            [XmlElement(ElementName = "R_General")]
            public RGeneral RGeneral { get; set; }
        }

        [XmlRoot(ElementName = "simularReturn")]
        public class SimularReturn
        {
            [XmlElement(ElementName = "R_wsConsxRUT")]
            public RWsConsxRUT RWsConsxRUT { get; set; }
            [XmlAttribute(AttributeName = "xmlns")]
            public string Xmlns { get; set; }
            [XmlText]
            public string Text { get; set; }
        }

        [XmlRoot(ElementName = "Body")]
        public class Body
        {
            [XmlElement(ElementName = "simularReturn")]
            public SimularReturn SimularReturn { get; set; }
        }

        [XmlRoot(ElementName = "Envelope")]
        public class Envelope
        {
            [XmlElement(ElementName = "Body")]
            public Body Body { get; set; }
            [XmlAttribute(AttributeName = "soap")]
            public string Soap { get; set; }
            [XmlText]
            public string Text { get; set; }
        }
        #endregion
    }
}
