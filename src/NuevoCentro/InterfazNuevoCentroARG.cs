/*
 * Reports a sale to a tickets endpoint and returns the endpoint's reply; cancellations and cash
 * closings return an empty string without sending anything. ReportarVenta first ensures the log
 * folder exists, then parses and validates the semicolon-separated parameters into the instance
 * properties. It then picks a point-of-sale number by document type, wraps a Ticket in a
 * TicketRequest and sends it through HttpClientHelper, blocking until the reply arrives. Parsed
 * values stay on the instance between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MileLio.Commons.Exceptions;
using MileLio.Commons.Extensions;
using MileLio.Commons.Interfaces;
using MileLio.Commons.Properties;
using MileLio.Commons.Utils;
using MileLio.InterfacesShopping.NuevoCentro.Helpers;
using MileLio.InterfacesShopping.NuevoCentro.Transactions.Requests;
using MileLio.InterfacesShopping.Utils;

namespace MileLio.InterfacesShopping.NuevoCentro
{
    public class InterfazNuevoCentroARG : IShopping, IExtension
    {
        #region Implementation of IExtension
        public string EndPointURL
        {
            get { return InterfazUtils.GetServiceUrl("http://203.0.113.10:31238/api/tickets"); }
        }

        public string CodeName
        {
            get
            {
                return ParametrosValues.EXEC_PROG_AFTER_FACTURA_NuevoCentroArg;
            }
        }

        /// <summary>
        /// Filled by ExtractParameters; ValidateNropv requires both numbers to be exactly seven
        /// characters long.
        /// </summary>
        public string NropvCae { get; set; }

        public string NropvCaea { get; set; }

        public string ApiKey { get; set; }
        #endregion       

        #region Implementation of IShopping

        public bool ImprimirResultadoEnFactura => true;

        private const string LogsDirectory = "C:\\MileLio_Files\\Logs\\NuevoCentro\\";

        /// <summary>
        /// Does no work: no parameters are checked and nothing is sent.
        /// </summary>
        public string ReportarAnulacionFormulario(string serie, long numero, CondicionIVA condIVa, bool esDevolucion, DateTime fechaAnulacion, string parameters, List<IMapeoCodigosSistema> listaMapeosMP, List<IMapeoCodigosSistema> listaMapeosRubros, System.Data.Common.DbConnection sqlConnection)
        {
            return "";
        }

        public string ReportarCierreCaja(IArqueoCaja arqueo, string parameters, List<IMapeoCodigosSistema> listaMapeosMP, List<IMapeoCodigosSistema> listaMapeosRubros, System.Data.Common.DbConnection sqlConnection)
        {
            return "";
        }

        /// <summary>
        /// Returns the response body on success. Any exception, including a validation failure,
        /// goes to InterfazUtils.ThrowBusinessException with the invoice reference; the final
        /// return null is reached only if that call returns instead of throwing.
        /// </summary>
        public string ReportarVenta(IFactura factura, bool isRollbackFactura, string parameters, List<IMapeoCodigosSistema> listaMapeosMP, List<IMapeoCodigosSistema> listaMapeosRubros, System.Data.Common.DbConnection sqlConnection)
        {
            string intervencion = "";

            try
            {
                EnsureLogsDirectoryExists();
                // Parameters must be parsed before the ticket is built, since the ticket reads
                // NropvCae or NropvCaea and ApiKey.
                ObtainParameters(parameters);

                // Document types 5101 and 5106 use NropvCaea and every other type uses NropvCae;
                // for example, TipoDocCFE 5106 sends NropvCaea.
                var nropv = factura.TipoDocCFE == 5101 || factura.TipoDocCFE == 5106 ? NropvCaea : NropvCae;

                var ticket = new Ticket(factura, nropv, ApiKey);

                var request = new TicketRequest(ticket, EndPointURL, LogsDirectory, factura.Referencia);

                // Task.Run moves the async send to the thread pool and .Result blocks until it
                // ends; a failure arrives wrapped in an AggregateException and is caught below.
                intervencion = System.Threading.Tasks.Task.Run(() => HttpClientHelper.SendHttpRequestAsync(request)).Result;

                LogHelper.LogInterfaceMessage($"INFO: Factura reportada exitosamente. Ref: {factura.Referencia} /nIntervención: {intervencion}");

                return intervencion;
            }

            catch (Exception ex)
            {
                InterfazUtils.ThrowBusinessException(ex, $"Ocurrió un error al reportar a Interfaz Nuevo Centro la factura Ref: {factura.Referencia}.");
            }

            return null;
        }

        private void EnsureLogsDirectoryExists()
        {
            if (!Directory.Exists(LogsDirectory))
                Directory.CreateDirectory(LogsDirectory);
        }

        private void ObtainParameters(string parameters)
        {
            ValidateParametersNotEmpty(parameters);

            ExtractParameters(parameters);

            ValidateNropv();

            ValidateApiKey();
        }

        private void ValidateParametersNotEmpty(string parameters)
        {
            if (string.IsNullOrWhiteSpace(parameters))
            {
                throw new BusinessException("No se definieron los parámetros requeridos por la interfaz Nuevo Centro Shopping.", ExceptionType.Warning);
            }
        }

        private void ExtractParameters(string parameters)
        {
            // Example: "nropv-cae=0001234; NROPV-CAEA = 0005678" yields two pairs, with keys
            // trimmed and lowercased and values trimmed. Splitting on the first '=' only keeps any
            // '=' inside a value. Entries without '=' and unknown keys are ignored, and a repeated
            // key keeps its last value.
            string[] parametrosArray = parameters.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string p in parametrosArray)
            {
                var keyValue = p.Split(new[] { '=' }, 2);
                if (keyValue.Length == 2)
                {
                    var key = keyValue[0].Trim().ToLower();
                    var value = keyValue[1].Trim();

                    // A key absent from this call leaves the property with whatever an earlier
                    // call on the same instance set.
                    if (key == "nropv-cae")
                    {
                        this.NropvCae = value;
                    }
                    else if (key == "nropv-caea")
                    {
                        this.NropvCaea = value;
                    }
                    else if (key == "apikey")
                    {
                        this.ApiKey = value;
                    }
                }
            }
        }

        /// <summary>
        /// Both numbers must be non-blank and exactly seven characters long; only the length is
        /// checked, so any seven characters pass.
        /// </summary>
        private void ValidateNropv()
        {
            if (string.IsNullOrWhiteSpace(NropvCae))
            {
                throw new BusinessException("El parámetro nropv no está definido o está vacío.", ExceptionType.Warning);
            }

            if (NropvCae.Length != 7)
            {
                throw new BusinessException("El parámetro nropv debe tener una longitud de 7 dígitos.", ExceptionType.Warning);
            }

            if (string.IsNullOrWhiteSpace(NropvCaea))
            {
                throw new BusinessException("El parámetro nropv no está definido o está vacío.", ExceptionType.Warning);
            }

            if (NropvCaea.Length != 7)
            {
                throw new BusinessException("El parámetro nropv debe tener una longitud de 7 dígitos.", ExceptionType.Warning);
            }
        }

        private void ValidateApiKey()
        {
            if (string.IsNullOrWhiteSpace(ApiKey))
            {
                throw new BusinessException("El parámetro APIKEY no está definido.", ExceptionType.Warning);
            }
        }
        #endregion
    }
}
