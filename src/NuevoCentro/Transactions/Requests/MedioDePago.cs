/*
 * Turns one invoice payment into an entry of the ticket's payment list: the description is cut to
 * 25 characters, the amount becomes a two-decimal invariant string and the type becomes a fixed
 * label.
 */
using MileLio.Commons.Interfaces;
using MileLio.Commons.Utils;
using Newtonsoft.Json;
using System.Globalization;

namespace MileLio.InterfacesShopping.NuevoCentro.Transactions.Requests
{
    public class MedioDePago
    {
        [JsonProperty("descripcion")]
        public string Descripcion { get; set; }
        [JsonProperty("importe")]
        public string Importe { get; set; }
        [JsonProperty("tipo")]
        public string Tipo { get; set; }

        public MedioDePago(IFacturaMedioPago medioPago)
        {
            this.Descripcion = StringUtils.LimitMaxLength(medioPago.Descripcion, 25, true);
            // For example, a Monto of 1234.5 becomes "1234.50", with '.' on any machine culture.
            this.Importe = medioPago.Monto.ToString("F2", CultureInfo.InvariantCulture);
            this.Tipo = ConvertMedioDePago(medioPago.TipoMPago);
        }

        /// <summary>
        /// Credit card maps to TARJETA, cash to CONTADO, and every other TipoMPago value to OTRO.
        /// </summary>
        private string ConvertMedioDePago(TipoMPago tipoMedioPago)
        {
            switch (tipoMedioPago)
            {
                case TipoMPago.TarjetaCredito:
                    return "TARJETA";

                case TipoMPago.Contado:
                    return "CONTADO";

                default:
                    return "OTRO";
            }
        }
    }
}
