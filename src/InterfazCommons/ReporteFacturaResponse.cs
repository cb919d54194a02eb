/*
 * Holds the state, identifier and message of a reply to an invoice report. A reply is built either
 * from the values directly or by pulling each value out of the SOAP response text by its field
 * name. Callers check EsValida first, then Reportada, which decides whether the invoice counts as
 * reported.
 */
using MileLio.InterfacesShopping.SoapManager;
using MileLio.InterfacesShopping.Utils;

namespace MileLio.InterfacesShopping.InterfazCommons
{
    class ReporteFacturaResponse
    {
        public string Estado { get; set; }
        public string Identificador { get; set; }
        public string Mensaje { get; set; }
        public ReporteFacturaResponse() { }
        public ReporteFacturaResponse(string estado, string identificador, string mensaje)
        {
            Estado = estado;
            Identificador = identificador;
            Mensaje = mensaje;
        }
        /// <summary>
        /// Each field is read separately from the same response text, using the names estado,
        /// identificador and mensaje.
        /// </summary>
        public ReporteFacturaResponse(string soapResponseContent)
        {
            Estado = SoapManagerUtils.GetValueFromResponse(soapResponseContent, Constants.RESP_ESTADO);
            Identificador = SoapManagerUtils.GetValueFromResponse(soapResponseContent, Constants.RESP_IDENTIFICADOR);
            Mensaje = SoapManagerUtils.GetValueFromResponse(soapResponseContent, Constants.RESP_MENSAJE);
        }

        public bool EsValida()
        {
            // Only the state and the identifier are required; the message may be missing.
            return !string.IsNullOrWhiteSpace(Estado) && !string.IsNullOrWhiteSpace(Identificador);
        }
        /// <summary>
        /// States 0 and 1 count as reported. State 2 counts as reported only when the message says
        /// the record already exists; a missing message does not. Throws if Estado is null, so
        /// check EsValida first.
        /// </summary>
        public bool Reportada()
        {
            // The message is lower-cased before the check, so either phrase matches whatever its
            // case in the reply.
            return Estado.Equals(Constants.INTERFAZ_COD_RESPUESTA_OK) ||
                   Estado.Equals(Constants.INTERFAZ_COD_RESPUESTA_YAREPORTADO) ||
                   (Estado.Equals(Constants.INTERFAZ_COD_RESPUESTA_ERROR) && ((Mensaje ?? "").ToLower().Contains("ya fue recibido para el rut") ||
                                           (Mensaje ?? "").ToLower().Contains("ya existe un registro con el id")));
        }
        /// <summary>
        /// String concatenation prints a null state or message as empty text.
        /// </summary>
        public override string ToString()
        {
            return "INFO: Respuesta obtenida: Estado: " + Estado + " - Mensaje: " + Mensaje;
        }
    }
}
