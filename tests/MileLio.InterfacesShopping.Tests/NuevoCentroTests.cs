/*
 * Tests the ticket that InterfazNuevoCentroARG posts to the local MallServer: its fields and the
 * printed reply through the example program, invariant numbers and UTC time under an es-AR culture
 * and the Buenos Aires zone, the choice of point of sale and ticket type, and parameter errors
 * that post nothing.
 */
using MileLio.Commons.Exceptions;
using MileLio.Commons.Interfaces;
using MileLio.InterfacesShopping.NuevoCentro;
using System;
using System.Globalization;
using System.Linq;
using Xunit;

namespace MileLio.InterfacesShopping.Tests
{
    public class NuevoCentroTests : MallTest
    {
        private const string Parameters = "nropv-cae=0001234;nropv-caea=0005678;apikey=apikey-nc-01";

        public NuevoCentroTests(MallFixture mall) : base(mall)
        {
        }

        [Fact]
        public void Example_posts_the_ticket_to_the_address_setting_and_prints_the_reply()
        {
            var (rc, output) = RunExample("NuevoCentroArg", Parameters);

            Assert.Equal(0, rc);
            var ticket = Mall.Server.TicketsNuevoCentro.Last();
            // The reply carries an id equal to the number of tickets the server now holds.
            Assert.Contains($"\"id\":{Mall.Server.TicketsNuevoCentro.Count},", output);
            Assert.Equal("0001234", (string)ticket["nropuntodeventa"]);
            Assert.Equal("B", (string)ticket["tipofactura"]);
            Assert.Equal(2, ticket["items"].Count());
            Assert.Equal(("2", "366.00"), ((string)ticket["items"][0]["cantidad"], (string)ticket["items"][0]["importe_unitario"]));
            // Payments keep their order: the first goes out as OTRO, the second as TARJETA.
            Assert.Equal(new[] { "OTRO", "TARJETA" }, ticket["mediosdepago"].Select(x => (string)x["tipo"]));
        }

        [Fact]
        public void A_machine_in_Buenos_Aires_with_its_culture_sends_invariant_quantities_and_the_time_in_UTC()
        {
            var venta = Venta();
            venta.Factura.Lineas[1].Cantidad = 0.5m;
            venta.Factura.MediosPago[0].TipoMPago = TipoMPago.ConNotaCredito;
            var (culture, tz) = (CultureInfo.CurrentCulture, Environment.GetEnvironmentVariable("TZ"));
            // On Linux and macOS, .NET takes the local zone from TZ, and ClearCachedData makes it
            // read again. es-AR writes decimals with a comma, which the quantity sent must not
            // use.
            Environment.SetEnvironmentVariable("TZ", "America/Argentina/Buenos_Aires");
            TimeZoneInfo.ClearCachedData();
            CultureInfo.CurrentCulture = new CultureInfo("es-AR");
            try
            {
                Report(new InterfazNuevoCentroARG(), Parameters, venta);
            }
            finally
            {
                // Culture and zone are restored even if the report throws, because later tests
                // depend on them.
                CultureInfo.CurrentCulture = culture;
                Environment.SetEnvironmentVariable("TZ", tz);
                TimeZoneInfo.ClearCachedData();
            }

            var ticket = Mall.Server.TicketsNuevoCentro.Last();
            // The sale's local time of 10:30 in Buenos Aires, three hours behind UTC, is sent as
            // 13:30.
            Assert.Equal(new DateTime(2026, 12, 14, 13, 30, 0), (DateTime)ticket["fechacomprobante"]);
            // 0.5 × 976.00 = 488.00, and with the first line's 2 × 366.00 = 732.00 the two lines
            // come to 1220.00.
            Assert.Equal(("0.5", "976.00"), ((string)ticket["items"][1]["cantidad"], (string)ticket["items"][1]["importe_unitario"]));
            Assert.Equal("OTRO", (string)ticket["mediosdepago"][0]["tipo"]);
        }

        [Fact]
        public void Caea_documents_use_the_caea_point_of_sale_and_a_customer_rut_makes_type_A()
        {
            var venta = Venta();
            // Document type 5106 takes the nropv-caea point of sale instead of nropv-cae, and a
            // NumRegImpositivo turns the ticket from B into A.
            venta.Factura.TipoDocCFE = 5106;
            venta.Factura.NumRegImpositivo = "30-12345678-9";

            Report(new InterfazNuevoCentroARG(), Parameters, venta);

            var ticket = Mall.Server.TicketsNuevoCentro.Last();
            Assert.Equal("0005678", (string)ticket["nropuntodeventa"]);
            Assert.Equal("A", (string)ticket["tipofactura"]);
        }

        [Theory]
        [InlineData("nropv-cae=001234;nropv-caea=0005678;apikey=apikey-nc-01", "El parámetro nropv debe tener una longitud de 7 dígitos.")]
        [InlineData("nropv-cae=0001234;apikey=apikey-nc-01", "El parámetro nropv no está definido o está vacío.")]
        [InlineData("nropv-cae=0001234;nropv-caea=0005678", "El parámetro APIKEY no está definido.")]
        [InlineData("nropv-cae=0001234;nropv-caea=0005678;apikey=otra", "Error al Reportar Venta: {\"Error\":\"La apikey no corresponde a ningún comercio.\"}")]
        public void Wrong_parameters_end_in_their_message_and_post_nothing(string parameters, string message)
        {
            int posted = Mall.Server.TicketsNuevoCentro.Count;

            var ex = Assert.ThrowsAny<System.Exception>(() => Report(new InterfazNuevoCentroARG(), parameters, Venta()));

            // Some failures arrive wrapped, so the inner message is compared when there is one.
            // The unchanged count shows nothing was stored, even for the apikey the server
            // refused.
            Assert.Equal(message, (ex.InnerException ?? ex).Message);
            Assert.Equal(posted, Mall.Server.TicketsNuevoCentro.Count);
        }
    }
}
