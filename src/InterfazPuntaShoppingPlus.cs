/*
 * Reports a finished sale to the Punta Shopping sales service as one JSON POST. ReportarVenta
 * first reads the semicolon-separated parameters into instance fields. It then maps the invoice
 * header, one rubro holding the full total and tax, and one entry per listed payment into a
 * PSVentas. PostVenta sends that object with the API token inserted into the URL. Each step
 * appends to a text log, which becomes the message of any BusinessException raised while building
 * or posting the sale and is then appended to a file on the desktop. Cash closings and form
 * cancellations are not reported and return null.
 */
using Newtonsoft.Json;
using MileLio.Commons.Exceptions;
using MileLio.Commons.Interfaces;
using MileLio.Commons.Utils;
using MileLio.Commons.Properties;
using RestSharp;
using System.Collections.Generic;
using System.Data.Common;
using System.Net;
using System.IO;
using System;

namespace MileLio.InterfacesShopping
{
    public class InterfazPuntaShoppingPlus : IShopping, IExtension
    {
        /// <summary>
        /// Default endpoint. PostVenta replaces the {{API_TOKEN}} placeholder, and a URL= parameter
        /// replaces the whole template.
        /// </summary>
        private string URL = "https://www.puntashopping.uy:9797/ventasws/{{API_TOKEN}}";
        private string ApiToken;
        private string Local;
        private string LocalFisico;
        private string Rubro;

        /// <summary>
        /// The only invoice currency codes that ConvertFromMonedaMilelio accepts; any other code
        /// stops the report.
        /// </summary>
        public const string MonedaCod_PesoUruguayo = "UYU";
        public const string MonedaCod_Dolar = "USD";

        public string CodeName
        {
            get { return ParametrosValues.EXEC_PROG_AFTER_FACTURA_PuntaShoppingPlus; }
        }

        public bool ImprimirResultadoEnFactura
        {
            get { return true; }
        }

