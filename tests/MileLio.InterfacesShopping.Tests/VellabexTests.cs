/*
 * Exercises the Vellabex interface against the fake mall server. Sales are declared as XML with
 * one Det per rubro, and a contract number is chosen among several. Sequence numbers are taken and
 * given back on refusal or failure, server replies are read, and amounts are split by rubro and
 * payment type. Results are strings made of the sequence number, " | " and the server's
 * identificador, or ERROR in the identificador's place.
 */
using MileLio.Commons;
using MileLio.Commons.Exceptions;
using MileLio.InterfacesShopping.InterfazCommons;
using MileLio.InterfacesShopping.Utils;
using MileLio.InterfacesShopping.Vellabex;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace MileLio.InterfacesShopping.Tests
{
    public class VellabexTests : MallTest
    {
        public VellabexTests(MallFixture mall) : base(mall)
        {
        }

        /// <summary>
        /// Builds the |;|-separated parameter string. The defaults name an enabled rubro, the MSC
        /// shop and the password the server accepts, and each test overrides one value.
        /// </summary>
        private static string Parameters(string rubro = "10", string descripcion = "Local Centro", string shopping = "MSC", string password = "clave-nodum")
            => $"Usuario_WS=tienda|;|Password_WS={password}|;|RUT=211111110019|;|Rubro={rubro}|;|DRubro=false|;|Desc_Contrato={descripcion}|;|Cod_Shopping={shopping}";

        [Fact]
        public void Example_declares_each_sale_with_a_rising_sequence_and_one_det_per_rubro()
        {
            var (rc1, first) = RunExample("Vellabex", Parameters());
            var (rc2, second) = RunExample("Vellabex", Parameters());

            Assert.Equal((0, 0), (rc1, rc2));
            Assert.StartsWith("1 | ", first);
            Assert.StartsWith("2 | ", second);
            // Substring(4) drops the "1 | " or "2 | " prefix, so each declaration must get its own
            // identificador.
            Assert.NotEqual(first.Substring(4), second.Substring(4));
            var declaracion = Mall.Server.Declaraciones.Last();
            Assert.Equal("501", declaracion.Descendants().First(x => x.Name.LocalName == "NumeroContrato").Value);
            var det = declaracion.Elements().Where(x => x.Name.LocalName == "Det").ToList();
            // Each Det's first child is its rubro code and the next three hold amounts, which
            // across both Dets must add up to the sale's 1000.
            Assert.Equal(new[] { "10", "20" }, det.Select(x => x.Elements().First().Value));
            decimal suma = det.SelectMany(x => x.Elements().Skip(1).Take(3)).Sum(x => decimal.Parse(x.Value, System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal(1000m, decimal.Round(suma, 2));
        }

        [Theory]
        [InlineData("PS", "Local Céntro", "10", 601)]
        [InlineData("MSC", "502", "30", 502)]
        public void Among_several_contracts_the_shop_and_description_choose_else_the_number(string shopping, string descripcion, string rubro, int contrato)
        {
            var parametros = new VellabexParams(Parameters(rubro, descripcion, shopping), null, Venta().Factura);

            Assert.Equal(contrato, parametros.NumeroContrato);
        }

        [Fact]
        public void A_default_rubro_not_enabled_lists_the_enabled_ones_and_takes_no_number()
        {
            var ex = Assert.Throws<BusinessException>(() => Report(new InterfazVellabex(), Parameters(rubro: "30"), Venta()));

            Assert.Contains("El rubro 30 no esta habilitado. Rubros habilitados: 10, 20.", ex.Message);
            // No settings file means no sequence number was taken before the rubro check refused
            // the sale.
            Assert.False(File.Exists("MileLio.Settings.txt"));
        }

        [Fact]
        public void A_wrong_password_ends_in_the_lookup_error()
        {
            var ex = Assert.Throws<BusinessException>(() => Report(new InterfazVellabex(), Parameters(password: "otra"), Venta()));

            Assert.Equal("El WS de Consulta de Parámetros no retornó datos", ex.Message);
        }

        [Fact]
        public void A_declaration_refused_keeps_its_number_and_one_that_fails_gives_it_back()
        {
            var venta = Venta();
            Assert.StartsWith("1 | ", Report(new InterfazVellabex(), Parameters(), venta));

            // Pointing the second mapping at rubro 30 makes the server refuse the declaration, and
            // number 2 is kept and shown with ERROR.
            venta.MapeosRubros[1].CodigoExterno = "30";
            Assert.Equal("2 | ERROR", Report(new InterfazVellabex(), Parameters(), venta));

            venta.Factura.Lineas[0].RubroCodigo = "SIN_MAPEO";
            // An unmapped rubro fails before anything is sent, so the number 3 it took is given
            // back and the stored sequence stays at 2.
            var ex = Assert.Throws<BusinessException>(() => Report(new InterfazVellabex(), Parameters(), venta));
            Assert.Equal("No se encontró el mapeo del rubro SIN_MAPEO para el shopping MSC.", ex.Message);
            Assert.Equal("2", Setting(Constants.INTERFAZ_PROP_VELLABEX_SECUENCIAL));
        }

        [Fact]
        public void A_sale_without_a_USD_quote_is_declared_at_rate_1()
        {
            var venta = Venta();
            venta.Factura.CotizacionUSD = null;

            // Secuencial=700 starts the count, so the first number is 701, and a missing USD quote
            // is sent as exchange rate 1.00.
            Assert.StartsWith("701 | ", Report(new InterfazVellabex(), Parameters() + "|;|Secuencial=700", venta));
            Assert.Equal("1.00", Mall.Server.Declaraciones.Last().Descendants().First(x => x.Name.LocalName == "TipodeCambio").Value);
        }

        [Fact]
        public void A_factura_reported_before_is_declared_again_with_its_number_and_gets_the_first_identificador()
        {
            var venta = Venta();
            string first = Report(new InterfazVellabex(), Parameters(), venta);
            // Feeding the first result back as ResultadoInterfaz makes the next report reuse
            // number 1, leaving the stored sequence unchanged.
            venta.Factura.ResultadoInterfaz = first;

            Assert.Equal(first, Report(new InterfazVellabex(), Parameters(), venta));
            Assert.Equal("1", Setting(Constants.INTERFAZ_PROP_VELLABEX_SECUENCIAL));
        }

        [Theory]
        [InlineData("0", "", true)]
        [InlineData("1", "", true)]
        [InlineData("2", "Ya existe un registro con el id 1001", true)]
        [InlineData("2", "El rubro 30 no está habilitado", false)]
        public void Reportada_by_estado_and_message(string estado, string mensaje, bool reportada)
        {
            var response = new ReporteFacturaResponse($"<r><estado>{estado}</estado><identificador>1001</identificador><mensaje>{mensaje}</mensaje></r>");

            Assert.True(response.EsValida());
            Assert.Equal(reportada, response.Reportada());
        }

        [Fact]
        public void MontoPorRubro_splits_the_rubro_share_as_the_payments()
        {
            // The rubro weighs 2 of 4, so it gets 500 of the 1000. That splits into 30% cash, 150,
            // and 70% credit, 350, with no debit.
            var montos = new MontoPorRubro(new KeyValuePair<string, double>("10", 2), 30, 70, 0, 1000, 4);

            Assert.Equal((150m, 350m, 0m), (montos.MontoContado, montos.MontoCredito, montos.MontoDebito));
        }

        [Fact]
        public void Lines_are_weighed_by_the_rubro_they_map_to_preferring_a_description_that_starts_with_the_shop()
        {
            var factura = Venta().Factura;
            factura.Lineas.Add(new FacturaLinea { TotalLinea = 100, RubroCodigo = "ROPA" });
            var mapeos = Mapeos(new[]
            {
                new MapeoCodigosSistema { CodigoMileLio = "ROPA", CodigoExterno = "10", DescripcionExterna = "PS y MSC Vestimenta" },
                new MapeoCodigosSistema { CodigoMileLio = "ROPA", CodigoExterno = "11", DescripcionExterna = "MSC Vestimenta" },
                new MapeoCodigosSistema { CodigoMileLio = "CALZADO", CodigoExterno = "20", DescripcionExterna = "Calzado PS y MSC" }
            });

            // For shop MSC the ROPA lines go to rubro 11, whose description starts with MSC,
            // rather than to 10. With a default rubro, every line is counted under 40: 832 + 488 =
            // 1320.
            var porRubro = InterfazUtils.GetCantidadPorRubro(factura, mapeos, new InterfazParams(), "MSC");
            var porDefecto = InterfazUtils.GetCantidadPorRubro(factura, mapeos, new InterfazParams { IsRubroPorDefecto = true, RubroPorDefecto = "40" }, "MSC");

            Assert.Equal(new Dictionary<string, double> { ["11"] = 832, ["20"] = 488 }, porRubro);
            Assert.Equal(new Dictionary<string, double> { ["40"] = 1320 }, porDefecto);
        }
    }
}
