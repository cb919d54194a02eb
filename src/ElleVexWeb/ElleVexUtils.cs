/*
 * Builds the 227-character fixed-width sale line for the BraraRen interface from an invoice. The
 * line holds header fields, a document type, a currency letter, tax and net amounts, a
 * caller-supplied sequence number, client data and six payment slots. GetDecimal writes every
 * amount, and WriteMedioPago writes each slot, mapping the payment type through
 * ConvertTipoMedioPago and a list of code mappings. The finished line is checked for length before
 * it is returned. GetNextSecuencial keeps a per-branch counter in stored properties, and
 * SendFacturaForRetry appends a line to a retry file and removes the send files.
 */
using MileLio.Commons.Exceptions;
using MileLio.Commons.Interfaces;
using MileLio.Commons.Utils;
using MileLio.InterfacesShopping.Utils;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;

namespace MileLio.InterfacesShopping.ElleVexWeb
{
    public class ElleVexUtils
    {
        public const string MonedaCod_PesoUruguayo = "UYU";
        public const string MonedaCod_Dolar = "USD";
        /// <summary>
        /// Field widths: 1+4+4+8+6+8+6+2+8+1+1+13+13+2+12+8+20+20 = 137 header characters, plus six
        /// 15-character payment slots, gives 227.
        /// </summary>
        public static string GenerateDataLineCU(IFactura factura, bool isRollbackFactura, int nextSecuencial, string local, List<IMapeoCodigosSistema> listaMapeos)
        {
            var line = "";
            line += "2";
            line +=  StringUtils.PadLeftWithNull(local, 4, '0');
            line +=  StringUtils.PadLeftWithNull(StringUtils.LimitMaxLength(factura.POSNumero.ToString(), 4, true), 4, '0');
            // The issue date and time are written twice in a row, so both date fields carry the
            // same value.
            line +=  StringUtils.FormatString("{0:yyyyMMdd}", factura.FechaDocumento);
            line +=  StringUtils.FormatString("{0:HHmmss}", factura.FechaDocumento);
            line +=  StringUtils.FormatString("{0:yyyyMMdd}", factura.FechaDocumento);
            line +=  StringUtils.FormatString("{0:HHmmss}", factura.FechaDocumento);
            line +=  StringUtils.PadLeftWithNull(StringUtils.LimitMaxLength(factura.SerieInterna, 2, true), 2, ' ');
            line +=  StringUtils.PadLeftWithNull(factura.NumeroInterno.ToString(), 8, '0');

            // A rollback or a return document is written as "D", and any other document as "C".
            var TipoComprobanteCICorrespondiente = "C";
            if (isRollbackFactura || factura.TipoDocumentoEsDevolucion)
                TipoComprobanteCICorrespondiente = "D";

            line += TipoComprobanteCICorrespondiente;
            line += ConvertFromMonedaMilelio(factura.MonedaCodigo);

            // The tax amount is derived as the total with VAT minus the net. For example, 122 -
            // 100 = 22 is written as "0000000002200", and a return with -122 and -100 gives
            // "-000000002200".
            line +=  GetDecimal(factura.TotalFinalIVAIncl - factura.TotalNeto);
            // A negative net is written as zero, so a return line shows a zero net while its tax
            // amount can be negative.
            if (factura.TotalNeto < 0)
                line +=  GetDecimal(0);
            else
                line +=  GetDecimal(factura.TotalNeto);

            // A fixed "00" followed by 12 spaces fills positions 76 to 89.
            line +=  "00";
            line +=  StringUtils.PadLeftWithNull("", 12, ' ');
            line +=  StringUtils.PadLeftWithNull(nextSecuencial.ToString(), 8, '0');
            // Client document and name are left-aligned and space-filled to 20 characters; the
            // name is converted with ToUniversalCharacters before it is cut.
            line +=  StringUtils.PadRightWithNull(StringUtils.LimitMaxLength(factura.ClienteNroDocumento, 20, true), 20, ' ');
            line +=  StringUtils.PadRightWithNull(StringUtils.LimitMaxLength(StringUtils.ToUniversalCharacters(factura.ClienteString), 20, true), 20, ' ');

            // Payments that share a payment type, a type code and a card code are merged into one
            // group, so two charges on the same card fill a single slot.
            var FacturaMediosPago = factura.IFacturaMediosPagoSinVales.GroupBy(x => new { x.TipoMPago, x.TipoMedioPagoCodigo, x.TarjetaCreditoCodigo });
            // There are always exactly six slots; groups past the sixth are left out, and missing
            // ones are written as a zero amount with code "00".
            for (int i = 0; i < 6; ++i)
            {
                // Each payment is converted to the invoice currency as Monto × its rate ÷ the
                // invoice rate; 10 at rate 40 on an invoice at rate 1 gives 400. An invoice rate
                // of zero makes the division throw.
                var facturaMedioPago = FacturaMediosPago.Count() > i ? FacturaMediosPago.ElementAt(i) : null;
                if (facturaMedioPago == null)
                    line +=  WriteMedioPago(true, TipoMPago.Variedad, 0, null, null, listaMapeos);
                else
                    line +=  WriteMedioPago(false, facturaMedioPago.Key.TipoMPago, facturaMedioPago.SumIfAny(x => x.Monto * x.ValorCotizacion / factura.ValorCotizacion), facturaMedioPago.Key.TipoMedioPagoCodigo, facturaMedioPago.Key.TarjetaCreditoCodigo, listaMapeos);
            }

            // A mapped payment code that is not two characters long, or any field that overflows
            // its width, changes the length and throws here.
            if (line.Length != 227)
            {
                throw new ErrorDeProgramacionException(StringUtils.FormatString("El largo del mensaje a enviar a la FEPLink BraraRen debe ser igual a 227. El mansaje a enviar es de largo {0}. Factura Ref: {1}", line.Length, factura.Referencia));
            }

            LogHelper.LogInterfaceMessage("Interfaz BraraRen - ReportarVenta - Línea generada correctamente...");

            return line;
        }

