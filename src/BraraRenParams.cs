/*
 * Builds and checks the connection settings for the BraraRen shopping interface. The constructor
 * rejects an empty parameter string. It then takes the company code and contract number from the
 * static ApplicationHelper cache, or from a SOAP lookup by RUT when either one is missing. Next it
 * loads the enabled rubro list, from the cache or from a second SOAP query by contract, and
 * requires the default rubro to be in that list. Both lookups turn connection and parsing errors
 * into BusinessException, and the rubro query needs the company code and contract found first.
 */
using MileLio.Commons.Exceptions;
using MileLio.Commons.Interfaces;
using MileLio.Commons.Properties;
using MileLio.Commons.Utils;
using MileLio.InterfacesShopping.Enumeration;
using MileLio.InterfacesShopping.BraraRenWeb;
using MileLio.InterfacesShopping.SoapManager;
using MileLio.InterfacesShopping.Utils;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.ServiceModel;

namespace MileLio.InterfacesShopping
{
    /// <summary>
    /// Adds the company code and the enabled rubros fetched from the web service to the base
    /// interface parameters.
    /// </summary>
    public class BraraRenParams : InterfazParams
    {
        public string CodigoEmpresa { get; set; }
        /// <summary>
        /// Assigned from the shared ApplicationHelper cache, so every instance refers to the same
        /// array.
        /// </summary>
        public string[] Rubroshabilitados { get; set; }

        /// <summary>
        /// The checks run in a fixed order: empty parameters, then company and contract, then
        /// rubros (their query needs the company and contract), then the default rubro.
        /// GetNextSecuencial runs only after all of them pass.
        /// </summary>
        public BraraRenParams(string parameters, DbConnection connection, IFactura factura)
            : base(parameters, factura, connection, Constants.INTERFAZ_PROP_PC_SECUENCIAL, Constants.INTERFAZ_PC_SECUENCIAL)
        {
            string sError = String.Empty;

            // An empty or blank string fails at once, with a message that lists the expected keys.
            if (StringUtils.IsNullOrWhiteSpace(parameters))
            {
                sError = "No se definieron los parámetros requeridos por la interfaz" + Environment.NewLine +
                 " - RUT : Nro. de RUT de la Empresa." + Environment.NewLine +
                 " - Rubro : código de Rubro por defecto en Ventas." + Environment.NewLine +
                 " - DRubro : Rubro por Defecto se utiliza en todas las ventas." + Environment.NewLine +
                 " - Usuario_WS : nombre de usuario de la sucursal" + Environment.NewLine +
                 " - Password_WS: password de la sucursal" + Environment.NewLine +
                 "Parámetros separados por ';'";

                throw new BusinessException(sError, ExceptionType.Validation);
            }

            if (!StringUtils.IsNullOrWhiteSpace(sError))
            {
                throw new BusinessException(sError, ExceptionType.Validation);
            }

            // Company code and contract are fetched only when either one is missing from the
            // static cache; otherwise both come from the cache with no web call.
            if (String.IsNullOrWhiteSpace(ApplicationHelper.CodEmpresaInterfaz) || !ApplicationHelper.NroContratoInterfaz.HasValue)
                LoadWSParams();
            else
            {
                CodigoEmpresa = ApplicationHelper.CodEmpresaInterfaz;
                NumeroContrato = ApplicationHelper.NroContratoInterfaz.Value;
            }

            // An empty cached list counts as not loaded, so a contract with no rubros is queried
            // again on every construction.
            if (ApplicationHelper.RubrosInterfaz == null || ApplicationHelper.RubrosInterfaz.Count() == 0)
                GetRubrosHabilitados();

            Rubroshabilitados = ApplicationHelper.RubrosInterfaz;

            // A default rubro that is not in the enabled list is rejected as WithoutRetry, and the
            // message is prefixed with company, RUT and contract through GetTextoEmail.
            if (!Rubroshabilitados.Contains(RubroPorDefecto))
            {
                var RubrosHabilitados = string.Join(", ", Rubroshabilitados);

                sError = GetTextoEmail() + "El rubro " + RubroPorDefecto + " no esta habilitado. Rubros habilitados: " + RubrosHabilitados + ".";

                throw new BusinessException(sError, ExceptionType.WithoutRetry);
            }

            GetNextSecuencial(false);
        }

        public BraraRenParams() : base()
        {
        }

