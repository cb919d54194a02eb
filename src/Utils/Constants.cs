/*
 * Shared constant strings: currency codes, date formats, channel and reply codes, keys for stored
 * sequence counters, XML tag names, shop codes, payment codes, and the field names read from
 * replies.
 */
namespace MileLio.InterfacesShopping.Utils
{
    public static class Constants
    {
        /// <summary>
        /// These match the currency constants in ElleVexUtils, and DeclaVtasGeneralData compares
        /// against COD_MONEDA_PESOS to skip the currency conversion.
        /// </summary>
        public const string COD_MONEDA_PESOS = "UYU";
        public const string COD_MONEDA_DOLARES = "USD";
        /// <summary>
        /// The issue date uses FORMATO_FECHA, while the transfer moment is split into a separate
        /// date and time.
        /// </summary>
        public const string FORMATO_FECHA = "yyyy-MM-dd HH:mm";
        public const string FORMATO_SOLO_FECHA = "yyyy-MM-dd";
        public const string FORMATO_SOLO_HORA = "HH:mm";
        /// <summary>
        /// DeclaVtasGeneralData sets "1" for local sales, "2" for pickups and web or marketplace
        /// channels, and "3" for pickups at a branch whose name contains PIEDRAS.
        /// </summary>
        public const string INTERFAZ_COD_CANAL_LOCAL = "1";
        public const string INTERFAZ_COD_CANAL_PICKUP = "2";
        /// <summary>
        /// Reportada treats "0" and "1" as reported, and "2" as reported only when the message says
        /// the record already exists.
        /// </summary>
        public const string INTERFAZ_COD_RESPUESTA_OK = "0";
        public const string INTERFAZ_COD_RESPUESTA_ERROR = "2";
        public const string INTERFAZ_COD_RESPUESTA_YAREPORTADO = "1";
        public const string INTERFAZ_COD_SOLTANIA_CANAL_PICKUP = "3";
        public const string INTERFAZ_PROP_PC_SECUENCIAL = "PROPIEDAD_SUCURSAL_PC_SECUENCIAL";
        public const string INTERFAZ_PC_SECUENCIAL = "PC_SECUENCIAL";
        public const string INTERFAZ_PROP_VELLABEX_SECUENCIAL = "INTERFAZ_PROP_VELLABEX_SECUENCIAL";
        public const string INTERFAZ_VELLABEX_SECUENCIAL = "VELLABEX_SECUENCIAL";
        public const string INTERFAZ_PROP_LP_SECUENCIAL = "INTERFAZ_PROP_SOLTANIA_SECUENCIAL";
        public const string INTERFAZ_LP_SECUENCIAL = "SOLTANIA_SECUENCIAL";

        //Tags WS Consulta de Contratos Vigentes por RUT
        public const string XML_TAG_RUT = "R_NumeroRUT";

        //Tags WS Datos de Contrato
        public const string XML_TAG_COD_EMPRESA = "R_CodigoEmpresa";
        public const string XML_TAG_COD_SHOPPING = "R_CodigoShopping";
        public const string XML_TAG_NRO_CONTRATO = "R_NumerodeContrato";
        public const string XML_TAG_DESC_CONTRATO = "R_Descripcioncontrato";
        public const string XML_TAG_LOCALES = "R_Locales";
        public const string XML_TAG_RUBRO = "R_CodigoRubro";

        public const string COD_SHOP_SOLTANIA = "LPS";
        public const string COD_SHOP_ELLEVEX = "CU";

        /// <summary>
        /// Matches the code that BraraRen lines use for payment types that are not cards.
        /// </summary>
        public const string BRARAREN_DEFAULT_MEDIO_PAGO = "17";

        public const string COD_CONTADO = "CONT";
        public const string COD_CREDITO = "CRED";
        public const string COD_DEBITO = "DEB";

        /// <summary>
        /// ReporteFacturaResponse passes these names to GetValueFromResponse to read each reply
        /// field.
        /// </summary>
        public const string RESP_ESTADO = "estado";
        public const string RESP_IDENTIFICADOR = "identificador";
        public const string RESP_MENSAJE = "mensaje";
    }
}
