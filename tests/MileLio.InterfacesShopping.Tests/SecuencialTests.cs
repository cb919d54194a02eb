/*
 * Checks how InterfazParams hands out sequence numbers. A number comes from the Secuencial
 * parameter or from a stored setting, and the last number is written back under the branch
 * property. A number already held in a factura's ResultadoInterfaz is reused.
 */
using MileLio.Commons.Interfaces;
using System.IO;
using Xunit;

namespace MileLio.InterfacesShopping.Tests
{
    public class SecuencialTests : MallTest
    {
        public SecuencialTests(MallFixture mall) : base(mall)
        {
        }

        private static InterfazParams Params(IFactura factura, string more = "")
            => new InterfazParams("Usuario_WS=u|;|Password_WS=p|;|Rubro=10" + more, factura, null, "PROP_SUCURSAL_PRUEBA", "PRUEBA_SECUENCIAL");

        [Fact]
        public void Numbers_rise_from_the_initial_value_and_a_rollback_gives_the_last_one_back()
        {
            var parametros = Params(Venta().Factura, "|;|Secuencial=40");

            parametros.GetNextSecuencial();
            Assert.Equal(41, parametros.Secuencial.Value);
            parametros.GetNextSecuencial();
            // From 40 the calls give 41 and then 42, and the rollback returns 42, so the stored
            // value ends at 41.
            parametros.GetNextSecuencial(true);

            Assert.Equal("41", Setting("PROP_SUCURSAL_PRUEBA"));
        }

        [Fact]
        public void Without_a_branch_property_the_db_setting_counts_and_a_reported_factura_keeps_its_number()
        {
            File.WriteAllText("MileLio.Settings.txt", "PRUEBA_SECUENCIAL=7\n");
            var venta = Venta();
            var parametros = Params(venta.Factura);
            parametros.GetNextSecuencial();
            Assert.Equal(8, parametros.Secuencial.Value);

            // The text before " | " is the number already given, so 12 is reused and the stored 8
            // stays.
            venta.Factura.ResultadoInterfaz = "12 | 1001";
            parametros.GetNextSecuencial();

            Assert.Equal(12, parametros.Secuencial.Value);
            Assert.Equal("8", Setting("PROP_SUCURSAL_PRUEBA"));
        }
    }
}
