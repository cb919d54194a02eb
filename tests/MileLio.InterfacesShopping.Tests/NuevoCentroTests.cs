using MileLio.Commons.Exceptions;
using MileLio.InterfacesShopping.NuevoCentro;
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
            Assert.Contains($"\"id\":{Mall.Server.TicketsNuevoCentro.Count},", output);
            Assert.Equal("0001234", (string)ticket["nropuntodeventa"]);
            Assert.Equal("B", (string)ticket["tipofactura"]);
            Assert.Equal(2, ticket["items"].Count());
        }

        [Fact]
        public void Caea_documents_use_the_caea_point_of_sale_and_a_customer_rut_makes_type_A()
        {
            var venta = Venta();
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

            Assert.Equal(message, (ex.InnerException ?? ex).Message);
            Assert.Equal(posted, Mall.Server.TicketsNuevoCentro.Count);
        }
    }
}