        /// <summary>
        /// Only UYU maps to "P" and USD to "D"; any other code, including null, throws.
        /// </summary>
        private static string ConvertFromMonedaMilelio(string MileLioMonedaCode)
        {
            if (MileLioMonedaCode == MonedaCod_PesoUruguayo)
                return "P";
            else if (MileLioMonedaCode == MonedaCod_Dolar)
                return "D";
            else
                throw new ErrorDeProgramacionException(StringUtils.FormatString("No se pudo mapear la moneda {0} para enviarla a la interfaz de BraraRen Shopping", MileLioMonedaCode));
        }

        private static string GetDecimal(decimal value)
        {
            // Writes the amount with two decimals and no separator, zero-padded to 13: 1234.5
            // becomes "0000000123450". A negative amount keeps its minus sign first: "-000000123450".
            return (value < 0 ? "-" : "") + StringUtils.PadLeftWithNull(StringUtils.FormatString("{0:0.00}", Math.Abs(value)).Replace(".", "").Replace(",", ""), value < 0 ? 12 : 13, '0');
        }
        /// <summary>
        /// The counter is read from the branch property, then from the configuration key, then
        /// defaults to "0". It is incremented and saved back with a null POS, so it is shared by
        /// the whole branch. A stored value that is not an integer makes int.Parse throw.
        /// </summary>
        private int GetNextSecuencial(DbConnection connection)
        {
            long? sucursalId = ApplicationHelper.GetLoggedSucursalID().ID;
            long? posId = null;
            var secuencial = ApplicationHelper.GetPropiedadSucursal(SoltaNiaWebParams.INTERFAZ_PROP_PTA_CARRETAS_SECUENCIAL, sucursalId, posId, false, connection) ?? ApplicationHelper.GetConfigDB(SoltaNiaWebParams.INTERFAZ_PTA_CARRETAS_SECUENCIAL, connection) ?? "0";
            int nextSecuencial = int.Parse(secuencial);
            ++nextSecuencial;
            ApplicationHelper.SavePropiedadSucursal(SoltaNiaWebParams.INTERFAZ_PROP_PTA_CARRETAS_SECUENCIAL, nextSecuencial.ToString(), sucursalId, posId, connection);
            return nextSecuencial;
        }