        /// <summary>
        /// Builds and posts the sale and returns the service's id for it as text. Any failure
        /// inside the try, such as an unmapped currency or payment type, is rethrown as a
        /// BusinessException whose message is the log so far.
        /// </summary>
        public string ReportarVenta(IFactura factura, bool isRollbackFactura, string parameters, List<IMapeoCodigosSistema> listaMapeosMP, List<IMapeoCodigosSistema> listaMapeosRubros, DbConnection sqlConnection)
        {
            string log = "";

            log += Environment.NewLine + StringUtils.FormatString("{0:dd/MM/yyyy HH:mm:ss}: Ref. {1}. Comienza reporte de venta", DateTime.Now, factura.Referencia) + Environment.NewLine;
            log += Environment.NewLine + StringUtils.FormatString("{0:dd/MM/yyyy HH:mm:ss}: Ref. {1}. Cargando parametros", DateTime.Now, factura.Referencia) + Environment.NewLine;

            // Runs before the try, so a failure while reading parameters is not logged and is not
            // written to the desktop file.
            LoadParams(parameters);

            log += Environment.NewLine + StringUtils.FormatString("{0:dd/MM/yyyy HH:mm:ss}: Ref. {1}. Fin carga parametros", DateTime.Now, factura.Referencia) + Environment.NewLine;

            try
            {
                log += StringUtils.FormatString("{0:dd/MM/yyyy HH:mm:ss}: Ref. {1}. Reporte de venta (factura)", DateTime.Now, factura.Referencia) + Environment.NewLine;
                PSVentas ventaToReport = new PSVentas();
                ventaToReport.local = Local;
                ventaToReport.local_fisico = LocalFisico;

                string ventaTipo = "VT";
                // Both a rollback of the invoice and a return document are sent as AN, while signo
                // stays + in every case.
                if (isRollbackFactura || factura.TipoDocumentoEsDevolucion) ventaTipo = "AN";
                ventaToReport.tipo = ventaTipo;

                ventaToReport.signo = "+";
                ventaToReport.pos = factura.POSNumero.ToString() ?? "";
                ventaToReport.codigo_cliente = "0000";
                ventaToReport.moneda = ConvertFromMonedaMilelio(factura.MonedaCodigo);
                // Amounts are turned into text with the current culture and any comma is swapped
                // for a dot, so 1234,50 is sent as 1234.50.
                ventaToReport.total =  factura.TotalFinalIVAIncl.ToString().Replace(',', '.');
                ventaToReport.iva = factura.TotalImpuestos.ToString().Replace(',', '.');
                // Electronic modes get their numeric code from GetTipoCFE, and classic tickets get
                // 001 or 002 from the sale type. Any other mode leaves codigo_cfe null.
                if (factura.TipoDocumentoModo == ModoTipoDocumento.EFactura || factura.TipoDocumentoModo == ModoTipoDocumento.EeTicket || factura.TipoDocumentoModo == ModoTipoDocumento.eRemito || factura.TipoDocumentoModo == ModoTipoDocumento.Cfe_contingencia)
                {
                    // isRemito is false here, so the code depends only on the mode, the return
                    // flag and whether the customer has a tax registration number.
                    short CFECode = GetTipoCFE(false, factura.TipoDocumentoModo, factura.TipoDocumentoEsDevolucion, factura.NumRegImpositivo);
                    ventaToReport.codigo_cfe = CFECode.ToString();
                }
                else if (factura.TipoDocumentoModo == ModoTipoDocumento.TradicionalClasico)
                {
                    if (ventaTipo.Equals("VT"))
                        ventaToReport.codigo_cfe = "001";//ticket de venta
                    else if (ventaTipo.Equals("AN"))
                        ventaToReport.codigo_cfe = "002";//ticket de anulación o devolución
                }
                ventaToReport.serie = factura.SerieInterna;
                ventaToReport.numero = factura.NumeroInterno.ToString();
                // Day/month/year and 24-hour time of the document go into separate fields.
                ventaToReport.fecha =  StringUtils.FormatString("{0:dd/MM/yyyy}", factura.FechaDocumento);
                ventaToReport.hora =  StringUtils.FormatString("{0:HH:mm:ss}", factura.FechaDocumento);

                //agregamos un rubro genérico
                PSRubro rubro = new PSRubro();
                rubro.codigo_rubro = Rubro;
                rubro.iva_rubro = factura.TotalImpuestos.ToString().Replace(',', '.');
                rubro.importe_rubro = factura.TotalFinalIVAIncl.ToString().Replace(',', '.');
                ventaToReport.rubros.Add(rubro);

                log += StringUtils.FormatString("{0:dd/MM/yyyy HH:mm:ss}: Ref. {1}. Reporte de venta (medios de pago)", DateTime.Now, factura.Referencia) + Environment.NewLine;
                //agregamos los medios de pago
                foreach (IFacturaMedioPago item in factura.IFacturaMediosPagoSinVales)
                {
                    PSMedioPago mp = new PSMedioPago();
                    string tipoMedioPago = ConvertTipoMedioPago(item);
                    // For credit cards the generic TC is replaced by the card's own code, so the
                    // service gets the card code and not TC.
                    if (tipoMedioPago.Equals("TC"))
                    {
                        tipoMedioPago = item.TarjetaCreditoCodigo;
                    }
                    string mNumeroAutorizacion = null, mNumeroPagos = null, monto = null;
                    // Rescales the payment by the ratio of exchange rates: 10 paid at rate 40 on
                    // an invoice at rate 1 gives 400.
                    monto = (item.Monto * item.ValorCotizacion / factura.ValorCotizacion).ToString();
                    // Card payments send their ticket number and installment count; every other
                    // type sends authorization 0 and a single payment.
                    if (item.EsTarjetaCredito)
                    {
                        mNumeroAutorizacion = item.NumeroTicket;
                        mNumeroPagos = item.TarjetaCreditoCuotas.ToString();
                    }
                    else
                    {
                        mNumeroAutorizacion = "0";
                        mNumeroPagos = "1";
                    }
                    
                    mp.numero_medio_pago = mNumeroAutorizacion;
                    mp.serie_medio_pago = "0";
                    mp.codigo_medio_pago = tipoMedioPago;
                    mp.importe_medio_pago =  monto.Replace(',', '.');
                    mp.numero_pagos =  mNumeroPagos;

                    ventaToReport.medios_pago.Add(mp);
                }

                // PostVenta returns null for a status other than OK, so reading id then throws and
                // ends in the catch below.
                PSRespuesta response = PostVenta(ventaToReport);
                return response.id.ToString();
            }
            catch (Exception ex)
            {
                log += StringUtils.FormatString("{0:dd/MM/yyyy HH:mm:ss}: Ref. {1}. Reporte de venta. ERROR: {2}", DateTime.Now, factura.Referencia, ex.Message) + Environment.NewLine;
                throw new BusinessException(log);
            }
            finally
            {
                // Runs after success or failure; an error while writing the file is ignored so it
                // cannot replace the result or the original exception.
                try { File.AppendAllText(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "\\LOG_OPERACIONES.txt", log); }
                catch { }
            }
        }

