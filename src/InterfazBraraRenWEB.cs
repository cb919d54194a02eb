/*
 * Reports one invoice sale to the BraraRen web service and returns the outcome as an
 * InterfazResponse string. ReportarVenta builds BraraRenParams from the parameter string, the
 * connection and the invoice, then checks the category mapping. It maps those parameters through
 * AutoMapper into SoapManagerParams and has BraraRenWebSoapManager build the sales SOAP body,
 * which goes to the VENTAS_LOCATARIOS endpoint. The reply is parsed into ReporteFacturaResponse:
 * an accepted invoice yields the sequence number plus the service identifier, and a rejected one
 * yields the sequence number alone. Failures inside the call path call GetNextSecuencial(true) and
 * are handed to InterfazUtils.ThrowBusinessException with the invoice reference.
 */
using AutoMapper;
using MileLio.Commons.Exceptions;
using MileLio.Commons.Interfaces;
using MileLio.Commons.Properties;
using MileLio.Commons.Utils;
using MileLio.InterfacesShopping.Enumeration;
using MileLio.InterfacesShopping.InterfazCommons;
using MileLio.InterfacesShopping.BraraRenWeb;
using MileLio.InterfacesShopping.SoapManager;
using MileLio.InterfacesShopping.Utils;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Net;
using System.ServiceModel;

namespace MileLio.InterfacesShopping
{
    /// <summary>
    /// Same flow as the Vellabex interface, against the BraraRen service; only sales are reported.
    /// </summary>
    public class InterfazBraraRenWEB : IShopping, IExtension
    {
        /// <summary>
        /// Returns empty; each call picks its endpoint through EndpointType when the
        /// SoapRequestHelper is built.
        /// </summary>
        public string EndPointURL
        {
            get
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// The same constant is passed as the last argument of the SoapRequestHelper built in
        /// ReportarVenta.
        /// </summary>
        public string CodeName
        {
            get { return ParametrosValues.EXEC_PROG_AFTER_FACTURA_BraraRenShoppingWEB; }
        }

        public bool ImprimirResultadoEnFactura
        {
            get { return true; }
        }

        public string ReportarVenta(IFactura factura, bool isRollbackFactura, string parameters
            , List<IMapeoCodigosSistema> listaMapeosMP, List<IMapeoCodigosSistema> listaMapeosRubros, DbConnection sqlConnection)
        {
            LogHelper.LogInterfaceMessage(String.Format("INFO: Iniciando reporte de venta interfaz BraraRen. Ref: {0}"
                , factura.Referencia));
            // BraraRenParams is given an empty string instead of null, so its constructor never
            // receives null.
            if (parameters == null) parameters = "";
            BraraRenParams braraRenParams = new BraraRenParams(parameters, sqlConnection, factura);
            // Runs after the parameters are built, so parameter errors surface first. With
            // IsRubroPorDefecto false and a null or empty category mapping, the sale is refused
            // before any service call and outside the try block.
            if (!braraRenParams.IsRubroPorDefecto && (listaMapeosRubros == null || listaMapeosRubros.Count == 0))
                InterfazUtils.ThrowBusinessException("Mapeo de Rubros no puede ser vacío");
            ReporteFacturaResponse response = null;
            try
            {
                // AutoMapper needs a map from BraraRenParams to SoapManagerParams registered in
                // the mapper that MgrAutoMapper returns; otherwise Map throws and the general
                // catch handles it.
                SoapManagerParams soapparams = MgrAutoMapper.GetMapper().Map<SoapManagerParams>(braraRenParams);
                string body = BraraRenWebSoapManager.GetInstance().GetWSDeclaVtasBody(factura, soapparams, braraRenParams, listaMapeosMP, listaMapeosRubros);
                var soapRequestHelper =
                    new SoapRequestHelper(braraRenParams.Usuario, braraRenParams.Password
                        , EndpointType.VENTAS_LOCATARIOS, braraRenParams.CodigoShopping, body
                        , ParametrosValues.EXEC_PROG_AFTER_FACTURA_BraraRenShoppingWEB);
                // The request is written to file before it is sent, so it is kept even when the
                // call itself fails.
                if (braraRenParams.IsDebug)
                    IOFileUtils.WriteWSRequestToFile(soapRequestHelper);
                var result = SoapManagerUtils.ExecuteSoapCall(soapRequestHelper);

                // Unlike the Vellabex path, success here requires exactly HTTP 200; any other
                // status is treated as no data.
                if (result.StatusCode != HttpStatusCode.OK)
                    throw new BusinessException("El WS de Registro de Venta no retornó datos");

                response = new ReporteFacturaResponse(result.Content);
                LogHelper.LogInterfaceMessage(response.ToString());

                if (!response.EsValida())
                    throw new BusinessException("No se obtuvieron los datos ESTADO e IDENTIFICADOR");

                // A rejected invoice is not an exception: it returns normally with only the
                // sequence number, and the service message goes only to the log.
                if (response.Reportada())
                {
                    LogHelper.LogInterfaceMessage(
                        String.Format(
                            "INFO: Factura reportada exitosamente. Ref: {0} /n Secuencial: {1} /n Intervención: {2}"
                            , factura.Referencia, braraRenParams.Secuencial.Value.Value, response.Identificador));
                    return new InterfazResponse(braraRenParams.Secuencial.Value.Value, response.Identificador)
                        .ToString();
                }
                else
                {
                    LogHelper.LogInterfaceMessage(String.Format(
                        "Ocurrió un error al reportar a factura Ref: {0}. /n Respuesta: {1}"
                        , factura.Referencia, response.Mensaje));
                    return new InterfazResponse(braraRenParams.Secuencial.Value.Value).ToString();
                }
            }
            catch (EndpointNotFoundException ex)
            {
                // Both catch blocks call GetNextSecuencial(true) before handing the error on. The
                // BusinessExceptions thrown inside the try also land in the general catch and get
                // the reference-based message. The connection case must come before the general
                // Exception catch.
                braraRenParams.GetNextSecuencial(true);
                InterfazUtils.ThrowBusinessException(ex, "No se pudo obtener una conexión al Servidor. Verifique que tiene conexión a Internet.");
            }
            catch (Exception ex)
            {
                braraRenParams.GetNextSecuencial(true);
                InterfazUtils.ThrowBusinessException(ex, String.Format("Ocurrió un error al reportar a factura Ref: {0}.", factura.Referencia));
            }
            // Every path through the try returns or throws, so this is reached only if a catch
            // block finishes without the helper throwing.
            LogHelper.LogInterfaceMessage(String.Format("INFO: Factura reportada exitosamente. Ref: {0} /n Secuencial: {1} /n Intervención: {2}", factura.Referencia, braraRenParams.Secuencial.Value.Value, response.Identificador));
            return new InterfazResponse(braraRenParams.Secuencial.Value.Value, response.Identificador).ToString();
        }

        public string ReportarAnulacionFormulario(string serie, long numero, CondicionIVA condIVa, bool esDevolucion,
            DateTime fechaAnulacion, string parameters, List<IMapeoCodigosSistema> listaMapeosMP,
            List<IMapeoCodigosSistema> listaMapeosRubros, DbConnection sqlConnection)
        {
            throw new NotImplementedException();
        }

        public string ReportarCierreCaja(IArqueoCaja arqueo, string parameters, List<IMapeoCodigosSistema> listaMapeosMP,
            List<IMapeoCodigosSistema> listaMapeosRubros, DbConnection sqlConnection)
        {
            throw new NotImplementedException();
        }
    }
}
