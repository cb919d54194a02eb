/*
 * Sends a ticket as a JSON POST and returns the response body, logging the outgoing body and the
 * reply to a daily file. SendHttpRequestAsync gets the message from CreateHttpRequestMessage,
 * sends it, and passes the response to ProcessHttpRequestMessage. ProcessHttpRequestMessage
 * returns the body on a success status and throws otherwise. LogAction runs once before sending,
 * with the API key masked, and once after the reply is read.
 */
using MileLio.Commons.Exceptions;
using MileLio.InterfacesShopping.NuevoCentro.Transactions.Requests;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace MileLio.InterfacesShopping.NuevoCentro.Helpers
{
    public static class HttpClientHelper
    {
        private static HttpClient _httpClient;

        public static async Task<string> SendHttpRequestAsync(TicketRequest request)
        {
            // A new client is created for each call and disposed when this block ends; the reply
            // body is read inside the block, before disposal.
            using (_httpClient = new HttpClient())
            {
                HttpRequestMessage httpRequest = CreateHttpRequestMessage(request);
                HttpResponseMessage httpResponse = await _httpClient.SendAsync(httpRequest);
                return await ProcessHttpRequestMessage(request, httpResponse);
            }
        }

        /// <summary>
        /// Nothing calls it, so the key travels only inside the JSON body.
        /// </summary>
        private static void AddDefaultRequestHeaders(string apiKey)
        {
            if (!string.IsNullOrWhiteSpace(apiKey))
            {
                _httpClient.DefaultRequestHeaders.Add("APIKEY", apiKey);
            }
        }

        /// <summary>
        /// A null Ticket throws ArgumentException before anything is logged or sent; new Uri throws
        /// if Url is null or not an absolute URI.
        /// </summary>
        private static HttpRequestMessage CreateHttpRequestMessage(TicketRequest request)
        {
            if (request.Ticket != null)
            {
                var settings = new JsonSerializerSettings
                {
                    Culture = CultureInfo.InvariantCulture,
                    Formatting = Formatting.Indented
                };

                var json = JsonConvert.SerializeObject(request.Ticket, settings);
                var apiKey = request.Ticket.APIKey;
                // Masking affects only the log line: every occurrence of the key text in the JSON
                // becomes ****, while the content below still carries the real key.
                LogAction(request, string.IsNullOrEmpty(apiKey) ? json : json.Replace(apiKey, "****"));
                var httpContent = new StringContent(json, Encoding.UTF8, "application/json");
                var httpRequest = new HttpRequestMessage
                {
                    RequestUri = new Uri(request.Url),
                    Method = HttpMethod.Post,
                    Content = httpContent
                };

                return httpRequest;
            }

            throw new ArgumentException("No se puede realizar la petición porque no se pudo armar el 'ticket'.");
        }

        private static async Task<string> ProcessHttpRequestMessage(TicketRequest request, HttpResponseMessage httpResponse)
        {
            // The body is read before the status check so it can be logged, and put into the
            // exception on failure.
            string response = await httpResponse.Content.ReadAsStringAsync();

            if (httpResponse.IsSuccessStatusCode)
            {
                LogAction(request, response);
                return response;
            }

            LogAction(request, response);
            throw new BusinessException($"Error al Reportar Venta: {response}", ExceptionType.Warning);
        }
        
        /// <summary>
        /// Appends one line to a file named after today's local date as yyyyMMdd under
        /// request.LogsDirectory, so each day starts a new file.
        /// </summary>
        private static void LogAction(TicketRequest request, string msj)
        {
            string date = DateTime.Now.ToString("yyyyMMdd");
            string logFile = Path.Combine(request.LogsDirectory, $"LOG_INTERFAZ_NUEVO_CENTRO_ARG_{date}.txt");
            string message = $"{DateTime.Now:dd/MM/yyyy HH:mm:ss}: . Ref. {request.Reference}. Datos: {msj}";

            // Any write failure, such as a missing folder or a locked file, is swallowed, so
            // logging never interrupts a send.
            try
            {
                using (StreamWriter writer = new StreamWriter(logFile, true))
                {
                    writer.WriteLine(message);
                }
            }
            catch (Exception) {}
        }
    }
}
