/*
 * Builds the SOAP bodies of three services: the lookup by RUT, the lookup by contract, where the
 * contract is named by company code and number, and the sales declaration. The two lookups
 * delegate to SoapManagerUtils. The declaration is an object graph with one Cab and one Det for
 * each pair of rubro and payment code, serialized with XmlSerializer and wrapped in a procesarAlta
 * envelope. One instance is shared through GetInstance.
 */
using MileLio.Commons.Interfaces;
using MileLio.Commons.Utils;
using MileLio.InterfacesShopping.BraraRenWebService;
using MileLio.InterfacesShopping.Commons;
using MileLio.InterfacesShopping.SoapManager;
using MileLio.InterfacesShopping.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace MileLio.InterfacesShopping.BraraRenWeb
{
    /// <summary>
    /// Builds the request bodies of the BraraRen services; the contract is named by company code
    /// and number, and the declaration is the serialized entradaWsDeclaVtas.
    /// </summary>
    public class BraraRenWebSoapManager : SoapManager.ISoapManager
    {
        private static BraraRenWebSoapManager instance;
        /// <summary>
        /// Built once and reused; the root override names the element wsDeclaVtas in the
        /// declaration namespace, whatever the class is called.
        /// </summary>
        private static readonly XmlSerializer declaracionSerializer = new XmlSerializer(typeof(entradaWsDeclaVtas), new XmlRootAttribute("wsDeclaVtas") { Namespace = SoapManagerUtils.NS_WS_DECLAVTAS });

        private BraraRenWebSoapManager()
        {
        }

        public static BraraRenWebSoapManager GetInstance()
        {
            if (instance == null)
                instance = new BraraRenWebSoapManager();
            return instance;
        }

        public string GetWSConsxRUTBody(string rutEmpresa, string shopCode)
        {
            return SoapManagerUtils.GetWSConsxRUTBody(rutEmpresa);
        }

        public string GetWSConsxCont(string rutEmpresa, string codEmpresa, string nroContrato, string codShopping)
        {
            return SoapManagerUtils.GetWSConsxContBody(rutEmpresa, "CodigoEmpresa", codEmpresa, nroContrato);
        }

        /// <summary>
        /// One Det per rubro and payment code, whose amounts in the factura's currency add up to
        /// ImporteTotalCFE. Card payments take the code that listaMapeosMP gives their card, the
        /// others BRARAREN_DEFAULT_MEDIO_PAGO.
        /// </summary>
        public string GetWSDeclaVtasBody(IFactura factura, SoapManagerParams soapManagerParams, InterfazParams interfazParams, List<IMapeoCodigosSistema> listaMapeosMP, List<IMapeoCodigosSistema> listaMapeosRubros)
        {
            var general = new DeclaVtasGeneralData(factura);
            var cab = new entradaWsDeclaVtasGeneralCab
            {
                NumeroRUT = soapManagerParams.RUT,
                CodigoEmpresa = soapManagerParams.CodigoEmpresa,
                NumeroContrato = soapManagerParams.NumeroContrato,
                CodigoCanal = general.CodigoCanal,
                Caja = factura.POSNumero.ToString(),
                IdentificadorSecuencial = soapManagerParams.Secuencial.Value.Value,
                CodigoCFE = general.CodigoCFE,
                NumeroCFE = (int)factura.NumeroInterno,
                SerieCFE = factura.SerieInterna,
                MonedaCFE = general.CodigoMoneda,
                FechaEmisionCFE = general.FechaEmisionStr,
                NumeroIDCFE = factura.ClienteNroDocumento,
                NombreIDCFE = factura.ClienteString,
                ImporteTotalCFE = (double)general.TotalMOCIVA,
                ImpuestosCFE = (double)Math.Abs(factura.TotalImpuestos)
            };

            // Payments are grouped by external code, with amounts in the factura's currency: a
            // card payment of 100 at rate 40 on a factura at rate 1 counts 4000. Cards without a
            // mapping, other payments and a null mapping list fall to the default code, and such a
            // mixed group still counts as a card for the instalments.
            var pagos = factura.IFacturaMediosPagoSinVales
                .GroupBy(x => (x.EsTarjetaCredito ? listaMapeosMP?.FirstOrDefault(m => m.CodigoMileLio == x.TarjetaCreditoCodigo)?.CodigoExterno : null) ?? Constants.BRARAREN_DEFAULT_MEDIO_PAGO)
                .Select(x => new { Codigo = x.Key, EsTarjeta = x.Any(m => m.EsTarjetaCredito), Monto = x.SumIfAny(m => Math.Abs(m.Monto * m.ValorCotizacion / factura.ValorCotizacion)) })
                .ToList();
            decimal totalPagos = pagos.Sum(x => x.Monto);
            var cantidadPorRubro = InterfazUtils.GetCantidadPorRubro(factura, listaMapeosRubros, interfazParams, string.Empty);
            double cantidadTotal = cantidadPorRubro.Sum(x => x.Value);

            // Each Det takes TotalMOCIVA times its rubro's share of the quantities times its
            // payment's share of the payments. For example, total 1000, rubros A 3 and B 1, and
            // payments 600 and 400 give 450, 300, 150 and 100, adding up to 1000.
            var det = from rubro in cantidadPorRubro
                      from pago in pagos
                      select new entradaWsDeclaVtasGeneralDet
                      {
                          CodigoRubro = rubro.Key,
                          CodigoMedioPago = pago.Codigo,
                          CantidadCuotas = pago.EsTarjeta ? general.Cuotas : 1,
                          Importe = (double)(general.TotalMOCIVA * (decimal)(rubro.Value / cantidadTotal) * pago.Monto / totalPagos)
                      };

            // The query runs here. No rubros or no payments give no Det. Payments adding up to 0
            // throw DivideByZeroException. Rubro quantities adding up to 0 give NaN, whose
            // conversion to decimal throws.
            var declaracion = new entradaWsDeclaVtas { General = new entradaWsDeclaVtasGeneral { Cab = cab, Det = det.ToArray() } };
            var xml = new StringBuilder();
            // The XML declaration is left out because the text is embedded inside the envelope's
            // body.
            using (var writer = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true }))
                declaracionSerializer.Serialize(writer, declaracion);

            return SoapManagerUtils.GetSoapEnvelope(SoapManagerUtils.NS_WS_DECLAVTAS, "procesarAlta", xml.ToString());
        }
    }
}
