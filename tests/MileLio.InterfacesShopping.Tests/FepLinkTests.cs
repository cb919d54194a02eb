/*
 * Tests the FEPLink sale interface against the local MallServer: the example's 227-character line
 * and printed receipt, the REINTENTAR file a failed send leaves for the cash closing to resend,
 * parameter and certificate errors, the layout GenerateDataLineCU builds, and the hash and RSA
 * helpers. REINTENTAR sits at a fixed absolute path outside the per-run working folder, so the
 * constructor deletes it before every test.
 */
using MileLio.Commons;
using MileLio.Commons.Exceptions;
using MileLio.Commons.Interfaces;
using MileLio.InterfacesShopping.ElleVexWeb;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace MileLio.InterfacesShopping.Tests
{
    public class FepLinkTests : MallTest
    {
        private static readonly string Reintentar = Path.Combine(@"C:\MileLio_Files\FepLINK\", "REINTENTAR");

        public FepLinkTests(MallFixture mall) : base(mall)
        {
            File.Delete(Reintentar);
        }

        /// <summary>
        /// These parameters are separated by ';' rather than |;|, so more must begin with ';'. The
        /// certificate is the test .pfx beside the test assembly, opened with the password prueba.
        /// </summary>
        private static string Parameters(string nroLocal = "12", string usuario = "local12", string more = "")
            => $"NroLocal={nroLocal};Usuario_WS={usuario};Password_WS=clave-feplink;Certificado={Pfx};ClaveCertificado=prueba{more}";

        [Fact]
        public void Example_sends_the_signed_line_and_prints_the_receipt()
        {
            var (rc1, first) = RunExample("ElleVexWEB", Parameters());
            var (rc2, second) = RunExample("ElleVexWEB", Parameters());

            Assert.Equal((0, 0), (rc1, rc2));
            Assert.Matches("^Recibo [0-9]+: local 0012, caja 0003, comprobante C A-00004521, secuencial 00000001, total 1220.00$", first);
            Assert.Contains("secuencial 00000002", second);
            Assert.Equal(227, Mall.Server.LineasFeplink.Last().Length);
        }

        [Fact]
        public void A_line_that_fails_waits_in_REINTENTAR_until_the_cash_closing_sends_it()
        {
            var venta = Venta();
            // A port just released by FreePort normally has nothing listening on it, so the send
            // fails at connecting and the built line is kept in REINTENTAR.
            Environment.SetEnvironmentVariable("MILELIO_MALL_SERVICES", "http://127.0.0.1:" + MallFixture.FreePort());
            var ex = Assert.Throws<BusinessException>(() => Report(new InterfazElleVexWeb(), Parameters(), venta));
            Assert.StartsWith("No se pudo obtener una conexión al Servidor", ex.Message);
            string line = File.ReadAllText(Reintentar).Trim();
            Assert.Equal(227, line.Length);

            Environment.SetEnvironmentVariable("MILELIO_MALL_SERVICES", Mall.Url);
            File.WriteAllText("medios-pago.txt", "EFECTIVO=17");
            // Given only parameters naming a payment conversion file, and null for the arqueo,
            // mappings and connection, the closing must send the pending line unchanged and then
            // delete REINTENTAR.
            new InterfazElleVexWeb().ReportarCierreCaja(null, Parameters(more: ";ArchivoConversionMediosPago=medios-pago.txt"), null, null, null);

            Assert.Equal(line, Mall.Server.LineasFeplink.Last());
            Assert.False(File.Exists(Reintentar));
        }

        [Fact]
        public void The_sender_serves_the_SoltaNia_and_BraraRen_codes()
        {
            File.WriteAllText("medios-pago.txt", "EFECTIVO=17");
            new InterfazElleVexWeb().ReportarCierreCaja(null, Parameters(more: ";ArchivoConversionMediosPago=medios-pago.txt"), null, null, null);
            string line = ElleVexUtils.GenerateDataLineCU(Venta().Factura, false, 9, "12", Mapeos(Venta().MapeosMediosPago));

            foreach (var codeName in new[] { "SoltaNiaWEB", "BraraRenShoppingWEB" })
            {
                // The same line goes out under both code names. Each reply puts 00 before the
                // receipt text, and the server must receive the line exactly as built.
                string retorno = InterfazFEPLink.SendMessageWebService(line, "local12", "clave-feplink", codeName, Mall.Url + "/ws/awsventascertificadas.aspx");

                Assert.StartsWith("00Recibo", retorno);
                Assert.Equal(line, Mall.Server.LineasFeplink.Last());
            }
        }

        [Theory]
        [InlineData("12345", "local12", "El parámetro NroLocal definido para la interfaz FEPLink no puede ser vacío ni superar los 4 carácteres.")]
        [InlineData("13", "local13", "Se ha producido el siguiente error al llamar al servicio Web de BraraRen: ERROR: La firma digital no corresponde al certificado del usuario.")]
        public void Parameters_and_certificates_are_checked(string nroLocal, string usuario, string message)
        {
            var ex = Assert.Throws<BusinessException>(() => Report(new InterfazElleVexWeb(), Parameters(nroLocal, usuario), Venta()));

            Assert.Equal(message, ex.Message);
        }

        [Fact]
        public void The_227_character_line_carries_amounts_sequence_return_mark_and_payment_slots()
        {
            var venta = Venta();
            string venta1 = ElleVexUtils.GenerateDataLineCU(venta.Factura, false, 7, "12", Mapeos(venta.MapeosMediosPago));
            string rollback = ElleVexUtils.GenerateDataLineCU(venta.Factura, true, 8, "12", Mapeos(venta.MapeosMediosPago));
            venta.Factura.TipoDocumentoEsDevolucion = true;
            venta.Factura.MediosPago[1].TipoMPago = TipoMPago.TarjetasCredito;
            venta.Factura.MediosPago.Add(new FacturaMedioPago { TipoMPago = TipoMPago.TarjetasCredito, TarjetaCreditoCodigo = "OCA", Monto = 1 });
            venta.Factura.MediosPago.Add(new FacturaMedioPago { TipoMPago = TipoMPago.Efectivo, TipoMedioPagoCodigo = "NC", Monto = -12.5m });
            string devolucion = ElleVexUtils.GenerateDataLineCU(venta.Factura, false, 9, "12", Mapeos(venta.MapeosMediosPago));

            // By offset: 0 holds 2, 1 to 4 the local 0012, 5 to 8 the till 0003, then a date-time
            // twice as yyyyMMddHHmmss, the series right-aligned in two places, the number in eight
            // digits, C at 47 and P at 48.
            Assert.Equal("2" + "0012" + "0003" + "20261214103000" + "20261214103000" + " A" + "00004521" + "C" + "P", venta1.Substring(0, 49));
            // Two 13-digit amounts are written in hundredths without a point, 220.00 and 1000.00,
            // which add up to the printed total of 1220.00. The sequence 7 ends the slice in eight
            // digits.
            Assert.Equal("0000000022000" + "0000000100000" + "00" + new string(' ', 12) + "00000007", venta1.Substring(49, 48));
            // From offset 137, each 15-character payment slot is a 13-digit amount followed by a
            // two-digit code. Here 500.00 and 720.00 with code 17 add up to 1220.00, and an unused
            // slot is all zeros.
            Assert.Equal("000000005000017" + "000000007200017" + "000000000000000", venta1.Substring(137, 45));
            // A rollback and a return both change offset 47 from C to D.
            Assert.Equal('D', rollback[47]);
            Assert.Equal('D', devolucion[47]);
            // From the second slot on, the payment switched to a credit card now carries code 05
            // and the added 1.00 card carries 90. A negative amount spends the first of its 13
            // places on the minus sign, so -12.50 becomes -000000001250.
            Assert.Equal("000000007200005" + "000000000010090" + "-00000000125017", devolucion.Substring(152, 45));

            venta.Factura.MonedaCodigo = "EUR";
            Assert.Throws<ErrorDeProgramacionException>(() => ElleVexUtils.GenerateDataLineCU(venta.Factura, false, 1, "12", Mapeos(venta.MapeosMediosPago)));
        }

        [Fact]
        public void Hash_and_rsa_helpers_on_known_values()
        {
            // GetSHA1 gives lowercase hex and GetSHA1Bytes the raw digest; both are checked
            // against the known SHA-1 of abc.
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", InterfazFEPLink.GetSHA1("abc"));
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", string.Concat(InterfazFEPLink.GetSHA1Bytes("abc").Select(b => b.ToString("x2"))));

            using (var rsa = new RSACryptoServiceProvider(1024))
            {
                byte[] cifrado = InterfazFEPLink.RSAEncrypt(Encoding.ASCII.GetBytes("227"), rsa.ExportParameters(false), false);
                Assert.Equal("227", Encoding.ASCII.GetString(InterfazFEPLink.RSADecrypt(cifrado, rsa.ExportParameters(true), false)));
            }
        }
    }
}
