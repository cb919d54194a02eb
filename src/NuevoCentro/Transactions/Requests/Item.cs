using MileLio.Commons.Interfaces;
using MileLio.Commons.Utils;
using Newtonsoft.Json;
using System.Globalization;

namespace MileLio.InterfacesShopping.NuevoCentro.Transactions.Requests
{
    /// <summary>
    /// One ticket line. Amounts are formatted as strings with two decimals and '.' as the
    /// separator, whatever the machine's culture; so is the quantity, without fixed decimals.
    /// </summary>
    public class Item
    {
        [JsonProperty("cantidad")]
        public string Cantidad { get; set; }
        [JsonProperty("descripcion")]
        public string Descripcion { get; set; }
        [JsonProperty("importe_unitario")]
        public string ImporteUnitario { get; set; }
        [JsonProperty("iva")]
        public string Iva { get; set; }

        public Item(IFacturaLinea linea)
        {
            this.Cantidad = linea.Cantidad.ToString(CultureInfo.InvariantCulture);
            // The description is cut to at most 50 characters.
            this.Descripcion = StringUtils.LimitMaxLength(linea.TextoLinea, 50, true);
            this.ImporteUnitario = (linea.TotalLinea / linea.Cantidad).ToString("F2", CultureInfo.InvariantCulture);
            this.Iva = linea.Impuesto.ToString("F2", CultureInfo.InvariantCulture);
        }
    }
}
