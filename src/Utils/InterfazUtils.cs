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
            // Only "UYU" and "USD" pass through, compared case-sensitively. Anything else, null
            // included, is reported and thrown as a validation error.
            if (MileLioMonedaCode == "UYU") return "UYU";
            if (MileLioMonedaCode == "USD") return "USD";

            string errorMessage = $"No se pudo mapear la moneda {MileLioMonedaCode} para enviarla a la interfaz.";
            ErrorReporter.ReportError(errorMessage, "ERROR: Interfaz de Ventas Shopping - Mapeo de Moneda");
            throw new BusinessException(errorMessage, ExceptionType.VALIDATION);
        }

        #endregion

        public static void ThrowBusinessException(string errorMsg)
        {
            // Built with the SYSTEM type and logged with a "CRITICAL:" prefix before it is thrown.
            var businessException = new BusinessException(errorMsg, ExceptionType.SYSTEM);
            LogHelper.LogInterfaceException(businessException, $"CRITICAL: {errorMsg}");
            throw businessException;
        }

        public static void ThrowBusinessException(Exception ex, string errorMsg)
        {
            LogHelper.LogInterfaceException(ex, $"CRITICAL: {errorMsg}");
            throw ex;
        }

        public static IMapeoCodigosSistema GetRubro(List<IMapeoCodigosSistema> rubros, InterfazParams interfazParams, string rubroMilelioToSearch, string codigoShopping)
        {
            IMapeoCodigosSistema resultMapeo = null;
            //Recupero los rubros
            if (interfazParams.IsRubroPorDefecto)
                resultMapeo = rubros.First(x => x.CodigoExterno.Equals(interfazParams.RubroPorDefecto));
            else
            {
                // Matches whose external description starts with the shopping code win over ones
                // that only contain it anywhere, so a code appearing inside another description is
                // the fallback. A null return means no mapping was found.
                resultMapeo = rubros.FirstOrDefault(x => x.CodigoMileLio.Equals(rubroMilelioToSearch) && x.DescripcionExterna.StartsWith(codigoShopping));       //->Por codigo de shopping al inicio
                if (resultMapeo == null)
                    resultMapeo = rubros.FirstOrDefault(x => x.CodigoMileLio.Equals(rubroMilelioToSearch) && x.DescripcionExterna.Contains(codigoShopping));     //->Por codigo de shopping en cualquier parte
            }
            return resultMapeo;
        }
    }
}
