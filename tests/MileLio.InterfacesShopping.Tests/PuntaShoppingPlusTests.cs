/*
 * Drives the PuntaShoppingPlus sales interface against the mall fixture's server in two ways:
 * through the example runner, which yields an exit code and printed output, and by reporting a
 * sample sale directly. Each test reads what the server recorded in VentasPunta, indexing it by
 * the returned id minus one, so ids and list positions must stay in step. Refused input must throw
 * a BusinessException and leave the recorded list unchanged.
 */
using MileLio.Commons;
using MileLio.Commons.Exceptions;
using MileLio.Commons.Interfaces;
using Xunit;

namespace MileLio.InterfacesShopping.Tests
{
    public class PuntaShoppingPlusTests : MallTest
    {
        public PuntaShoppingPlusTests(MallFixture mall) : base(mall)
        {
        }

        /// <summary>
        /// In an interpolated string four braces become two, so the URL carries the literal
        /// {{API_TOKEN}} placeholder next to the token given in ApiToken.
        /// </summary>
        private string Parameters => $"ApiToken=token-punta-01;URL={Mall.Url}/ventasws/{{{{API_TOKEN}}}};Local=L12;LocalFisico=12;Rubro=10";

        [Fact]
        public void Example_reports_each_sale_and_prints_the_rising_id()
        {
            var (rc1, first) = RunExample("PuntaShoppingPlus", Parameters);
            var (rc2, second) = RunExample("PuntaShoppingPlus", Parameters);

            Assert.Equal(0, rc1);
            Assert.Equal(0, rc2);
            // Two runs in a row must print consecutive ids, e.g. 5 then 6, and the second sale is
            // then read at position 5 of the recorded list.
            Assert.Equal(int.Parse(first) + 1, int.Parse(second));
            var venta = Mall.Server.VentasPunta[int.Parse(second) - 1];
            Assert.Equal("1220.00", (string)venta["total"]);
            Assert.Equal("12", (string)venta["local_fisico"]);
        }

        [Fact]
        public void Example_lists_the_known_code_names_and_ends_in_the_interface_error_when_unreachable()
        {
            var (rcUnknown, unknown) = RunExample("Otro", Parameters);
            // The URL uses a port from FreePort, which this test relies on being unreachable, to
            // reach the failure path.
            var (rcDown, down) = RunExample("PuntaShoppingPlus", $"ApiToken=t;URL=http://127.0.0.1:{MallFixture.FreePort()}/ventasws/x;Local=L;LocalFisico=1;Rubro=1");

            // An unknown code name exits with 2 and prints the accepted names, while an
            // unreachable server exits with 1 and prints the report error.
            Assert.Equal(2, rcUnknown);
            Assert.Contains("PuntaShoppingPlus, Vellabex, NuevoCentroArg", unknown);
            Assert.Equal(1, rcDown);
            Assert.Contains("Reporte de venta. ERROR:", down);
        }

        [Fact]
        public void A_currency_other_than_pesos_or_dollars_is_refused_and_nothing_is_posted()
        {
            var venta = Venta();
            venta.Factura.MonedaCodigo = "EUR";
            // The count is taken before the call so the last assertion can show that the refusal
            // came before anything was posted.
            int posted = Mall.Server.VentasPunta.Count;

            var ex = Assert.Throws<BusinessException>(() => Report(new InterfazPuntaShoppingPlus(), Parameters, venta));

            Assert.Contains("No se pudo mapear la moneda EUR", ex.Message);
            Assert.Equal(posted, Mall.Server.VentasPunta.Count);
        }

        [Theory]
        [InlineData(ModoTipoDocumento.EFactura, false, false, "211111110019", "VT", "111")]
        [InlineData(ModoTipoDocumento.EeTicket, true, false, "", "AN", "202")]
        [InlineData(ModoTipoDocumento.TradicionalClasico, false, false, "", "VT", "001")]
        [InlineData(ModoTipoDocumento.TradicionalClasico, false, true, "", "AN", "002")]
        public void Tipo_and_codigo_cfe_follow_the_document(ModoTipoDocumento modo, bool devolucion, bool rollback, string rut, string tipo, string codigoCfe)
        {
            var venta = Venta();
            venta.Factura.TipoDocumentoModo = modo;
            venta.Factura.TipoDocumentoEsDevolucion = devolucion;
            venta.Factura.NumRegImpositivo = rut;

            int id = int.Parse(Report(new InterfazPuntaShoppingPlus(), Parameters, venta, rollback));

            Assert.Equal(tipo, (string)Mall.Server.VentasPunta[id - 1]["tipo"]);
            Assert.Equal(codigoCfe, (string)Mall.Server.VentasPunta[id - 1]["codigo_cfe"]);
        }

        [Fact]
        public void Payments_go_with_their_codes_and_cards_with_the_card_code()
        {
            var venta = Venta();
            venta.Factura.MediosPago[0].TipoMPago = TipoMPago.TarjetaDebito;
            // A zero-amount voucher is added so the posted list gets a third payment, which must
            // map to EXT.
            venta.Factura.MediosPago.Add(new FacturaMedioPago { TipoMPago = TipoMPago.Vale, Monto = 0 });

            int id = int.Parse(Report(new InterfazPuntaShoppingPlus(), Parameters, venta));

            var pagos = Mall.Server.VentasPunta[id - 1]["medios_pago"];
            Assert.Equal(new[] { "FID", "VISA", "EXT" }, new[] { (string)pagos[0]["codigo_medio_pago"], (string)pagos[1]["codigo_medio_pago"], (string)pagos[2]["codigo_medio_pago"] });
            // Only the first two entries are checked for their instalment counts, 1 and 3.
            Assert.Equal(new[] { "1", "3" }, new[] { (string)pagos[0]["numero_pagos"], (string)pagos[1]["numero_pagos"] });

            // The same sale is reused with a payment type that has no mapping, to show that the
            // mapping failure throws instead of posting.
            venta.Factura.MediosPago[0].TipoMPago = TipoMPago.Variedad;
            var ex = Assert.Throws<BusinessException>(() => Report(new InterfazPuntaShoppingPlus(), Parameters, venta));
            Assert.Contains("No se pudo mapear el tipo de medio de pago Variedad", ex.Message);
        }
    }
}
