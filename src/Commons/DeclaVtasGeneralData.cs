/*
 * Turns one invoice into the header values a sales declaration needs: a channel code, the
 * formatted issue date, the currency code, the CFE type, an exchange rate, totals in local
 * currency, the transfer date and time, and the number of instalments. All the work happens in the
 * constructor, and the object only holds the results. The totals are taken as absolute values, so
 * a return reports positive amounts.
 */
using MileLio.Commons.Interfaces;
using MileLio.Commons.Utils;
using MileLio.InterfacesShopping.Utils;
using MileLio.InterfacesShopping.Utils.Extensions;
using System;

namespace MileLio.InterfacesShopping.Commons
{
    class DeclaVtasGeneralData
    {
        public string CodigoCanal { get; set; }
        public string FechaEmisionStr { get; set; }
        public string CodigoMoneda { get; set; }
        public int CodigoCFE { get; set; }
        public decimal Cotizacion { get; set; }
        public decimal TotalNetoML { get; set; }
        public decimal TotalFinalSinImpuestosML { get; set; }
        public decimal TotalMOCIVA { get; set; }
        public decimal TotalMNSIVA { get; set; }
        public string FechaTransferencia { get; set; }
        public string HoraTransferencia { get; set; }
        public int Cuotas { get; set; }

        public DeclaVtasGeneralData(IFactura factura)
        {
            // A pickup is a sale whose sale-branch name is set and differs from the branch name;
            // it gets "3" when the upper-cased branch name contains "PIEDRAS" and "2" otherwise.
            // Any other sale gets "2" when its channel name, trimmed and compared without case, is
            // WEB, MERCADOLIBRE or ML, and local "1" otherwise.
            if (!(StringUtils.IsNullOrWhiteSpace(factura.SucursalVentaNombre) || factura.SucursalNombre.Equals(factura.SucursalVentaNombre)))
                if (factura.SucursalNombre.ToUpper().Contains("PIEDRAS"))
                {
                    CodigoCanal = Constants.INTERFAZ_COD_SOLTANIA_CANAL_PICKUP;
                }
                else
                {
                    CodigoCanal = Constants.INTERFAZ_COD_CANAL_PICKUP;
                }
            else
                if (StringUtils.EqualsIgnoreCaseTrimmed(factura.CanalVentaNombre, "WEB") || StringUtils.EqualsIgnoreCaseTrimmed(factura.CanalVentaNombre, "MERCADOLIBRE") || StringUtils.EqualsIgnoreCaseTrimmed(factura.CanalVentaNombre, "ML"))
                    CodigoCanal = Constants.INTERFAZ_COD_CANAL_PICKUP;
                else
                    CodigoCanal = Constants.INTERFAZ_COD_CANAL_LOCAL;

            // FORMATO_FECHA keeps hours and minutes along with the date.
            FechaEmisionStr = factura.FechaDocumento.ToString(Constants.FORMATO_FECHA);
            CodigoMoneda = InterfazUtils.ConvertFromMonedaMilelio(factura.MonedaCodigo);
            CodigoCFE = factura.GetTipoCFE();
            // A rate below 1, or no USD quote set, gives 1. Otherwise the USD quote is used.
            Cotizacion = factura.ValorCotizacion < 1 || factura.CotizacionUSD == null ? 1 : (decimal)factura.CotizacionUSD;

            // Peso amounts are already local, so they are multiplied by 1. A USD invoice with
            // Cotizacion 40 and TotalNeto -100 gives TotalNetoML 4000.
            decimal cotizacionParaML = CodigoMoneda.Equals(Constants.COD_MONEDA_PESOS) ? 1 : Cotizacion;

            decimal totalFinalIVAInclML = Math.Abs(factura.TotalFinalIVAIncl) * cotizacionParaML;
            TotalNetoML = Math.Abs(factura.TotalNeto) * cotizacionParaML;
            decimal totalImpuestosML = Math.Abs(factura.TotalImpuestos) * cotizacionParaML;
            // Example at rate 40: total 122 with tax 22 gives 4880 - 880 = 4000.
            TotalFinalSinImpuestosML = totalFinalIVAInclML - totalImpuestosML;

            // TotalMOCIVA stays in the invoice's own currency and is not converted, while
            // TotalMNSIVA is the converted pre-tax total.
            TotalMOCIVA = Math.Abs(factura.TotalFinalIVAIncl);
            TotalMNSIVA = Math.Abs(TotalFinalSinImpuestosML);

            // The transfer date and time come from the local clock when the object is built, not
            // from the invoice.
            FechaTransferencia = DateTime.Now.ToString(Constants.FORMATO_SOLO_FECHA);
            HoraTransferencia = DateTime.Now.ToString(Constants.FORMATO_SOLO_HORA);
            Cuotas = factura.GetNumeroCuotas();
        }
    }
}
