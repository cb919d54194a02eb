/*
 * Builds the JSON request body for one invoice. The constructor copies header values as strings,
 * then fills the item list from the invoice lines and the payment list from its payments.
 * JsonProperty attributes set the wire names.
 */
using MileLio.Commons.Interfaces;
using MileLio.Commons.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Globalization;

namespace MileLio.InterfacesShopping.NuevoCentro.Transactions.Requests
{
    public class Ticket
    {
        // ticket general:
        [JsonProperty("apikey")]
        public string APIKey { get; set; }

        [JsonProperty("nrocomprobante")]
        public string NroTicket { get; set; }

        [JsonProperty("importetotal")]
        public string Importe { get; set; }

        [JsonProperty("fechacomprobante")]
        public string Fecha { get; set; }

        [JsonProperty("cuitcomercio")]
        public string Comercio { get; set; }

        [JsonProperty("nropuntodeventa")]
        public string NroPV { get; set; }

        [JsonProperty("tipofactura")]
        public string TipoFactura { get; set; }

        [JsonProperty("esnotadecredito")]
        public string EsNCredito { get; set; }

        // items
        [JsonProperty("items")]
        public List<Item> Items { get; set; }

        // mediosdePago:
        [JsonProperty("mediosdepago")]
        public List<MedioDePago> MediosDePago { get; set; }

        public Ticket(IFactura factura, string nroPV, string apiKey)
        {
            this.APIKey = apiKey;
            this.NroTicket = $"{factura.NumeroInterno}";
            // Two decimals with '.' on any culture: a total of 1500 becomes "1500.00".
            this.Importe = factura.TotalFinalIVAIncl.ToString("F2", CultureInfo.InvariantCulture);
            // The local date and time is converted to UTC and written with a literal 'Z'. For
            // example, 14:05 local time in Buenos Aires is sent as "2024-03-01T17:05:00Z".
            this.Fecha = factura.FechaDocumento.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ");
            this.Comercio = StringUtils.QuitSpaces_Dots_Dash(factura.NroRegImpositivoSucursal);
            this.NroPV = nroPV;
            // Type A when NumRegImpositivo has non-whitespace text, and B when it is null, empty
            // or blank.
            this.TipoFactura = string.IsNullOrWhiteSpace(factura.NumRegImpositivo) ? "B" : "A";
            // The flag is sent as the text "1" or "0", not as a JSON boolean.
            this.EsNCredito = factura.TipoDocumentoEsDevolucion ? "1" : "0";
            // Each list is rebuilt from scratch; an empty source gives an empty JSON array, while
            // a null source throws NullReferenceException in the foreach.
            LoadItems(factura.LineasReales);
            LoadPayments(factura.IFacturaMediosPagoSinVales);
            this.APIKey = apiKey;
        }

        /// <summary>
        /// Each line becomes one Item, in the same order as LineasReales.
        /// </summary>
        private void LoadItems(List<IFacturaLinea> items)
        {
            this.Items = new List<Item>();
            foreach (var linea in items)
            {
                var item = new Item(linea);
                this.Items.Add(item);
            }
        }

        private void LoadPayments(List<IFacturaMedioPago> payments)
        {
            this.MediosDePago = new List<MedioDePago>();
            foreach (var medioPago in payments)
            {
                var medio = new MedioDePago(medioPago);
                this.MediosDePago.Add(medio);
            }
        }
    }
}
