/*
 * Shared steps for the shopping sales interface: it checks currency codes, logs and throws
 * critical errors, redirects service addresses through an environment variable, and maps MileLio
 * rubros to external codes. GetCantidadPorRubro calls GetRubro for each invoice line unless a
 * default rubro is set, and both read the same InterfazParams flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MileLio.Commons;
using MileLio.Commons.Exceptions;
using MileLio.Commons.Interfaces;
using MileLio.Commons.Utils;

namespace MileLio.InterfacesShopping.Utils
{
    public static class InterfazUtils
    {
        #region Mapeos

        public static string ConvertFromMonedaMilelio(string MileLioMonedaCode)
        {
            // Only the pesos and dollars codes pass, and they are returned unchanged. Any other
            // value, null included, is reported through ErrorReporter and then thrown as a
            // validation error.
            if (MileLioMonedaCode == Constants.COD_MONEDA_PESOS) return Constants.COD_MONEDA_PESOS;
            if (MileLioMonedaCode == Constants.COD_MONEDA_DOLARES) return Constants.COD_MONEDA_DOLARES;

            string errorMessage = $"No se pudo mapear la moneda {MileLioMonedaCode} para enviarla a la interfaz.";
            ErrorReporter.ReportError(errorMessage, "ERROR: Interfaz de Ventas Shopping - Mapeo de Moneda");
            throw new BusinessException(errorMessage, ExceptionType.VALIDATION);
        }

        #endregion

        public static void ThrowBusinessException(string errorMsg)
        {
            // The message is wrapped as a SYSTEM BusinessException, logged with a CRITICAL prefix
            // and then thrown, so this method never returns normally.
            var businessException = new BusinessException(errorMsg, ExceptionType.SYSTEM);
            LogHelper.LogInterfaceException(businessException, $"CRITICAL: {errorMsg}");
            throw businessException;
        }

        public static void ThrowBusinessException(Exception ex, string errorMsg)
        {
            // Logs the given exception and rethrows that same object, so callers still catch its
            // original type rather than a BusinessException.
            LogHelper.LogInterfaceException(ex, $"CRITICAL: {errorMsg}");
            throw ex;
        }

        /// <summary>
        /// The environment variable MILELIO_MALL_SERVICES (e.g. http://127.0.0.1:8080) replaces
        /// scheme, host and port of every mall service address, keeping path and query; unset,
        /// the address stays as written.
        /// </summary>
        public static string GetServiceUrl(string url)
        {
            string baseUrl = Environment.GetEnvironmentVariable("MILELIO_MALL_SERVICES");
            if (string.IsNullOrWhiteSpace(baseUrl) || string.IsNullOrWhiteSpace(url))
                return url;

            // Suppose the variable names port 8080 on the local host. An address whose path is
            // /ws/consulta keeps that path but takes the variable's scheme, host and port. A
            // malformed variable makes the Uri constructor throw.
            var servicio = new Uri(baseUrl);
            return new UriBuilder(url) { Scheme = servicio.Scheme, Host = servicio.Host, Port = servicio.Port }.Uri.AbsoluteUri;
        }

        public static IMapeoCodigosSistema GetRubro(List<IMapeoCodigosSistema> rubros, InterfazParams interfazParams, string rubroMilelioToSearch, string codigoShopping)
        {
            // With the default-rubro flag set, First throws if no entry has the default external
            // code. Otherwise a null result means neither search found a match.
            IMapeoCodigosSistema resultMapeo = null;
            //Recupero los rubros
            if (interfazParams.IsRubroPorDefecto)
                resultMapeo = rubros.First(x => x.CodigoExterno.Equals(interfazParams.RubroPorDefecto));
            else
            {
                // Entries whose external description starts with the shopping code win over those
                // that only contain it, which the second pass checks.
                resultMapeo = rubros.FirstOrDefault(x => x.CodigoMileLio.Equals(rubroMilelioToSearch) && x.DescripcionExterna.StartsWith(codigoShopping));       //->Por codigo de shopping al inicio
                if (resultMapeo == null)
                    resultMapeo = rubros.FirstOrDefault(x => x.CodigoMileLio.Equals(rubroMilelioToSearch) && x.DescripcionExterna.Contains(codigoShopping));     //->Por codigo de shopping en cualquier parte
            }
            return resultMapeo;
        }

        /// <summary>
        /// The weight of each external rubro in the sale: the line totals, grouped by the rubro
        /// that GetRubro maps each line to, or all under the default rubro when DRubro=true.
        /// </summary>
        public static Dictionary<string, double> GetCantidadPorRubro(IFactura factura, List<IMapeoCodigosSistema> rubros, InterfazParams interfazParams, string codigoShopping)
        {
            var cantidadPorRubro = new Dictionary<string, double>();
            foreach (var linea in factura.LineasReales)
            {
                string codigoRubro = interfazParams.IsRubroPorDefecto ? interfazParams.RubroPorDefecto : GetRubro(rubros, interfazParams, linea.RubroCodigo, codigoShopping)?.CodigoExterno;
                if (codigoRubro == null)
                    throw new BusinessException($"No se encontró el mapeo del rubro {linea.RubroCodigo} para el shopping {codigoShopping}.", ExceptionType.VALIDATION);

                // A rubro seen for the first time starts at 0. Absolute values make credit lines
                // add weight too, so line totals of -50 and 30 in one rubro give 80.
                cantidadPorRubro.TryGetValue(codigoRubro, out double cantidad);
                cantidadPorRubro[codigoRubro] = cantidad + (double)Math.Abs(linea.TotalLinea);
            }
            return cantidadPorRubro;
        }
    }
}
