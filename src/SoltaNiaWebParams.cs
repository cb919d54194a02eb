using System;

namespace MileLio.InterfacesShopping
{
    /// <summary>
    /// The constants name the branch property and the DB config key that
    /// InterfazFEPLink.GetNextSecuencial reads and writes.
    /// </summary>
    public class SoltaNiaWebParams : InterfazFepLinkParams
    {
        // Propiedad Sucursal donde se guarda el secuencial
        public const String INTERFAZ_PROP_PTA_CARRETAS_SECUENCIAL = "PROPIEDAD_SUCURSAL_PTA_CARRETAS_SECUENCIAL";

        //Propiedad a buscar en la BD si no existe la propiedad Sucursal
        public const String INTERFAZ_PTA_CARRETAS_SECUENCIAL = "PTA_CARRETAS_SECUENCIAL";

        public string RutaCertificado { get; set; }

        public string ClaveCertificado { get; set; }

        public SoltaNiaWebParams()
        {
        }
    }
}
