using MileLio.Commons.Interfaces;
using MileLio.InterfacesShopping.Commons;
using MileLio.InterfacesShopping.SoapManager;
using MileLio.InterfacesShopping.SoapManager.SoapResponses;
using MileLio.InterfacesShopping.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace MileLio.InterfacesShopping.Vellabex
{
    /// <summary>
    /// Builds the request bodies of the Vellabex services and reads the contracts that the lookup
    /// by RUT returns.
    /// </summary>
    public class VellabexSoapManager : SoapManager.ISoapManager
    {
        private static VellabexSoapManager instance;

        private VellabexSoapManager()
        {
        }

        public static VellabexSoapManager GetInstance()
        {
            if (instance == null)
                instance = new VellabexSoapManager();
            return instance;
        }

        /// <summary>
        /// The service returns every contract of the RUT, in all the malls; the shop code chooses
        /// among them afterwards.
        /// </summary>
        public string GetWSConsxRUTBody(string rutEmpresa, string shopCode)
        {
            return SoapManagerUtils.GetWSConsxRUTBody(rutEmpresa);
        }

        public string GetWSConsxCont(string rutEmpresa, string codEmpresa, string nroContrato, string codShopping)
        {
            return SoapManagerUtils.GetWSConsxContBody(rutEmpresa, "CodigoShopping", codShopping, nroContrato);
        }

        /// <summary>
        /// One Cab with the sale and one Det per rubro, whose amount without tax in local currency
        /// is split between cash, credit and debit as the payments are (listaMapeosMP maps each
        /// payment code to CONT, CRED or DEB; an unmapped payment counts as cash).
        /// </summary>
        public string GetWSDeclaVtasBody(IFactura factura, SoapManagerParams soapManagerParams, InterfazParams interfazParams, List<IMapeoCodigosSistema> listaMapeosMP, List<IMapeoCodigosSistema> listaMapeosRubros)
        {
            var general = new DeclaVtasGeneralData(factura);
            var body = new StringBuilder("<wsDeclaVtas><General><Cab>")
                .Append(SoapManagerUtils.GetXmlTag("NumeroRUT", soapManagerParams.RUT))
                .Append(SoapManagerUtils.GetXmlTag("CodigoShopping", soapManagerParams.RCodigoShopping))
                .Append(SoapManagerUtils.GetXmlTag("NumeroContrato", soapManagerParams.NumeroContrato))
                .Append(SoapManagerUtils.GetXmlTag("IdentificadorSecuencial", soapManagerParams.Secuencial.Value))
                .Append(SoapManagerUtils.GetXmlTag("CodigoCanal", general.CodigoCanal))
                .Append(SoapManagerUtils.GetXmlTag("CodigoCFE", general.CodigoCFE))
                .Append(SoapManagerUtils.GetXmlTag("SerieCFE", factura.SerieInterna))
                .Append(SoapManagerUtils.GetXmlTag("NumeroCFE", factura.NumeroInterno))
                .Append(SoapManagerUtils.GetXmlTag("MonedaCFE", general.CodigoMoneda))
                .Append(SoapManagerUtils.GetXmlTag("FechaEmisionCFE", general.FechaEmisionStr))
                .Append(SoapManagerUtils.GetXmlTag("TotalMOCIVA", general.TotalMOCIVA))
                .Append(SoapManagerUtils.GetXmlTag("TotalMNSIVA", general.TotalMNSIVA))
                .Append(SoapManagerUtils.GetXmlTag("TipodeCambio", general.Cotizacion))
                .Append(SoapManagerUtils.GetXmlTag("FechaTransferencia", general.FechaTransferencia))
                .Append(SoapManagerUtils.GetXmlTag("HoraTransferencia", general.HoraTransferencia))
                .Append("</Cab>");

            decimal contado = 0, credito = 0, debito = 0;
            foreach (var medioPago in factura.IFacturaMediosPagoSinVales)
            {
                decimal monto = Math.Abs(medioPago.Monto * medioPago.ValorCotizacion / factura.ValorCotizacion);
                string tipo = listaMapeosMP?.FirstOrDefault(x => x.CodigoMileLio == medioPago.TipoMedioPagoCodigo)?.CodigoExterno;
                if (tipo == Constants.COD_CREDITO)
                    credito += monto;
                else if (tipo == Constants.COD_DEBITO)
                    debito += monto;
                else
                    contado += monto;
            }

            var cantidadPorRubro = InterfazUtils.GetCantidadPorRubro(factura, listaMapeosRubros, interfazParams, soapManagerParams.CodigoShopping);
            decimal cantidadTotal = (decimal)cantidadPorRubro.Sum(x => x.Value);
            foreach (var rubro in cantidadPorRubro)
            {
                var montos = new MontoPorRubro(rubro, contado, credito, debito, general.TotalMNSIVA, cantidadTotal);
                body.Append("<Det>")
                    .Append(SoapManagerUtils.GetXmlTag("CodRubro", rubro.Key))
                    .Append(SoapManagerUtils.GetXmlTag("ContadoMNSIVA", montos.MontoContado))
                    .Append(SoapManagerUtils.GetXmlTag("CreditoMNSIVA", montos.MontoCredito))
                    .Append(SoapManagerUtils.GetXmlTag("DebitoMNSIVA", montos.MontoDebito))
                    .Append(SoapManagerUtils.GetXmlTag("IncluirenPromo", factura.TipoDocumentoEsDevolucion ? "N" : "S"))
                    .Append("</Det>");
            }

            return SoapManagerUtils.GetSoapEnvelope(SoapManagerUtils.NS_WS_DECLAVTAS, "procesarAlta", body.Append("</General></wsDeclaVtas>").ToString());
        }

        /// <summary>
        /// Reads the reply of the lookup by RUT. Its elements are qualified (soap:Envelope and the
        /// service namespace) and the reply classes carry no namespaces, so the names are reduced
        /// to their local part first.
        /// </summary>
        public Envelope GetContratos(string replyContent)
        {
            var reply = XDocument.Parse(replyContent);
            foreach (var element in reply.Root.DescendantsAndSelf())
            {
                element.Name = element.Name.LocalName;
                element.Attributes().Where(x => x.IsNamespaceDeclaration).Remove();
            }

            using (var reader = reply.CreateReader())
                return (Envelope)new XmlSerializer(typeof(Envelope)).Deserialize(reader);
        }
    }
}
