/*
 * Tests the declaration interface through the example program and through direct ReportarVenta
 * calls against the local MallServer. It checks the declared header and Det elements, the contract
 * lookup and its NRO_CONTRATO override, the rubro checks, and the sequence kept in the settings
 * file. MallTest clears that file and the cached contract before every test, so sequences restart
 * at 1.
 */
using MileLio.Commons.Exceptions;
using MileLio.InterfacesShopping.Utils;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace MileLio.InterfacesShopping.Tests
{
    public class BraraRenWebTests : MallTest
    {
        public BraraRenWebTests(MallFixture mall) : base(mall)
        {
        }

        /// <summary>
        /// The settings are joined by the |;| separator, and more is appended as is, so it must
        /// begin with |;| itself.
        /// </summary>
        private static string Parameters(string rut = "213333330015", string rubro = "10", string more = "")
            => $"Usuario_WS=tienda1|;|Password_WS=clave-brararen|;|RUT={rut}|;|Rubro={rubro}|;|DRubro=true{more}";

        /// <summary>
        /// Matching on the local name ignores the declaration's XML namespace, and the first such
        /// element anywhere below the declaration is taken.
        /// </summary>
        private static string Cab(XElement declaracion, string name) => declaracion.Descendants().First(x => x.Name.LocalName == name).Value;

        [Fact]
        public void Example_declares_each_sale_under_the_contract_of_the_user_with_a_rising_sequence()
        {
            // Both runs share one settings file, so the second one declares sequence 2, both in
            // its printed result and in IdentificadorSecuencial.
            var (rc1, first) = RunExample("BraraRenShoppingWEB", Parameters());
            var (rc2, second) = RunExample("BraraRenShoppingWEB", Parameters());

            Assert.Equal((0, 0), (rc1, rc2));
            Assert.StartsWith("1 | ", first);
            Assert.StartsWith("2 | ", second);
            var declaracion = Mall.Server.Declaraciones.Last();
            Assert.Equal(("E200", "805", "2"), (Cab(declaracion, "CodigoEmpresa"), Cab(declaracion, "NumeroContrato"), Cab(declaracion, "IdentificadorSecuencial")));
            // Each Det is flattened to its child values in document order joined by slashes, so a
            // change in child order or count breaks the comparison.
            var det = declaracion.Elements().Where(x => x.Name.LocalName == "Det")
                .Select(x => string.Join("/", x.Elements().Select(e => e.Value))).ToList();
            Assert.Equal(new[] { "10/17/1/500", "10/05/3/720" }, det);
        }

        [Fact]
        public void NRO_CONTRATO_skips_the_search_of_the_contract()
        {
            Report(new InterfazBraraRenWEB(), Parameters(more: "|;|NRO_CONTRATO=801"), Venta());

            Assert.Equal("801", Cab(Mall.Server.Declaraciones.Last(), "NumeroContrato"));
        }

        [Fact]
        public void Contracts_that_do_not_name_the_user_end_in_no_contract_found()
        {
            var ex = Assert.Throws<BusinessException>(() => Report(new InterfazBraraRenWEB(), Parameters(rut: "214444440012"), Venta()));

            Assert.Equal(("No se encontro el Nro de Contrato para el Usuario tienda1", ExceptionType.ErrorDeComunicacion), (ex.Message, ex.Tipo));
        }

        [Theory]
        [InlineData("213333330015", "20", "El rubro 20 no esta habilitado. Rubros habilitados: 10.")]
        [InlineData("215555550019", "10", "El rubro 10 no esta habilitado. Rubros habilitados: .")]
        public void A_default_rubro_not_enabled_for_the_contract_is_refused(string rut, string rubro, string message)
        {
            var ex = Assert.Throws<BusinessException>(() => Report(new InterfazBraraRenWEB(), Parameters(rut, rubro), Venta()));

            Assert.EndsWith(message, ex.Message);
            Assert.Equal(ExceptionType.WithoutRetry, ex.Tipo);
        }

        [Fact]
        public void A_declaration_that_fails_gives_its_number_back()
        {
            var venta = Venta();
            Report(new InterfazBraraRenWEB(), Parameters(), venta);
            // A successful report has already taken sequence 1. This rubro, with DRubro=false
            // below, makes the next report throw, and the stored sequence must still read 1
            // afterwards, not 2.
            venta.Factura.Lineas[0].RubroCodigo = "SIN_MAPEO";

            Assert.Throws<BusinessException>(() => Report(new InterfazBraraRenWEB(), Parameters().Replace("DRubro=true", "DRubro=false"), venta));

            Assert.Equal("1", Setting(Constants.INTERFAZ_PROP_PC_SECUENCIAL));
        }
    }
}
