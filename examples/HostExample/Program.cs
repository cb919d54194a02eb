/*
 * Loads the plug-in assembly beside the executable, creates each concrete IShopping type in it and
 * picks the one whose CodeName is the first argument. It reads the sale from the JSON file named
 * by the third argument and has the plug-in report that factura, or a cash closing with --cierre,
 * passing the second argument as parameters and printing the reply. Exit code 2 is bad usage, 1 a
 * failure while reporting, 0 success.
 */
using MileLio.Commons;
using MileLio.Commons.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace HostExample
{
    /// <summary>
    /// Plays the MileLio host: loads the plug-in library, finds the IShopping class with the given
    /// CodeName and reports a sale read from a JSON file (or the cash closing, with --cierre).
    /// </summary>
    public class Program
    {
        public class Venta
        {
            public Factura Factura { get; set; }
            public List<MapeoCodigosSistema> MapeosMediosPago { get; set; } = new List<MapeoCodigosSistema>();
            public List<MapeoCodigosSistema> MapeosRubros { get; set; } = new List<MapeoCodigosSistema>();
        }

        public static int Main(string[] args)
        {
            var library = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MileLio.InterfacesShopping.dll"));
            // Types are instantiated through their parameterless constructor before the try block,
            // so an error here ends Main with an exception rather than exit code 1.
            var interfaces = library.GetTypes()
                .Where(t => typeof(IShopping).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => (IShopping)Activator.CreateInstance(t))
                .ToList();

            var shopping = args.Length >= 3 ? interfaces.FirstOrDefault(x => x.CodeName == args[0]) : null;
            if (shopping == null)
            {
                Console.Error.WriteLine("Uso: HostExample.exe <CodeName> <parámetros> <venta.json> [--cierre]");
                Console.Error.WriteLine("CodeName conocidos: " + string.Join(", ", interfaces.Select(x => x.CodeName)));
                return 2;
            }

            try
            {
                var venta = JsonConvert.DeserializeObject<Venta>(File.ReadAllText(args[2]));
                // The plug-in takes List<IMapeoCodigosSistema>, and List<T> is not covariant, so
                // each list is copied through Cast.
                var mapeosMP = venta.MapeosMediosPago.Cast<IMapeoCodigosSistema>().ToList();
                var mapeosRubros = venta.MapeosRubros.Cast<IMapeoCodigosSistema>().ToList();
                // A closing uses only the JSON file's mappings, not its Factura.
                string resultado = args.Contains("--cierre")
                    ? shopping.ReportarCierreCaja(null, args[1], mapeosMP, mapeosRubros, null)
                    : shopping.ReportarVenta(venta.Factura, false, args[1], mapeosMP, mapeosRubros, null);
                Console.WriteLine(resultado);
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine((ex.InnerException ?? ex).Message);
                return 1;
            }
        }
    }
}
