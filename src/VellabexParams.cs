/*
 * Builds the Vellabex connection settings in a fixed order inside the constructor. The base
 * InterfazParams is set up with the Vellabex sequence keys, then the parameter string is parsed,
 * then contract data and the enabled category list are loaded. The default category is checked
 * against that list before GetNextSecuencial(false) runs. Contract and category lookups are SOAP
 * calls made with the inherited Usuario, Password and RUT plus the parsed CodigoShopping. Their
 * results are stored on ApplicationHelper, so later instances reuse the contract number and
 * category list instead of calling the service again. Failures are reported through
 * InterfazUtils.ThrowBusinessException.
 */
using AutoMapper;
using MileLio.Commons.Exceptions;
using MileLio.Commons.Interfaces;
using MileLio.Commons.Properties;
using MileLio.Commons.Utils;
using MileLio.InterfacesShopping.Enumeration;
using MileLio.InterfacesShopping.Vellabex;
using MileLio.InterfacesShopping.SoapManager;
using MileLio.InterfacesShopping.SoapManager.SoapResponses;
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
    /// Interface parameters for Vellabex: parsed from the parameter string, then completed with
    /// contract data and allowed categories from the lookup services.
    /// </summary>
    public class VellabexParams : InterfazParams
    {
        public string CodigoEmpresa { get; set; }
        public string DescripcionContrato { get; set; }
        /// <summary>
        /// Copied from ApplicationHelper.RubrosInterfaz after loading; the default category must
        /// appear in it.
        /// </summary>
        public string[] Rubroshabilitados { get; set; }
        /// <summary>
        /// Contract chosen by GetContrato; it stays null when the company code and contract number
        /// were already cached, because LoadWSParams is then skipped.
        /// </summary>
        public RDet WSConsxRUTContratoResponse { get; set; }

        public VellabexParams(string parameters, DbConnection connection, IFactura factura)
            : base(parameters, factura, connection, Constants.INTERFAZ_PROP_VELLABEX_SECUENCIAL
            , Constants.INTERFAZ_VELLABEX_SECUENCIAL)
        {
            string error = string.Empty;

            // Revisar el formato de los parametros ingresados
            string[] parametrosSplitted = parameters?.Split(new string[] { "|;|" }, StringSplitOptions.RemoveEmptyEntries);
            if (StringUtils.IsNullOrWhiteSpace(parameters))
            {
                error = "No se definieron los parámetros requeridos por la interfaz" + Environment.NewLine
                    + " - RUT : Nro. de RUT de la Empresa." + Environment.NewLine
                    + " - Desc_Contrato: descripción del Contrato" + Environment.NewLine
                    + "Parámetros separados por ';'"
                    ;
                InterfazUtils.ThrowBusinessException(error);
            }
            // Only the Desc_Contrato= and Cod_Shopping= prefixes are read and other entries are
            // ignored; a repeated key keeps its last value.
            foreach (String parametro in parametrosSplitted)
            {
                if (parametro.StartsWith("Desc_Contrato="))
                    DescripcionContrato = parametro.Replace("Desc_Contrato=", "");
                else if (parametro.StartsWith("Cod_Shopping="))
                    CodigoShopping = parametro.Replace("Cod_Shopping=", "");
            }
            // The second check overwrites the first message, so with both values empty only the
            // Cod_Shopping message is raised.
            if (StringUtils.IsNullOrWhiteSpace(DescripcionContrato)) error = "El parámetro Desc_Contrato definido para la interfaz no puede ser vacío.";
            if (StringUtils.IsNullOrWhiteSpace(CodigoShopping)) error = "El parámetro Cod_Shopping definido para la interfaz no puede ser vacío.";

            // The mail title is set before the error check, so it already names the shopping when
            // that error is raised.
            TituloMail = "Interfaz Vellabex - Shop: " + CodigoShopping;
            if (!StringUtils.IsNullOrWhiteSpace(error)) InterfazUtils.ThrowBusinessException(error);

            // Cargar los datos obtenidos por WS
            if (string.IsNullOrWhiteSpace(ApplicationHelper.CodEmpresaInterfaz) || !ApplicationHelper.NroContratoInterfaz.HasValue)
                LoadWSParams();
            else
            {
                // Both cached values must be present to skip the RUT lookup; if either is missing,
                // LoadWSParams runs instead.
                CodigoEmpresa = ApplicationHelper.CodEmpresaInterfaz;
                NumeroContrato = ApplicationHelper.NroContratoInterfaz.Value;
            }
            LoadRubrosHabilitados();
            Rubroshabilitados = ApplicationHelper.RubrosInterfaz;

            // RubroPorDefecto comes from the base parameters. A category not in the enabled list
            // stops construction, with the contract details from GetTextoEmail prefixed to the
            // message.
            if (!Rubroshabilitados.Contains(RubroPorDefecto))
            {
                string rubros = string.Join(", ", Rubroshabilitados);
                error = GetTextoEmail() + "El rubro " + RubroPorDefecto + " no esta habilitado. Rubros habilitados: " + rubros + ".";
                InterfazUtils.ThrowBusinessException(error);
            }
            // Reached only after parsing, the contract lookup and category validation have all
            // passed.
            GetNextSecuencial(false);
        }

        /// <summary>
        /// Creates an instance without parsing, service calls or sequence handling.
        /// </summary>
        public VellabexParams()
        {
        }

        /// <summary>
        /// Queries contracts by RUT and shop code, picks one with GetContrato, and keeps its
        /// number. The BusinessExceptions thrown inside are caught by the general catch and
        /// reported with the lookup message.
        /// </summary>
        private void LoadWSParams()
        {
            try
            {
                string body = VellabexSoapManager.GetInstance().GetWSConsxRUTBody(RUT, CodigoShopping);
                var soapRequestHelper = new SoapRequestHelper(Usuario, Password, EndpointType.DATOS_POR_RUT, CodigoShopping, body, ParametrosValues.EXEC_PROG_AFTER_FACTURA_Vellabex);
                var result = SoapManagerUtils.ExecuteSoapCall(soapRequestHelper);

                if (!result.IsSuccessful)
                    throw new BusinessException("El WS de Consulta de Parámetros no retornó datos");

                var wsResponse = VellabexSoapManager.GetInstance().GetContratos(result.Content);
                if (wsResponse == null) throw new BusinessException("SoapManager.GetContratos no retorno datos.");

                WSConsxRUTContratoResponse = GetContrato(wsResponse);
                if (WSConsxRUTContratoResponse == null) throw new BusinessException("No se encontraron contratos activos.");

                // Example: NumeroContrato 0 with a contract numbered 4521 sets both the instance
                // and the cache to 4521; an existing positive number is kept and the cache is left
                // alone.
                if (NumeroContrato <= 0)
                    ApplicationHelper.NroContratoInterfaz = NumeroContrato = WSConsxRUTContratoResponse.RNumerodeContrato;
            }
            catch (EndpointNotFoundException ex)
            {
                InterfazUtils.ThrowBusinessException(ex, "No se pudo obtener una conexión al Servidor. Verifique que tiene conexión a Internet.");
            }
            catch (Exception ex)
            {
                InterfazUtils.ThrowBusinessException(ex, "Ocurrió un error al consultar los Parámetros al WS de Consulta");
            }
        }

        /// <summary>
        /// With no detail list it returns null, and a single contract is returned without any
        /// matching. With several, the first that matches both shop and contract description wins;
        /// otherwise it takes the first whose contract number equals DescripcionContrato ignoring
        /// case, so Desc_Contrato=4521 selects contract 4521.
        /// </summary>
        private RDet GetContrato(Envelope wsConsxRUTResponse)
        {
            var rDetList = wsConsxRUTResponse.Body.SimularReturn.RWsConsxRUT.RGeneral.RDet;

            if (rDetList == null)
                return null;
            else if (rDetList.Count() == 1)
                return rDetList.First();
            else
            {
                var contratosCandidatos = rDetList.Where(x => x.IsEqualShopping(CodigoShopping) && x.IsEqualContrato(DescripcionContrato)).ToList();
                if (contratosCandidatos.Any())
                    return contratosCandidatos.First();
                else
                    return rDetList.FirstOrDefault(x => String.Compare(x.RNumerodeContrato.ToString(), DescripcionContrato, true) == 0);
            }
        }

        /// <summary>
        /// Skips the service when a non-empty category list is already cached. Needs
        /// WSConsxRUTContratoResponse, which is null when the contract came from the cache.
        /// </summary>
        private void LoadRubrosHabilitados()
        {
            try
            {
                // An empty cached array counts as not cached, so the service is called again.
                if ((ApplicationHelper.RubrosInterfaz != null) && (ApplicationHelper.RubrosInterfaz.Count() > 0))
                    return;

                string body = VellabexSoapManager.GetInstance().
                    GetWSConsxCont(RUT, CodigoShopping, NumeroContrato.ToString(), WSConsxRUTContratoResponse.RCodigoShopping);

                var soapRequestHelper = new SoapRequestHelper(Usuario, Password, EndpointType.DATOS_POR_CONTRATO, CodigoShopping, body, ParametrosValues.EXEC_PROG_AFTER_FACTURA_Vellabex);
                var result = SoapManagerUtils.ExecuteSoapCall(soapRequestHelper);

                // Requires exactly HTTP 200 rather than any success status.
                if (result.StatusCode != HttpStatusCode.OK)
                    throw new BusinessException("El WS de Consulta de Datos Adicionales no retornó datos");

                // Each value under the category tag becomes one enabled category, and the whole
                // array replaces the cached list.
                List<string> rubros = SoapManagerUtils.GetValuesFromResponse(result.Content, Constants.XML_TAG_RUBRO);

                ApplicationHelper.RubrosInterfaz = rubros.ToArray();
            }
            catch (EndpointNotFoundException ex)
            {
                InterfazUtils.ThrowBusinessException(ex, "No se pudo obtener una conexión al Servidor. Verifique que tiene conexión a Internet.");
            }
            catch (Exception ex)
            {
                InterfazUtils.ThrowBusinessException(ex, "Ocurrió un error al consultar los Parámetros al WS de Consulta");
            }
        }

        /// <summary>
        /// Multi-line block of shop, company, RUT and contract fields; the constructor prepends it
        /// to the disabled-category error.
        /// </summary>
        public string GetTextoEmail()
        {
            return String.Concat("\nShopping: ", CodigoShopping
            , "\nEmpresa: ", CodigoEmpresa, " | RUT: ", RUT
            , "\nContrato: ", NumeroContrato.ToString(), " | Descripción Contrato: ", DescripcionContrato
            , "\n");
        }
    }
}
