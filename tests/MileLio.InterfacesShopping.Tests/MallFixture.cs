/*
 * Gives every test class in the Mall collection one shared MallServer on a free loopback port,
 * plus a fresh temporary folder as the working directory. The MallTest constructor gives each test
 * a clean start. The helpers load the sample sale, call a plug-in directly, run the example
 * program with its console output captured, and read back a stored setting. Tests run one at a
 * time because they share environment variables, the current directory, Console and the static
 * ApplicationHelper values.
 */
using MallServices;
using MileLio.Commons;
using MileLio.Commons.Interfaces;
using MileLio.Commons.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MileLio.InterfacesShopping.Tests
{
    /// <summary>
    /// Starts the mall services stand-in once, points the address setting at it and runs every
    /// test in a working folder of its own (settings file, FEPLink folder, logs).
    /// </summary>
    public class MallFixture : IDisposable
    {
        public MallServer Server { get; }
        public string Url { get; }

        public MallFixture()
        {
            // Every relative path used later, such as the settings file, the log and the
            // conversion files that tests write, lands in this new folder for the whole run.
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "milelio-tests-" + Guid.NewGuid().ToString("N"))).FullName;
            int port = FreePort();
            Server = new MallServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mall-data.json"));
            Server.Start(port);
            Url = "http://127.0.0.1:" + port;
        }

        public static int FreePort()
        {
            // Binding to port 0 makes the system choose an unused port, which is read back and
            // released for the caller.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose() => Server.Dispose();
    }

    [CollectionDefinition("Mall")]
    public class MallCollection : ICollectionFixture<MallFixture>
    {
    }

    [Collection("Mall")]
    public abstract class MallTest
    {
        protected readonly MallFixture Mall;
        protected static readonly string Pfx = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "feplink-test.pfx");

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test. It undoes any
        /// changed address, forgets the contract, company and rubros found earlier, and removes the
        /// stored sequence so numbering restarts at 1.
        /// </summary>
        protected MallTest(MallFixture mall)
        {
            Mall = mall;
            Environment.SetEnvironmentVariable("MILELIO_MALL_SERVICES", mall.Url);
            ApplicationHelper.NroContratoInterfaz = null;
            ApplicationHelper.CodEmpresaInterfaz = null;
            ApplicationHelper.RubrosInterfaz = null;
            File.Delete("MileLio.Settings.txt");
        }

        /// <summary>
        /// The example's sample sale.
        /// </summary>
        protected static HostExample.Program.Venta Venta() => JsonConvert.DeserializeObject<HostExample.Program.Venta>(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "venta-ejemplo.json")));

        protected static List<IMapeoCodigosSistema> Mapeos(IEnumerable<MapeoCodigosSistema> mapeos) => mapeos.Cast<IMapeoCodigosSistema>().ToList();

        protected static string Report(IShopping shopping, string parameters, HostExample.Program.Venta venta, bool isRollback = false)
            => shopping.ReportarVenta(venta.Factura, isRollback, parameters, Mapeos(venta.MapeosMediosPago), Mapeos(venta.MapeosRubros), null);

        /// <summary>
        /// Runs the example program as a user would, with the sample sale, and returns its exit
        /// code and what it printed.
        /// </summary>
        protected static (int, string) RunExample(string codeName, string parameters, params string[] more)
        {
            // Standard output and error both go to one writer, and the finally restores them even
            // if Main throws. The sale file is the third argument, followed by any extra
            // arguments.
            var output = new StringWriter();
            TextWriter stdout = Console.Out, stderr = Console.Error;
            Console.SetOut(output);
            Console.SetError(output);
            try
            {
                int rc = HostExample.Program.Main(new[] { codeName, parameters, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "venta-ejemplo.json") }.Concat(more).ToArray());
                return (rc, output.ToString().Trim());
            }
            finally
            {
                Console.SetOut(stdout);
                Console.SetError(stderr);
            }
        }

        /// <summary>
        /// The last matching line wins, as in the settings reader. The value is the text between
        /// the first and second '=' of that line.
        /// </summary>
        protected static string Setting(string name) => File.ReadAllLines("MileLio.Settings.txt").Last(l => l.Contains("/" + name + "=")).Split('=')[1];
    }
}