        /// <summary>
        /// Maps UYU to 0 and USD to 1 for the moneda field; any other code throws
        /// ErrorDeProgramacionException.
        /// </summary>
        private string ConvertFromMonedaMilelio(string MileLioMonedaCode)
        {
            if (MileLioMonedaCode == MonedaCod_PesoUruguayo) return "0";
            else if (MileLioMonedaCode == MonedaCod_Dolar) return "1";

            else throw new ErrorDeProgramacionException(StringUtils.FormatString("No se pudo mapear la moneda {0} para enviarla a la interfaz de Punta Shopping", MileLioMonedaCode));
        }

        /// <summary>
        /// Credit notes are sent as cash (EF), debit cards as FID and supplementary credit notes
        /// with an empty code. A type not listed here throws.
        /// </summary>
        private string ConvertTipoMedioPago(IFacturaMedioPago mPago)
        {
            switch (mPago.TipoMPago)
            {
                case TipoMPago.Cheque:
                    return "CHK";
                case TipoMPago.Efectivo:
                    return "EF";
                case TipoMPago.Vale:
                    return "EXT";
                case TipoMPago.TarjetaCredito:
                    return "TC";
                case TipoMPago.TarjetaDebito:
                    return "FID";
                case TipoMPago.NotaCredito:
                    return "EF";
                case TipoMPago.NotaCreditoSup:
                    return "";
            }
            throw new ErrorDeProgramacionException(StringUtils.FormatString("No se pudo mapear el tipo de medio de pago {0} para enviarlo a la interfaz de Punta Shopping", mPago.TipoMPago));
        }

        public string ReportarCierreCaja(IArqueoCaja cierre, string parameters, List<IMapeoCodigosSistema> listaMapeosMP, List<IMapeoCodigosSistema> listaMapeosRubros, DbConnection sqlConnection)
        {
            // Closings are not sent to this service; null is returned with no call.
            return null;
        }

        public string ReportarAnulacionFormulario(string serie, long numero, CondicionIVA condIVa, bool esDevolucion, DateTime fechaAnulacion, string parameters, List<IMapeoCodigosSistema> listaMapeosMP, List<IMapeoCodigosSistema> listaMapeosRubros, DbConnection sqlConnection)
        {
            // Cancellations by form are not sent either; null is returned with no call.
            return null;
        }

