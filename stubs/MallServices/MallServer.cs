// Stand-in for the malls' web services, which can't be reached from here: Punta Shopping's sales
// service, Nuevo Centro's tickets, the Nodum services (lookups by RUT and by contract, sales
// declaration) and the FEPLink WSVentasCertificadas service. It serves them on 127.0.0.1, checks
// the credentials that mall-data.json lists, keeps what it accepts in memory and computes every
// reply from the request.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace MallServices
{
    public class Contrato
    {
        public string Rut { get; set; }
        public string CodigoShopping { get; set; }
        public string NombreShopping { get; set; }
        public string CodigoEmpresa { get; set; }
        public int Numero { get; set; }
        public string Descripcion { get; set; }
        public string Locales { get; set; }
        public List<string> Rubros { get; set; }
    }

    public class UsuarioFeplink
    {
        public string Usuario { get; set; }
        public string Clave { get; set; }
        public string Certificado { get; set; }
    }

    public class Datos
    {
        public List<string> TokensPunta { get; set; }
        public List<string> ApiKeysNuevoCentro { get; set; }
        public Dictionary<string, string> UsuariosNodum { get; set; }
        public List<Contrato> Contratos { get; set; }
        public List<UsuarioFeplink> UsuariosFeplink { get; set; }
    }

    public class MallServer : IDisposable
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private readonly Datos datos;
        private readonly string carpetaDatos;
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, string> identificadores = new Dictionary<string, string>();
        private int declaracionesRecibidas;
        private readonly TextWriter log = Console.Out;

        public List<JObject> VentasPunta { get; } = new List<JObject>();
        public List<JObject> TicketsNuevoCentro { get; } = new List<JObject>();
        public List<XElement> Declaraciones { get; } = new List<XElement>();
        public List<string> LineasFeplink { get; } = new List<string>();

        public MallServer(string archivoDatos)
        {
            datos = JsonConvert.DeserializeObject<Datos>(File.ReadAllText(archivoDatos));
            carpetaDatos = Path.GetDirectoryName(Path.GetFullPath(archivoDatos));
        }

        public static void Main(string[] args)
        {
            int puerto = 0;
            if (args.Length < 1 || !int.TryParse(args[0], out puerto))
            {
                Console.Error.WriteLine("Uso: MallServices.exe <puerto> [mall-data.json]");
                Environment.Exit(2);
            }
            string archivo = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mall-data.json");
            new MallServer(archivo).Start(puerto);
            Console.WriteLine($"Servicios de los shoppings en http://127.0.0.1:{puerto}/");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start(int puerto)
        {
            listener.Prefixes.Add($"http://127.0.0.1:{puerto}/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    Atender(context);
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Atender(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            string path = context.Request.Url.AbsolutePath;
            int status = 200;
            string respuesta, tipo = "application/json";
            try
            {
                lock (this)
                {
                    if (path.StartsWith("/ventasws/"))
                        respuesta = VentaPunta(path.Substring("/ventasws/".Length), body, out status);
                    else if (path == "/api/tickets")
                        respuesta = TicketNuevoCentro(body, out status);
                    else
                    {
                        tipo = "text/xml; charset=utf-8";
                        if (path.EndsWith("/wsConsxRUT") || path.EndsWith("/wsConsxCont") || path.EndsWith("/wsDeclaVtas"))
                            respuesta = Nodum(path.Substring(path.LastIndexOf('/') + 1), context.Request.Headers["Authorization"], body, out status);
                        else
                            respuesta = Feplink(body);
                    }
                }
            }
            catch (Exception ex)
            {
                status = 400;
                tipo = "text/plain";
                respuesta = "Pedido inválido: " + ex.Message;
            }

            byte[] bytes = Encoding.UTF8.GetBytes(respuesta);
            context.Response.StatusCode = status;
            context.Response.ContentType = tipo;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static string Error(string mensaje, int codigo, out int status)
        {
            status = codigo;
            return new JObject { ["Error"] = mensaje }.ToString(Formatting.None);
        }

        private static decimal Importe(JToken valor) => decimal.Parse((string)valor, NumberStyles.Number, CultureInfo.InvariantCulture);

        private string VentaPunta(string token, string body, out int status)
        {
            if (!datos.TokensPunta.Contains(token))
                return Error("Token desconocido.", 401, out status);

            var venta = JObject.Parse(body);
            foreach (string campo in new[] { "local", "tipo", "moneda", "total", "rubros", "medios_pago" })
                if (venta[campo] == null || !venta[campo].HasValues && string.IsNullOrWhiteSpace((string)venta[campo]))
                    return Error($"Falta el campo {campo}.", 400, out status);

            decimal total = Importe(venta["total"]);
            decimal pagos = venta["medios_pago"].Sum(x => Importe(x["importe_medio_pago"]));
            if (Math.Abs(total - pagos) > 0.01m)
                return Error($"El total {total} no coincide con la suma de los medios de pago {pagos}.", 400, out status);

            VentasPunta.Add(venta);
            log.WriteLine($"Punta Shopping: venta {VentasPunta.Count} registrada: {venta.ToString(Formatting.None)}");
            status = 200;
            return new JObject { ["id"] = VentasPunta.Count }.ToString(Formatting.None);
        }

        private string TicketNuevoCentro(string body, out int status)
        {
            var ticket = JObject.Parse(body);
            if (!datos.ApiKeysNuevoCentro.Contains((string)ticket["apikey"]))
                return Error("La apikey no corresponde a ningún comercio.", 401, out status);
            if (((string)ticket["nropuntodeventa"] ?? "").Length != 7)
                return Error("El nropuntodeventa debe tener 7 caracteres.", 400, out status);
            if (!(ticket["items"]?.HasValues ?? false) || !(ticket["mediosdepago"]?.HasValues ?? false))
                return Error("El ticket debe tener items y mediosdepago.", 400, out status);

            TicketsNuevoCentro.Add(ticket);
            ticket.Remove("apikey");
            log.WriteLine($"Nuevo Centro: ticket {TicketsNuevoCentro.Count} registrado: {ticket.ToString(Formatting.None)}");
            status = 200;
            return new JObject { ["id"] = TicketsNuevoCentro.Count, ["nrocomprobante"] = ticket["nrocomprobante"], ["estado"] = "registrado" }.ToString(Formatting.None);
        }

        private static XElement Valor(XElement padre, string nombre) => padre?.Descendants().FirstOrDefault(x => x.Name.LocalName == nombre);

        private static string SoapReply(XElement contenido)
        {
            return new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", contenido)).ToString(SaveOptions.DisableFormatting);
        }

        private string Nodum(string servicio, string authorization, string body, out int status)
        {
            string credenciales = authorization != null && authorization.StartsWith("Basic ") ? Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6))) : "";
            int separador = credenciales.IndexOf(':');
            if (separador < 0 || !datos.UsuariosNodum.TryGetValue(credenciales.Substring(0, separador), out string clave) || clave != credenciales.Substring(separador + 1))
            {
                status = 401;
                return "Usuario o contraseña incorrectos.";
            }

            status = 200;
            var pedido = XElement.Parse(body);
            var cab = Valor(pedido, "Cab");
            string rut = (string)Valor(cab, "NumeroRUT");
            XNamespace ns = servicio == "wsDeclaVtas" ? "http://nodum.com.uy/soap/schemas/forms/v1.3/wsDeclaVtas/RESP" : "http://nodum.com.uy/soap/schemas/sim/v1.3/" + servicio;
            if (servicio == "wsDeclaVtas")
                return SoapReply(new XElement(ns + "procesarAltaReturn", Declarar(pedido, cab, rut).Select(x => new XElement(ns + x.Key, x.Value))));

            var contratos = datos.Contratos.Where(x => x.Rut == rut).ToList();
            var general = new XElement("R_General", new XElement("R_Cab", new XElement("R_NumeroRUT", rut)));
            if (servicio == "wsConsxRUT")
            {
                general.Add(contratos.Select(x => new XElement("R_Det",
                    new XElement("R_CodigoShopping", x.CodigoShopping), new XElement("R_NombreShopping", x.NombreShopping),
                    new XElement("R_CodigoEmpresa", x.CodigoEmpresa), new XElement("R_NumerodeContrato", x.Numero),
                    new XElement("R_Descripcioncontrato", x.Descripcion), new XElement("R_Locales", x.Locales))));
            }
            else
            {
                var contrato = BuscarContrato(cab, contratos);
                if (contrato == null)
                {
                    status = 500;
                    return SoapReply(new XElement(Soap + "Fault", new XElement("faultcode", "soap:Client"), new XElement("faultstring", $"El RUT {rut} no tiene el contrato {(string)Valor(cab, "NumeroContrato")}.")));
                }
                general.Element("R_Cab").Add(new XElement("R_NumerodeContrato", contrato.Numero));
                general.Add(contrato.Rubros.Select(x => new XElement("R_Det", new XElement("R_CodigoRubro", x))));
            }
            return SoapReply(new XElement(ns + "simularReturn", new XElement(ns + "R_" + servicio, general)));
        }

        /// <summary>
        /// The contract of the RUT with that number, and with that shop or company code when the
        /// request names one.
        /// </summary>
        private static Contrato BuscarContrato(XElement cab, List<Contrato> contratos)
        {
            string numero = (string)Valor(cab, "NumeroContrato"), shopping = (string)Valor(cab, "CodigoShopping"), empresa = (string)Valor(cab, "CodigoEmpresa");
            return contratos.FirstOrDefault(x => x.Numero.ToString() == numero
                && (string.IsNullOrEmpty(shopping) || x.CodigoShopping == shopping)
                && (string.IsNullOrEmpty(empresa) || x.CodigoEmpresa == empresa));
        }

        private Dictionary<string, string> Declarar(XElement pedido, XElement cab, string rut)
        {
            Dictionary<string, string> Respuesta(string estado, string id, string mensaje)
                => new Dictionary<string, string> { ["estado"] = estado, ["identificador"] = id, ["mensaje"] = mensaje };

            // Every form received gets its identificador, the rejected ones too.
            string identificador = (1000 + ++declaracionesRecibidas).ToString();
            if (cab == null)
                return Respuesta("2", identificador, "La declaración no tiene cabecera (Cab).");
            var contrato = BuscarContrato(cab, datos.Contratos.Where(x => x.Rut == rut).ToList());
            if (contrato == null)
                return Respuesta("2", identificador, $"El RUT {rut} no tiene el contrato {(string)Valor(cab, "NumeroContrato")}.");

            string clave = $"{rut}|{contrato.Numero}|{(string)Valor(cab, "IdentificadorSecuencial")}";
            if (identificadores.TryGetValue(clave, out string anterior))
                return Respuesta("1", anterior, "La declaración ya fue recibida.");

            var det = pedido.Descendants().Where(x => x.Name.LocalName == "Det").ToList();
            if (det.Count == 0)
                return Respuesta("2", identificador, "La declaración no tiene líneas (Det).");
            foreach (var linea in det)
            {
                string rubro = (string)(Valor(linea, "CodRubro") ?? Valor(linea, "CodigoRubro"));
                if (!contrato.Rubros.Contains(rubro))
                    return Respuesta("2", identificador, $"El rubro {rubro} no está habilitado para el contrato {contrato.Numero}.");
            }

            var montos = new[] { "ContadoMNSIVA", "CreditoMNSIVA", "DebitoMNSIVA", "Importe" };
            decimal suma = det.SelectMany(x => x.Elements()).Where(x => montos.Contains(x.Name.LocalName)).Sum(x => decimal.Parse(x.Value, NumberStyles.Float, CultureInfo.InvariantCulture));
            decimal total = decimal.Parse((string)(Valor(cab, "TotalMNSIVA") ?? Valor(cab, "ImporteTotalCFE")), NumberStyles.Float, CultureInfo.InvariantCulture);
            if (Math.Abs(suma - total) > 0.01m)
                return Respuesta("2", identificador, $"La suma de las líneas ({suma:0.00}) no coincide con el total de la cabecera ({total:0.00}).");

            Declaraciones.Add(pedido.Descendants().First(x => x.Name.LocalName == "General"));
            identificadores[clave] = identificador;
            log.WriteLine($"Nodum: declaración {identificador} registrada: {Declaraciones.Last().ToString(SaveOptions.DisableFormatting)}");
            return Respuesta("0", identificador, "Declaración registrada.");
        }

        private string Feplink(string body)
        {
            var pedido = XElement.Parse(body).Descendants().First(x => x.Name.LocalName == "WSVentasCertificadas.Execute");
            XNamespace ns = pedido.Name.Namespace;
            string mensaje = (string)pedido.Element(ns + "Mensaje1") ?? "", usuario = (string)pedido.Element(ns + "Usuario");
            string clave = (string)pedido.Element(ns + "Clave"), firma = (string)pedido.Element(ns + "Firmadigital");

            string motivo = null;
            var registrado = datos.UsuariosFeplink.FirstOrDefault(x => x.Usuario == usuario && x.Clave == clave);
            if (registrado == null)
                motivo = "Usuario o clave incorrectos.";
            else if (mensaje.Length != 227)
                motivo = $"El mensaje debe tener 227 caracteres y tiene {mensaje.Length}.";
            else if (!FirmaValida(mensaje, firma, Path.Combine(carpetaDatos, registrado.Certificado)))
                motivo = "La firma digital no corresponde al certificado del usuario.";

            string retorno;
            if (motivo == null)
            {
                LineasFeplink.Add(mensaje);
                decimal total = (decimal.Parse(mensaje.Substring(49, 13)) + decimal.Parse(mensaje.Substring(62, 13))) / 100;
                retorno = $"00Recibo {LineasFeplink.Count}: local {mensaje.Substring(1, 4)}, caja {mensaje.Substring(5, 4)}, comprobante {mensaje.Substring(47, 1)} {mensaje.Substring(37, 2).Trim()}-{mensaje.Substring(39, 8)}, secuencial {mensaje.Substring(89, 8)}, total {total.ToString("0.00", CultureInfo.InvariantCulture)}";
                log.WriteLine($"FEPLink: línea {LineasFeplink.Count} registrada: {mensaje}");
            }
            else
                retorno = "99" + motivo;

            return SoapReply(new XElement(ns + "WSVentasCertificadas.ExecuteResponse",
                new XElement(ns + "Usuario", usuario), new XElement(ns + "Clave", clave), new XElement(ns + "Firmadigital", firma),
                new XElement(ns + "Retorno", retorno), new XElement(ns + "Respuesta", motivo == null ? "OK" : "ERROR: " + motivo)));
        }

        private static bool FirmaValida(string mensaje, string firma, string certificado)
        {
            try
            {
                var rsa = (RSACryptoServiceProvider)new X509Certificate2(certificado).PublicKey.Key;
                byte[] hash = new SHA1Managed().ComputeHash(Encoding.ASCII.GetBytes(mensaje));
                return rsa.VerifyHash(hash, CryptoConfig.MapNameToOID("SHA1"), Convert.FromBase64String(firma ?? ""));
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
