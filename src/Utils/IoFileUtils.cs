/*
 * Writes a SoapRequestHelper as JSON to a timestamped file in a fixed log folder, creating the
 * folder when it is absent.
 */
using MileLio.Commons.Utils;
using MileLio.InterfacesShopping.SoapManager;
using System;
using System.IO;
using System.Text.Json;

namespace MileLio.InterfacesShopping.Utils
{
    internal static class IOFileUtils
    {
        internal static void WriteWSRequestToFile(SoapRequestHelper requestHelper)
        {
            if (requestHelper == null)
            {
                LogHelper.LogInterfaceMessage("No se pudo generar el archivo Json con la respuesta. Error: Respuesta nula");
                return;
            }

            try
            {
                var wsRequest = JsonSerializer.Serialize(requestHelper);
                string logFolder = @"C:\MileLio_Files\Logs\Interfaz_Shopping\";
                if (!Directory.Exists(logFolder))
                    Directory.CreateDirectory(logFolder);

                // The name has minute precision, so a second write within the same minute replaces
                // the earlier file.
                string jsonPath = Path.Combine(logFolder, $"{DateTime.Now:yyyyMMdd_HHmm}_WSRequest.json");
                File.WriteAllText(jsonPath, wsRequest);
            }
            catch (Exception e)
            {
                // Serialization or disk failures are logged as critical and rethrown, while a null
                // helper is only logged.
                InterfazUtils.ThrowBusinessException(e, "Ocurrió un error al generar el archivo json");
            }
        }
    }
}