        /// <summary>
        /// tipoMedioPagoDesc is only logged. The code depends only on the payment type and, for
        /// credit cards, on the card code.
        /// </summary>
        private static string ConvertTipoMedioPago(TipoMPago tipoMPago, string tipoMedioPagoDesc, string codigoTarjetaCredito, List<IMapeoCodigosSistema> listaMapeos)
        {
            LogHelper.LogInterfaceMessage("tipoMPago: " + tipoMPago.ToString());
            LogHelper.LogInterfaceMessage("tipoMedioPagoDesc: " + tipoMedioPagoDesc);
            LogHelper.LogInterfaceMessage("codigoTarjetaCredito: " + codigoTarjetaCredito);
            LogHelper.LogInterfaceMessage("listaMapeos: " + listaMapeos.Count().ToString());

            var codigoRetorno = ""; 

            try
            {
                switch (tipoMPago)
                {
                    case TipoMPago.Variedad:
                        {
                            codigoRetorno = "00";
                            break;
                        }
                    case TipoMPago.TarjetasCredito:
                        {
                            // When several mappings match, the first one wins; with no match,
                            // credit cards fall back to "90".
                            var mapeo = listaMapeos.Where(x => x.CodigoMileLio.Equals(codigoTarjetaCredito)).FirstOrDefault();
                            codigoRetorno = mapeo?.CodigoExterno ?? "90";
                            break;
                        }
                    default:
                        {
                            codigoRetorno = Constants.BRARAREN_DEFAULT_MEDIO_PAGO;
                            break;
                        }
                }
            }
            catch (Exception)
            {
                throw;
            }
            
            return codigoRetorno;
        }

        /// <summary>
        /// A slot is a 13-character amount from GetDecimal followed by a 2-character payment code.
        /// </summary>
        private static string WriteMedioPago(bool empty, TipoMPago tipoMPago, decimal monto, string tipoMedioPagoDesc, string codigoTarjetaCredito, List<IMapeoCodigosSistema> listaMapeos)
        {
            var line = "";
            if (!empty)
            {
                line = GetDecimal(monto);
                line += ConvertTipoMedioPago(tipoMPago, tipoMedioPagoDesc, codigoTarjetaCredito, listaMapeos);
            }
            else
            {
                line = GetDecimal(0);
                line += "00";
            }

            return line;
        }

        /// <summary>
        /// The path is built by plain concatenation, so dirFepLINK needs a trailing separator.
        /// AppendText creates REINTENTAR if it is missing. Failures while deleting ENVIO or
        /// ENVIO.DAT are ignored, so the retry line stays written even when the cleanup fails.
        /// </summary>
        private void SendFacturaForRetry(string data, string dirFepLINK)
        {
            // Guardo factura en REINTENTAR
            using (var tw = File.AppendText(dirFepLINK + "REINTENTAR"))
            {
                tw.WriteLine(data);
            }

            //Para poder seguir operando borro el archivo envio.
            try
            {
                if (File.Exists(dirFepLINK + "ENVIO"))
                    File.Delete(dirFepLINK + "ENVIO");
            }
            catch
            {

            }

            try
            {
                if (File.Exists(dirFepLINK + "ENVIO.DAT"))
                    File.Delete(dirFepLINK + "ENVIO.DAT");
            }
            catch
            {

            }
        }
    }
}