        /// <summary>
        /// Splits on ';' and matches each entry by substring, so a key that is absent leaves its
        /// field unchanged and URL keeps its default.
        /// </summary>
        private void LoadParams(string parameters)
        {
            var paramsArray = parameters.Split(new char[] { ';' });

            if (paramsArray == null || paramsArray.Length == 0)
            {
                throw new BusinessException("PARAMETROS INTERFAZ PUNTA SHOPPING NO CARGADOS");
            }

            foreach (var param in paramsArray)
            {
                // The first match wins. LocalFisico is tested before Local because an entry
                // LocalFisico=... also contains Local, and any entry containing ApiToken or URL is
                // taken as that key.
                if (param.Contains("ApiToken"))
                {
                    // Replace strips the key prefix and Trim removes the spaces around the value,
                    // so " ApiToken=abc " yields abc.
                    ApiToken = param.Replace("ApiToken=", "").Trim();
                }
                else if (param.Contains("URL"))
                {
                    URL = param.Replace("URL=", "").Trim();
                }
                else if (param.Contains("LocalFisico"))
                {
                    LocalFisico = param.Replace("LocalFisico=", "").Trim();
                }
                else if (param.Contains("Local"))
                {
                    Local = param.Replace("Local=", "").Trim();
                }

                else if (param.Contains("Rubro"))
                {
                    Rubro = param.Replace("Rubro=", "").Trim();
                }
            }
        }

        /// <summary>
        /// Chooses the numeric CFE type code. For example, an e-ticket return gives 212 when the
        /// customer has a tax number and 202 without one; e-remito gives 121 or 122 and contingency
        /// 221 or 222.
        /// </summary>
        private short GetTipoCFE(bool isRemito, ModoTipoDocumento TipoDocumentoModo, bool TipoDocumentoEsDevolucion, string NumRegImpositivoCliente)
        {
            short CFECode;
            if (isRemito)
            {
                // In the remito branch only the mode matters: e-remito gives 124 and every other
                // mode gives 181.
                if (TipoDocumentoModo == ModoTipoDocumento.eRemito)
                    CFECode = 124;
                else
                    CFECode = 181;
            }
            else
            {
                switch (TipoDocumentoModo)
                {
                    case ModoTipoDocumento.EFactura:
                        if (!TipoDocumentoEsDevolucion)
                            CFECode = string.IsNullOrEmpty(NumRegImpositivoCliente) ? (short)101 : (short)111;
                        else
                            CFECode = string.IsNullOrEmpty(NumRegImpositivoCliente) ? (short)102 : (short)112;
                        break;
                    case ModoTipoDocumento.EeTicket:
                        if (!TipoDocumentoEsDevolucion)
                            CFECode = string.IsNullOrEmpty(NumRegImpositivoCliente) ? (short)201 : (short)211;
                        else
                            CFECode = string.IsNullOrEmpty(NumRegImpositivoCliente) ? (short)202 : (short)212;
                        break;
                    case ModoTipoDocumento.eRemito:
                        if (!TipoDocumentoEsDevolucion)
                            CFECode = 121;
                        else
                            CFECode = 122;
                        break;
                    case ModoTipoDocumento.Cfe_contingencia:
                        if (!TipoDocumentoEsDevolucion)
                            CFECode = 221;
                        else
                            CFECode = 222;
                        break;
                    default:
                        // Classic and other non-electronic modes have no code here and throw.
                        throw new ErrorDeProgramacionException(StringUtils.FormatString("No se entontró el Tipo de CFE para el Modo: {0}", TipoDocumentoModo));
                }
            }
            return CFECode;
        }

        /// <summary>
        /// Serializes the sale with Json.NET under its property names as they stand, posts it as
        /// the request body and reads the reply only on HTTP 200.
        /// </summary>
        private PSRespuesta PostVenta(PSVentas ventaToReport)
        {
            PSRespuesta retVal = null;
            // When the configured URL has no placeholder, the token is not sent anywhere.
            var urlCompleted = URL.Replace("{{API_TOKEN}}", ApiToken);
            var client = new RestClient(urlCompleted);
            client.Timeout = -1;
            var request = new RestRequest(Method.POST);
            request.AddHeader("Content-Type", "application/json");

            var serializedVenta = JsonConvert.SerializeObject(ventaToReport);
            request.AddParameter("application/json", serializedVenta, ParameterType.RequestBody);
            IRestResponse response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                retVal = JsonConvert.DeserializeObject<PSRespuesta>(response.Content);
            }
            return retVal;
        }
    }
}
