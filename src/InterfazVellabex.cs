/*
 * Sends one invoice sale to the Vellabex web service and turns the reply into an InterfazResponse
 * string. Building VellabexParams does the setup work: it parses the parameter string, resolves
 * the contract and enabled categories, and ends by calling GetNextSecuencial(false). That
 * construction sits outside the try block, so its failures skip the GetNextSecuencial(true) calls
 * in the catch blocks. ReportarVenta then maps the parameters into SoapManagerParams and asks
 * VellabexSoapManager for the sales body. It posts that body to the VENTAS_LOCATARIOS endpoint and
 * reads the state, identifier and message from ReporteFacturaResponse.
 */
using AutoMapper;
using MileLio.Commons.Exceptions;
using MileLio.Commons.Interfaces;
using MileLio.Commons.Properties;
using MileLio.Commons.Utils;
using MileLio.InterfacesShopping.Enumeration;
using MileLio.InterfacesShopping.InterfazCommons;
using MileLio.InterfacesShopping.Vellabex;
using MileLio.InterfacesShopping.SoapManager;
using MileLio.InterfacesShopping.Utils;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.ServiceModel;

namespace MileLio.InterfacesShopping
{
    /// <summary>
    /// Reports invoices to the Vellabex web service; only sales are handled, annulments and cash
    /// closings throw NotImplementedException.
    /// </summary>
    public class InterfazVellabex : IShopping, IExtension
    {
        /// <summary>
        /// Empty here; the sale request picks its endpoint through EndpointType.VENTAS_LOCATARIOS
        /// instead.
        /// </summary>
        public string EndPointURL
        {
            get
            {
                return String.Empty;
            }
        }

        public string CodeName
        {
            get { return ParametrosValues.EXEC_PROG_AFTER_FACTURA_Vellabex; }
        }

        public bool ImprimirResultadoEnFactura
        {
            get { return true; }
        }

        public string ReportarVenta(IFactura factura, bool isRollbackFactura, string parameters,
            List<IMapeoCodigosSistema> listaMapeosMP, List<IMapeoCodigosSistema> listaMapeosRubros,
            DbConnection sqlConnection)
        {
            LogHelper.LogInterfaceMessage(String.Format("INFO: Iniciando reporte de venta interfaz Vellabex. Ref: {0}", factura.Referencia));
            // VellabexParams splits the string, so null is turned into empty; the empty string is
            // then rejected there with a parameter message.
            if (parameters == null) parameters = "";
            var vellabexParams = new VellabexParams(parameters, sqlConnection, factura);
            // Category mapping may be missing only when the parameters say a default category is
            // used. Otherwise the sale stops here, still outside the try block.
            if (!vellabexParams.IsRubroPorDefecto && (listaMapeosRubros == null || listaMapeosRubros.Count == 0))
                InterfazUtils.ThrowBusinessException("Mapeo de Rubros no puede ser vacío");
            ReporteFacturaResponse response = null;
            try
            {
                // The body builder receives the mapped SoapManagerParams together with
                // vellabexParams itself and both mapping lists.
                SoapManagerParams soapparams = MgrAutoMapper.GetMapper().Map<SoapManagerParams>(vellabexParams);
                string body = VellabexSoapManager.GetInstance().GetWSDeclaVtasBody(factura, soapparams, vellabexParams, listaMapeosMP, listaMapeosRubros);
                var soapRequestHelper =
                    new SoapRequestHelper(vellabexParams.Usuario, vellabexParams.Password
                        , EndpointType.VENTAS_LOCATARIOS, vellabexParams.CodigoShopping, body
                        , ParametrosValues.EXEC_PROG_AFTER_FACTURA_Vellabex);
                // Debug mode saves the request to file before sending it, so the request is kept
                // even if the call fails.
                if (vellabexParams.IsDebug)
                    IOFileUtils.WriteWSRequestToFile(soapRequestHelper);
                var result = SoapManagerUtils.ExecuteSoapCall(soapRequestHelper);

                // IsSuccessful is the only status test here, unlike the exact HTTP 200 required by
                // the BraraRen interface and by the category lookup.
                if (!result.IsSuccessful)
                    throw new BusinessException("El WS de Registro de Venta no retornó datos");

                response = new ReporteFacturaResponse(result.Content);
                LogHelper.LogInterfaceMessage(response.ToString());

                // A reply lacking ESTADO or IDENTIFICADOR is an error; it is thrown inside the try
                // and therefore rewrapped by the general catch below.
                if (!response.EsValida())
                    throw new BusinessException("No se obtuvieron los datos ESTADO e IDENTIFICADOR");

                // When reported, the caller gets the sequence number and the service identifier.
                // When not reported, the caller gets only the sequence number, the service message
                // stays in the log, and no exception is raised.
                if (response.Reportada())
                {
                    LogHelper.LogInterfaceMessage(String.Format("INFO: Factura reportada exitosamente. Ref: {0} /n Secuencial: {1} /n Intervención: {2}", factura.Referencia, vellabexParams.Secuencial.Value.Value, response.Identificador));
                    return new InterfazResponse(vellabexParams.Secuencial.Value.Value, response.Identificador).ToString();
                }
                else
                {
                    LogHelper.LogInterfaceMessage(String.Format("Ocurrió un error al reportar a factura Ref: {0}. /n Respuesta: {1}", factura.Referencia, response.Mensaje));
                    return new InterfazResponse(vellabexParams.Secuencial.Value.Value).ToString();
                }
            }
            catch (EndpointNotFoundException ex)
            {
                // GetNextSecuencial(true) runs on each failure after the parameters were built,
                // before InterfazUtils.ThrowBusinessException. Connection failures get their own
                // message and must be caught before the general Exception.
                vellabexParams.GetNextSecuencial(true);
                InterfazUtils.ThrowBusinessException(ex, "No se pudo obtener una conexión al Servidor. Verifique que tiene conexión a Internet.");
            }
            catch (Exception ex)
            {
                vellabexParams.GetNextSecuencial(true);
                InterfazUtils.ThrowBusinessException(ex, String.Format("Ocurrió un error al reportar a factura Ref: {0}.", factura.Referencia));
            }
            // Reached only if a catch block completes without the helper throwing, because each
            // path in the try returns or throws.
            LogHelper.LogInterfaceMessage(String.Format("INFO: Factura reportada exitosamente. Ref: {0} /n Secuencial: {1} /n Intervención: {2}", factura.Referencia, vellabexParams.Secuencial.Value.Value, response.Identificador));
            return new InterfazResponse(vellabexParams.Secuencial.Value.Value, response.Identificador).ToString();
        }

        public string ReportarAnulacionFormulario(string serie, long numero, CondicionIVA condIVa, bool esDevolucion,
            DateTime fechaAnulacion, string parameters, List<IMapeoCodigosSistema> listaMapeosMP,
            List<IMapeoCodigosSistema> listaMapeosRubros, DbConnection sqlConnection)
        {
            throw new NotImplementedException();
        }

        public string ReportarCierreCaja(IArqueoCaja arqueo, string parameters,
            List<IMapeoCodigosSistema> listaMapeosMP, List<IMapeoCodigosSistema> listaMapeosRubros,
            DbConnection sqlConnection)
        {
            throw new NotImplementedException();
        }
    }
}
