/*
 * Groups what one send needs: the ticket body, the target URL, the folder for log files and the
 * reference written on every log line; HttpClientHelper reads each of these.
 */
using System.Runtime.CompilerServices;

namespace MileLio.InterfacesShopping.NuevoCentro.Transactions.Requests
{
    public class TicketRequest
    {
        public string Url { get; set; }

        public Ticket Ticket { get; set; }
        public string LogsDirectory { get; set; }
        public long Reference { get; set; }

        public TicketRequest(Ticket ticket, string url, string logsDirectory, long reference)
        {
            this.Url = url;
            this.Ticket = ticket;
            this.LogsDirectory = logsDirectory;
            this.Reference = reference;
        }
    }
}