        /// <summary>
        /// Looks up the company code by RUT through the SOAP helper and caches it. The contract
        /// number is looked up only when it is not already positive.
        /// </summary>
        private void LoadWSParams()
        {
            // The filter on the second catch lets a BusinessException pass through unchanged. An
            // endpoint failure or any other error is wrapped as a Validation error with the
            // original message appended.
            try
            {
                var soapMessage = BraraRenWebSoapManager.GetInstance().GetWSConsxRUTBody(RUT, string.Empty);
                var soapReq = new SoapRequestHelper(Usuario, Password, EndpointType.DATOS_POR_RUT, CodigoShopping,
                    soapMessage, ParametrosValues.EXEC_PROG_AFTER_FACTURA_BraraRenShoppingWEB);

                var restResponseReq = SoapManagerUtils.ExecuteSoapCall(soapReq);

                if (!HttpStatusCode.OK.Equals(restResponseReq.StatusCode))
                    throw new BusinessException("El WS de Consulta de Parámetros no retornó datos", ExceptionType.ErrorDeComunicacion);

                string sCodEmpresa = SoapManagerUtils.GetValueFromResponse(restResponseReq.Content, Constants.XML_TAG_COD_EMPRESA);
                ApplicationHelper.CodEmpresaInterfaz = CodigoEmpresa = sCodEmpresa;

                if (NumeroContrato <= 0)
                {
                    var allContratos = SoapManagerUtils.GetKeyValuePairFromResponse(restResponseReq.Content, Constants.XML_TAG_DESC_CONTRATO, Constants.XML_TAG_NRO_CONTRATO);

                    if (allContratos == null || allContratos.Count == 0) throw new BusinessException("No se encontro el Nro de Contrato para el Usuario " + Usuario, ExceptionType.ErrorDeComunicacion);

                    // A single contract is used as it is. With several, only those whose
                    // description contains the user name count, and the highest number wins:
                    // matching contracts 5 and 8 give 8.
                    if (allContratos.Count() == 1) NumeroContrato = allContratos.First().Value;
                    else NumeroContrato = allContratos.Where(x => x.Key.Contains(Usuario)).MaxIfAny(y => y.Value);

                    // A result of zero or below means no contract matched the user.
                    if (NumeroContrato <= 0) throw new BusinessException("No se encontro el Nro de Contrato para el Usuario " + Usuario, ExceptionType.ErrorDeComunicacion);

                    // The contract is cached only when it was found here; a number that was
                    // already positive is not written to the cache.
                    ApplicationHelper.NroContratoInterfaz = NumeroContrato;
                }
            }
            catch (EndpointNotFoundException enex) { throw new BusinessException("No se pudo obtener una conexión al Servidor. Verifique que tiene conexión a Internet." + Environment.NewLine + "Información Adicional: " + enex.Message, ExceptionType.Validation); }
            catch (Exception ex) when (!(ex is BusinessException)) { throw new BusinessException("Ocurrió un error al consultar los Parámetros al WS de Consulta" + Environment.NewLine + "Información Adicional: " + ex.Message, ExceptionType.Validation); }
        }

        /// <summary>
        /// Collects every Rubro value returned for RUT, company and contract and stores them in the
        /// static cache. It needs CodigoEmpresa and NumeroContrato to be set first.
        /// </summary>
        private void GetRubrosHabilitados()
        {
            try
            {
                var soapMessage = BraraRenWebSoapManager.GetInstance().GetWSConsxCont(RUT, CodigoEmpresa, NumeroContrato.ToString(), "");
                var soapReq = new SoapRequestHelper(Usuario, Password, EndpointType.DATOS_POR_CONTRATO, CodigoShopping,
                    soapMessage, ParametrosValues.EXEC_PROG_AFTER_FACTURA_BraraRenShoppingWEB);

                var restResponseReq = SoapManagerUtils.ExecuteSoapCall(soapReq);

                if (!HttpStatusCode.OK.Equals(restResponseReq.StatusCode))
                    throw new BusinessException("El WS de Consulta de Datos Adicionales no retornó datos", ExceptionType.ErrorDeComunicacion);

                List<String> allRubros = SoapManagerUtils.GetValuesFromResponse(restResponseReq.Content, Constants.XML_TAG_RUBRO);
                ApplicationHelper.RubrosInterfaz = allRubros.ToArray();
            }
            catch (EndpointNotFoundException enex) { throw new BusinessException("No se pudo obtener una conexión al Servidor. Verifique que tiene conexión a Internet." + Environment.NewLine + "Información Adicional: " + enex.Message, ExceptionType.Validation); }
            catch (Exception ex) when (!(ex is BusinessException)) { throw new BusinessException("Ocurrió un error al consultar los Parámetros al WS de Consulta" + Environment.NewLine + "Información Adicional: " + ex.Message, ExceptionType.Validation); }
        }

        /// <summary>
        /// Builds a header block for error texts; the user name is printed as the contract
        /// description.
        /// </summary>
        public string GetTextoEmail()
        {
            return "\nEmpresa: " + CodigoEmpresa + " | RUT: " + RUT +
                       "\nContrato: " + NumeroContrato.ToString() + " | Descripción Contrato: " + Usuario + "\n";
        }
    }
}
