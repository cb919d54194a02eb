/*
 * Reports a sale to a shopping web service over SOAP and resends sales that failed earlier.
 * ReportarVenta parses the ';'-separated parameters and stores the certificate path and password
 * in static fields. It takes the next sequence number, builds the data line and signs it through
 * SendMessageWebService. A failed send appends the data line to a REINTENTAR file in the working
 * directory, and ReportarCierreCaja later drains that file. The certificate is loaded once and
 * cached in static state shared by every subclass, so ReportarVenta or ReportarCierreCaja must set
 * certPath before Certificado is first read.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using MileLio.Commons.Exceptions;
using MileLio.Commons.Interfaces;
using MileLio.Commons.Utils;
using MileLio.InterfacesShopping.ElleVexWebService;
using MileLio.InterfacesShopping.ElleVexWeb;
using MileLio.Commons.Properties;
using System.IO.IsolatedStorage;
using System.Linq.Expressions;
using System.Text;
using MileLio.InterfacesShopping.Utils;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace MileLio.InterfacesShopping
{
    /// <summary>
    /// Subclasses supply only the endpoint address and the CodeName; parsing, signing, logging and
    /// retry queuing all happen here.
    /// </summary>
    public abstract class InterfazFEPLink
    {
        /// <summary>
        /// Holds LOG_OPERACIONES.txt and the REINTENTAR queue, and is created on demand by both
        /// reporting methods.
        /// </summary>
        private const String directorioTrabajoFeplink = @"C:\MileLio_Files\FepLINK\";

        /// <summary>
        /// Cached certificate; once set, it stays in use for the life of the process even if
        /// certPath or the password change later.
        /// </summary>
        private static X509Certificate2 _Certificado;
        /// <summary>
        /// Static and written by parameter parsing, so the value from the most recent call is the
        /// one used when the certificate is first loaded.
        /// </summary>
        private static string claveDelCertificado = string.Empty;

        /// <summary>
        /// Shared client that is overwritten on every call through the first CodeName branch of
        /// SendMessageWebService.
        /// </summary>
        protected static WSVentasCertificadasSoapPortClient executeCall;

        public abstract string EndPointURL { get; }
        public abstract string CodeName { get; }

        public const string MonedaCod_PesoUruguayo = "UYU";
        public const string MonedaCod_Dolar = "USD";

        /// <summary>
        /// Set only by parameter parsing; it must be set before Certificado is first read, or
        /// File.Exists fails the check.
        /// </summary>
        private static string certPath { get; set; }

        //import the certificate content as X509Certificate
        public static X509Certificate2 Certificado
        {
            get
            {
                // Lazily loads the PFX on first access and checks the path again here because this
                // getter can be reached without the parameter checks.
                if (_Certificado == null)
                {
                    if (!File.Exists(certPath))
                        throw new Exception(string.Format("No se encontró el certificado {0}", certPath));
                    // Exportable and PersistKeySet keep the private key usable for SignHash in
                    // SendMessageWebService.
                    _Certificado = new X509Certificate2(certPath, claveDelCertificado,
                                                        X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
                }
                return _Certificado;
            }
        }

        public bool ImprimirResultadoEnFactura
        {
            get { return true; }
        }



        /// <summary>
        /// Validates the parameters, builds and logs the data line, sends it, and returns the
        /// response with its first two characters and all line breaks removed; on any send failure
        /// it queues the line for retry and rethrows.
        /// </summary>
        public string ReportarVenta(IFactura factura, bool isRollbackFactura, string parameters,
            List<IMapeoCodigosSistema> listaMapeosMP, List<IMapeoCodigosSistema> listaMapeosRubros,
            DbConnection sqlConnection)
        {
            // Both logging and the retry queue write into this directory, so it must exist before
            // anything is sent.
            if (!Directory.Exists(directorioTrabajoFeplink))
                Directory.CreateDirectory(directorioTrabajoFeplink);

            // Replacing null with an empty string lets Split run; the blank check below then
            // rejects it.
            if (parameters == null)
                parameters = "";

            string nroLocal = "";
            string clave = "";
            string usuario = "";

            //Seteo los valores de los Parámetros configurados en la interface, si los hay.
            string[] splitParameters = parameters.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            // An empty or whitespace-only string fails here even though the Split above has
            // already run.
            if (StringUtils.IsNullOrWhiteSpace(parameters))
                throw new BusinessException("No se definieron los parámetros requeridos por la interfaz BraraRen Shopping.\n" + Environment.NewLine +
                    " - NroLocal : número de máximo 4 caracteres." + Environment.NewLine +
                    " - Usuario_WS : nombre de usuario de la sucursal" + Environment.NewLine +
                    " - Password_WS: password de la sucursal" + Environment.NewLine +
                    " - Certificado: ruta completa del Certificado. ej: c:\\milelio_Files\\Extensiones\\Sales\\Feplink.pfx" + Environment.NewLine +
                    " - ArchivoConversionMediosPago : ruta del archivo de conversión de medios de pago (formato C:\\xxx\\xxx.txt)." + Environment.NewLine +
                    "Parámetros separados por ';'");

            // Keys are matched with Contains, so ClaveCertificado= must be tested before
            // Certificado=; otherwise "ClaveCertificado=x" would be taken as a certificate path.
            // Later duplicates overwrite earlier ones, and unknown entries are ignored.
            foreach (string parameter in splitParameters)
            {
                if (parameter.Contains("NroLocal="))
                    nroLocal = parameter.Replace("NroLocal=", "");
                else if (parameter.Contains("Usuario_WS="))
                    usuario = parameter.Replace("Usuario_WS=", "");
                else if (parameter.Contains("Password_WS="))
                    clave = parameter.Replace("Password_WS=", "");
                else if (parameter.Contains("ClaveCertificado="))
                    claveDelCertificado = parameter.Replace("ClaveCertificado=", "");
                else if (parameter.Contains("Certificado="))
                    certPath = parameter.Replace("Certificado=", "");
            }

            // The store number must be 1 to 4 characters long; "12345" is rejected.
            if (StringUtils.IsNullOrWhiteSpace(nroLocal) || nroLocal.Length > 4)
                throw new BusinessException("El parámetro NroLocal definido para la interfaz FEPLink no puede ser vacío ni superar los 4 carácteres.");

            if (StringUtils.IsNullOrWhiteSpace(clave))
                throw new BusinessException("El parámetro Password_WS definido para la interfaz FEPLink no puede ser vacío.");

            if (StringUtils.IsNullOrWhiteSpace(usuario))
                throw new BusinessException("El parámetro Usuario_WS definido para la interfaz FEPLink no puede ser vacío.");

            if (StringUtils.IsNullOrWhiteSpace(certPath))
                throw new BusinessException("El parámetro Certificado definido para la interfaz FEPLink no puede ser vacío.");
            // Each check throws a BusinessException before the sequence number is consumed, so
            // invalid configuration does not advance the counter.
            if (!File.Exists(certPath))
                throw new BusinessException(StringUtils.FormatString("No existe el certificado definido en el parámetro Certificado ({0}).", certPath));
            if (StringUtils.IsNullOrWhiteSpace(claveDelCertificado))
                throw new BusinessException("El parámetro ClaveCertificado definido para la interfaz FEPLink no puede ser vacío.");
            //Si se cumpliron las validaciones continua mapeando el Message.

            String data = ElleVexUtils.GenerateDataLineCU(factura, isRollbackFactura, GetNextSecuencial(sqlConnection), nroLocal, listaMapeosMP);

            // The outgoing data is logged before the send, and logging errors are swallowed so
            // that a locked log file cannot block the sale.
            try
            {
                File.AppendAllText(Path.Combine(directorioTrabajoFeplink, "LOG_OPERACIONES.txt"), StringUtils.FormatString("{0:dd/MM/yyyy HH:mm:ss}: Ref. {1}. Data: {2}", DateTime.Now, factura.Referencia, data) + Environment.NewLine);
            }
            catch
            {
                ;
            }
            String retorno = null;
            try
            {
                // Usuario and clave go to the service as plain parameters, while the certificate
                // set by the parsing above signs the message.
                retorno = SendMessageWebService(data,usuario ,clave, CodeName, EndPointURL);

                // Drops the first two characters and every CR and LF; for example, "xyABC\r\n"
                // becomes "ABC". A response shorter than two characters throws here and takes the
                // retry path below.
                retorno = retorno.Substring(2).Replace("\n", "").Replace("\r", "");

                try
                {
                    File.AppendAllText(Path.Combine(directorioTrabajoFeplink, "LOG_OPERACIONES.txt"), StringUtils.FormatString("{0:dd/MM/yyyy HH:mm:ss}: Ref. {1}. Retorno: {2}", DateTime.Now, factura.Referencia, retorno) + Environment.NewLine);
                }
                catch
                {
                    ;
                }
            }
            catch (Exception e)
            {
                try
                {
                    File.AppendAllText(Path.Combine(directorioTrabajoFeplink, "LOG_OPERACIONES.txt"), StringUtils.FormatString("{0:dd/MM/yyyy HH:mm:ss}: Ref. {1}. ERROR: {2}", DateTime.Now, factura.Referencia, e.Message) + Environment.NewLine);
                }
                catch
                {
                    ;
                }
                // The same data line, which already carries its sequence number, is appended for
                // ReportarCierreCaja to resend later.
                SendFacturaForRetry(data, directorioTrabajoFeplink);
                // The exception is rethrown after queuing, so the caller still sees the failure.
                throw e;
            }

            return retorno;

        }

        #region public static string SendMessageWebService(string Mensaje, string Usuario, String Clave, CodeName,endPointURL)

        /// <summary>
        /// Signs the message with the cached certificate and then calls the SOAP client selected by
        /// CodeName. The service fills Ticket by ref, and any Ticket without "OK" becomes a
        /// BusinessException.
        /// </summary>
        public static string SendMessageWebService(string Mensaje, string Usuario, String Clave, String CodeName,String endPointURL)
        {
            try
            {
                string Ticket = null;

                // This cast requires the certificate's private key to be exposed as an
                // RSACryptoServiceProvider.
                RSACryptoServiceProvider RSACrypId = (RSACryptoServiceProvider)Certificado.PrivateKey;

                // The SHA-1 hash is computed over the ASCII bytes of the message, where .NET's
                // ASCII encoder turns any non-ASCII character into '?'. The base64 signature of
                // that hash is sent as Comprobante.
                SHA1Managed sha1Man = new SHA1Managed();

                //Convierto a Hash el mensaje
                byte[] shaHash = sha1Man.ComputeHash(Encoding.ASCII.GetBytes(Mensaje));
                //Encripto el Hash con la clave privada del cliente
                string Comprobante = Convert.ToBase64String(RSACrypId.SignHash(shaHash, CryptoConfig.MapNameToOID("SHA1")));

                string Respuesta = string.Empty;

                // CodeName is compared trimmed and case-insensitively against each of the three
                // configured program codes. If none matches, no call is made and Ticket stays
                // null.
                if (StringUtils.EqualsIgnoreCaseTrimmed(CodeName,ParametrosValues.EXEC_PROG_AFTER_FACTURA_BraraRenShoppingWEB))
                {
                    // This client is built from the endpoint configuration named
                    // "WSVentasCertificadasSoapPort", and only its address is replaced.
                    executeCall = new WSVentasCertificadasSoapPortClient("WSVentasCertificadasSoapPort");
                    executeCall.Endpoint.Address = new EndpointAddress(endPointURL);

                    executeCall.ClientCredentials.ClientCertificate.Certificate = Certificado;
                    Respuesta = executeCall.Execute(Mensaje, ref Usuario, ref Clave, ref Comprobante, ref Ticket);
                }       
                else if(StringUtils.EqualsIgnoreCaseTrimmed(CodeName,ParametrosValues.EXEC_PROG_AFTER_FACTURA_ElleVexWEB))
                {
                    // This client uses its default configuration, with the address and the client
                    // certificate set in code.
                    MileLio.InterfacesShopping.ElleVexWebService.WSVentasCertificadasSoapPortClient execute = new ElleVexWebService.WSVentasCertificadasSoapPortClient();
                        execute.Endpoint.Address = new EndpointAddress(endPointURL);

                        execute.ClientCredentials.ClientCertificate.Certificate = Certificado;
                        Respuesta = execute.Execute(Mensaje, ref Usuario, ref Clave, ref Comprobante, ref Ticket);
                    
                }

                else if (StringUtils.EqualsIgnoreCaseTrimmed(CodeName,ParametrosValues.EXEC_PROG_AFTER_FACTURA_SoltaNiaWEB))
                {
                    // This branch builds its binding in code instead of reading it from
                    // configuration. The receive timeout of 10 minutes is longer than the 1-minute
                    // open, send and close timeouts.
                    BasicHttpBinding bind = new System.ServiceModel.BasicHttpBinding();
                    bind.Name = "WebWorkerSoap";
                    bind.CloseTimeout = TimeSpan.FromMinutes(1);
                    bind.OpenTimeout = TimeSpan.FromMinutes(1);
                    bind.ReceiveTimeout = TimeSpan.FromMinutes(10);
                    bind.SendTimeout = TimeSpan.FromMinutes(1);
                    // Transport security, and with it the client certificate, is used only for
                    // https: addresses. A plain http: address runs with no security.
                    bind.Security.Mode = endPointURL.StartsWith("https:", StringComparison.OrdinalIgnoreCase) ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None;
                    bind.Security.Transport.ClientCredentialType = HttpClientCredentialType.Certificate;
                    var endpoint = new System.ServiceModel.EndpointAddress(endPointURL);

                    var execute = new MileLio.InterfacesShopping.SoltaNiaWebService.WSVentasCertificadasSoapPortClient(bind,endpoint);

                    execute.ClientCredentials.ClientCertificate.Certificate = Certificado;
                    Respuesta = execute.Execute(Mensaje, ref Usuario, ref Clave, ref Comprobante, ref Ticket);

                    File.AppendAllText(Path.Combine(directorioTrabajoFeplink, "LOG_OPERACIONES.txt"), StringUtils.FormatString("{0:dd/MM/yyyy HH:mm:ss}: Ref. {1}. Retorno: {2}", DateTime.Now, "Respuesta", Respuesta) + Environment.NewLine);
                }
                // Ticket is the success signal; for example, a ticket "ERR 12" replaces Respuesta
                // and is thrown as a BusinessException.
                if (!Ticket.Contains("OK"))
                {
                    
                    Respuesta = Ticket;
                    throw new BusinessException(StringUtils.FormatString("Se ha producido el siguiente error al llamar al servicio Web de BraraRen: {0}", Ticket));
                }
                return Respuesta;
            }
            catch (EndpointNotFoundException ex)
            {
                // Connection failures get a message asking the user to check connectivity. Every
                // other exception is rethrown as it is.
                throw new BusinessException("No se pudo obtener una conexión al Servidor de BraraRen. Verifique que tiene conexión a Internet." + Environment.NewLine + "Información Adicional: " + ex.Message);
            }
            catch (Exception ex) //Errores de Parseo fallidos.
            {
                throw ex;
            }

         }
        #endregion

        #region public string ReportarCierreCaja(IArqueoCaja cierre, string parameters, List<IMapeoCodigosSistema> listaMapeosMP, List<IMapeoCodigosSistema> listaMapeosRubros, DbConnection sqlConnection)


        /// <summary>
        /// Ignores the closing data itself and only resends the queued REINTENTAR lines, always
        /// returning null. It requires ArchivoConversionMediosPago in addition to the parameters
        /// ReportarVenta needs.
        /// </summary>
        public string ReportarCierreCaja(IArqueoCaja cierre,string parameters,
            List<IMapeoCodigosSistema> listaMapeosMP, List<IMapeoCodigosSistema> listaMapeosRubros, DbConnection sqlConnection)
        {
            if (!Directory.Exists(directorioTrabajoFeplink))
                Directory.CreateDirectory(directorioTrabajoFeplink);

            if (parameters == null)
                parameters = "";

            string nroLocal = "";
            string clave = "";
            string usuario = "";
            string conversionFile = "";


            //Seteo los valores de los Parámetros configurados en la interface, si los hay.
            string[] splitParameters = parameters.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            if (StringUtils.IsNullOrWhiteSpace(parameters))
                throw new BusinessException("No se definieron los parámetros requeridos por la interfaz BraraRen Shopping.\n" + Environment.NewLine +
                    " - NroLocal : número de máximo 4 caracteres." + Environment.NewLine +
                    " - Usuario_WS : nombre de usuario de la sucursal" + Environment.NewLine +
                    " - Password_WS: nombre de usuario de la sucursal" + Environment.NewLine +
                    " - Certificado: ruta completa del Certificado. ej: c:\\milelio_Files\\Extensiones\\Sales\\Feplink.pfx" + Environment.NewLine +
                    " - ArchivoConversionMediosPago : ruta del archivo de conversión de medios de pago (formato C:\\xxx\\xxx.txt)." + Environment.NewLine +
                    "Parámetros separados por ';'");

            foreach (string parameter in splitParameters)
            {
                if (parameter.Contains("NroLocal="))
                    nroLocal = parameter.Replace("NroLocal=", "");
                else if (parameter.Contains("Usuario_WS="))
                    usuario = parameter.Replace("Usuario_WS=", "");
                else if (parameter.Contains("Password_WS="))
                    clave = parameter.Replace("Password_WS=", "");
                else if (parameter.Contains("ArchivoConversionMediosPago="))
                    conversionFile = parameter.Replace("ArchivoConversionMediosPago=", "");
                else if (parameter.Contains("ClaveCertificado="))
                    claveDelCertificado = parameter.Replace("ClaveCertificado=", "");
                else if (parameter.Contains("Certificado="))
                    certPath = parameter.Replace("Certificado=", "");
            }

            if (StringUtils.IsNullOrWhiteSpace(nroLocal) || nroLocal.Length > 4)
                throw new BusinessException("El parámetro NroLocal definido para la interfaz FEPLink no puede ser vacío ni superar los 4 carácteres.");

            if (StringUtils.IsNullOrWhiteSpace(clave))
                throw new BusinessException("El parámetro Password_WS definido para la interfaz FEPLink no puede ser vacío.");

            if (StringUtils.IsNullOrWhiteSpace(usuario))
                throw new BusinessException("El parámetro Usuario_WS definido para la interfaz FEPLink no puede ser vacío.");

            // The conversion file must be set and must exist, even though this method does not
            // read it.
            if (StringUtils.IsNullOrWhiteSpace(conversionFile))
                throw new BusinessException("El parámetro ArchivoConversionMediosPago definido para la interfaz FEPLink no puede ser vacío.");

            if (!File.Exists(conversionFile))
                throw new BusinessException(StringUtils.FormatString("No existe el archivo de conversión de medios de pago definido en el parámetro ArchivoConversionMediosPago ({0}).", conversionFile));

            if (StringUtils.IsNullOrWhiteSpace(certPath))
                throw new BusinessException("El parámetro Certificado definido para la interfaz FEPLink no puede ser vacío.");
            if (!File.Exists(certPath))
                throw new BusinessException(StringUtils.FormatString("No existe el certificado definido en el parámetro Certificado ({0}).", certPath));
            if (StringUtils.IsNullOrWhiteSpace(claveDelCertificado))
                throw new BusinessException("El parámetro ClaveCertificado definido para la interfaz FEPLink no puede ser vacío.");
            //Si se cumpliron las validaciones continua mapeando el Message.



            // ----------------------------------------------------------

            // Primero atiendo los que hay que reintentar enviar
            string filepath = Path.Combine(directorioTrabajoFeplink, "REINTENTAR");
            // All queued lines are read into memory before the file is deleted. Lines that fail
            // again are therefore appended to a fresh REINTENTAR file and are not read a second
            // time in this pass.
            if (File.Exists(filepath))
            {
                var reEnviar = new List<string>();
                using (StreamReader sr = File.OpenText(filepath))
                {
                    string s;
                    while ((s = sr.ReadLine()) != null)
                    {
                        reEnviar.Add(s);
                    }
                }
                // Errors from the delete are swallowed. If the delete fails, the old file stays
                // and new failures are appended to it.
                try { File.Delete(filepath); }
                catch { ; }
                if (reEnviar.Any())
                {
                    foreach (string s in reEnviar)
                    {
                        try
                        {
                            // The response is discarded; success is judged only by whether
                            // SendMessageWebService throws.
                            String retorno = SendMessageWebService(s, usuario, clave, CodeName, EndPointURL);
                        }
                        catch (Exception e)
                        {
                            // A failed line goes back into the queue for the next cash-closing
                            // run.
                            SendFacturaForRetry(s, directorioTrabajoFeplink);
                        }
                    }
                }
            }
            return null;
        }
        #endregion


        /// <summary>
        /// Cancellations are not reported; the method always returns null.
        /// </summary>
        public string ReportarAnulacionFormulario(string serie, long numero, CondicionIVA condIVa, Boolean esDevolucion,
            DateTime fechaAnulacion, string parameters, List<IMapeoCodigosSistema> listaMapeosMP,
            List<IMapeoCodigosSistema> listaMapeosRubros, DbConnection sqlConnection)
        {
            return null;
        }


        /// <summary>
        /// Maps UYU to "P" and USD to "D", and throws for any other currency code.
        /// </summary>
        private string ConvertFromMonedaMilelio(string MileLioMonedaCode)
        {
            if (MileLioMonedaCode == MonedaCod_PesoUruguayo)
                return "P";
            else if (MileLioMonedaCode == MonedaCod_Dolar)
                return "D";
            else
                throw new Exception(StringUtils.FormatString("No se pudo mapear la moneda {0} para enviarla a la interfaz de FEPLink", MileLioMonedaCode));
        }

        /// <summary>
        /// Produces a 13-character field of cents with no separator. For example, 12.5 formats as
        /// "12.50", becomes "1250", and is padded to 13 with '0'. A negative value is padded to 12
        /// and then prefixed with "-", so -3.4 becomes "-" plus "340" padded to 12. Both '.' and
        /// ',' are removed, whichever separator the formatting produces.
        /// </summary>
        private string GetDecimal(decimal value)
        {
            return (value < 0 ? "-" : "") + StringUtils.PadLeftWithNull(StringUtils.FormatString("{0:0.00}", Math.Abs(value)).Replace(".", "").Replace(",", ""), value < 0 ? 12 : 13, '0');
        }


        /// <summary>
        /// Reads the branch's counter, increments it and saves it back, so every call consumes a
        /// number even if the later send fails. For example, a stored "41" returns 42 and saves
        /// "42".
        /// </summary>
        private int GetNextSecuencial(DbConnection connection)
        {
            var sucID = ApplicationHelper.GetLoggedSucursalID().ID;
            String nextNumberStr = ApplicationHelper.GetPropiedadSucursal(SoltaNiaWebParams.INTERFAZ_PROP_PTA_CARRETAS_SECUENCIAL, sucID, null, false, connection);
            if (nextNumberStr == null)
            {
                // With no branch property, the global setting seeds the counter, and "0" is used
                // when that is also missing, so the first number becomes 1. A non-numeric value
                // makes int.Parse throw.
                nextNumberStr = ApplicationHelper.GetConfigDB(SoltaNiaWebParams.INTERFAZ_PTA_CARRETAS_SECUENCIAL, connection) ?? "0";
            }


            int nextNumberInt = int.Parse(nextNumberStr);
            nextNumberInt = nextNumberInt + 1;

            // The new value is always written to the branch property, so the global fallback is
            // read only once per branch.
            ApplicationHelper.SavePropiedadSucursal(SoltaNiaWebParams.INTERFAZ_PROP_PTA_CARRETAS_SECUENCIAL, nextNumberInt.ToString(),
                sucID, null, connection);

            return nextNumberInt;
        }

        /// <summary>
        /// Turns the payment type into a lookup key and returns the value for that key from a
        /// KEY=VALUE conversion file. It returns "00" when no line matches or when anything fails.
        /// </summary>
        private string ConvertTipoMedioPago(TipoMPago tipoMPago, string tipoMedioPagoDesc, string codigoTarjetaCredito,
            string conversionFile)
        {
            StreamReader sr = null;
            try
            {
                string tipoMedioPago = "";

                // Card transfers use the card code, MPIPoint uses the payment description, and
                // types not listed leave the key empty.
                switch (tipoMPago)
                {
                    case TipoMPago.Cheque:
                        tipoMedioPago = "CHEQUE";
                        break;
                    case TipoMPago.Efectivo:
                        tipoMedioPago = "EFECTIVO";
                        break;
                    case TipoMPago.MPIPoint:
                        tipoMedioPago = tipoMedioPagoDesc;
                        break;
                    case TipoMPago.TransfTarjeta:
                        tipoMedioPago = codigoTarjetaCredito;
                        break;
                    case TipoMPago.Transferencia:
                        tipoMedioPago = "TARJETA_FIDELIZACION";
                        break;
                    case TipoMPago.VALE:
                        tipoMedioPago = "VALE";
                        break;
                    default:
                        break;
                }

                // The file is opened again on every lookup. Lines starting with '#' and blank
                // lines are skipped.
                sr = File.OpenText(conversionFile);
                string s;
                while ((s = sr.ReadLine()) != null)
                {
                    if (!s.StartsWith("#") && !StringUtils.IsNullOrWhiteSpace(s))
                    {
                        // Keys are compared case-insensitively, so the line "efectivo=01" returns
                        // "01" for Efectivo. A non-comment line without '=' makes Substring throw,
                        // and the catch turns that into "00".
                        string left = s.Substring(0, s.IndexOf("="));
                        if (left.ToUpper() == tipoMedioPago.ToUpper())
                        {
                            string resultado = s.Substring(s.IndexOf("=") + 1);
                            return resultado;
                        }
                    }
                }
                return "00";
            }
            catch (Exception e)
            {
                return "00";
            }
            finally
            {
                try { if (sr != null) sr.Close(); }
                catch { ; }
            }

        }

        /// <summary>
        /// Builds one payment field as the 13-character amount followed by the converted code. An
        /// empty slot becomes the zero amount from GetDecimal(0) followed by "00".
        /// </summary>
        private string WriteMedioPago(bool empty, TipoMPago tipoMPago, decimal monto, string tipoMedioPagoDesc,
            string codigoTarjetaCredito, string conversionFile)
        {
            string medioPago = "";
            if (!empty)
            {
                medioPago = GetDecimal(monto);
                medioPago += ConvertTipoMedioPago(tipoMPago, tipoMedioPagoDesc, codigoTarjetaCredito, conversionFile);

            }
            else
            {
                medioPago = GetDecimal(0);
                medioPago += "00";
            }

            return medioPago;
        }


        /// <summary>
        /// Appends one data line per call, creating REINTENTAR if it does not exist.
        /// ReportarCierreCaja reads the file line by line, so the data must not contain line
        /// breaks.
        /// </summary>
        private void SendFacturaForRetry(string data, string dirFepLINK)
        {
            using (StreamWriter sw = File.AppendText(Path.Combine(dirFepLINK, "REINTENTAR")))
            {
                sw.WriteLine(data);
            }
        }


        // Hash an input string and return the hash as 
        // a 40 character hexadecimal string. 
        public static string GetSHA1(string str)
        {
            // Create a new instance of the SHA1 object.
            SHA1 sha1Hash = SHA1.Create();
            // Characters outside ASCII are encoded as '?', so different inputs can give the same
            // hash.
            ASCIIEncoding ascii = new ASCIIEncoding();

            // Byte array representation of source string
            byte[] sourceBytes = null;

            // StringBuilder to hold hexadecimal values
            StringBuilder sb = new StringBuilder();

            // Compute and store the hash
            sourceBytes = sha1Hash.ComputeHash(ascii.GetBytes(str));
            
            // And convert it back to String
            for (int i = 0; i < sourceBytes.Length; i++)
                sb.AppendFormat("{0:x2}", sourceBytes[i]);
            return sb.ToString();
        }

        // Return the hash of an input string as a 
        // byte array. 
        public static byte[] GetSHA1Bytes(string str)
        {
            // Get hash object
            SHA1 sha1Hash = SHA1.Create();
            ASCIIEncoding ascii = new ASCIIEncoding();

            // Hash and return 
            return sha1Hash.ComputeHash(ascii.GetBytes(str));
        }

        /// <summary>
        /// Builds a new provider from the given parameters for each call; CryptographicException
        /// propagates to the caller.
        /// </summary>
        public static byte[] RSAEncrypt(byte[] DataToEncrypt, RSAParameters RSAKeyInfo, bool DoOAEPPadding)
        {
            try
            {
                byte[] encryptedData;
                //Create a new instance of RSACryptoServiceProvider.
                using (RSACryptoServiceProvider RSA = new RSACryptoServiceProvider())
                {

                    //Import the RSA Key information. This only needs
                    //toinclude the public key information.
                    RSA.ImportParameters(RSAKeyInfo);

                    //Encrypt the passed byte array and specify OAEP padding.  
                    //OAEP padding is only available on Microsoft Windows XP or
                    //later.  
                    encryptedData = RSA.Encrypt(DataToEncrypt, DoOAEPPadding);
                }
                return encryptedData;
            }
            catch (CryptographicException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// The parameters must include the private key for Decrypt to succeed; failures propagate
        /// as CryptographicException.
        /// </summary>
        public static byte[] RSADecrypt(byte[] DataToDecrypt, RSAParameters RSAKeyInfo, bool DoOAEPPadding)
        {
            try
            {
                byte[] decryptedData;
                //Create a new instance of RSACryptoServiceProvider.
                using (RSACryptoServiceProvider RSA = new RSACryptoServiceProvider())
                {
                    //Import the RSA Key information. This needs
                    //to include the private key information.
                    RSA.ImportParameters(RSAKeyInfo);

                    //Decrypt the passed byte array and specify OAEP padding.  
                    //OAEP padding is only available on Microsoft Windows XP or
                    //later.  
                    decryptedData = RSA.Decrypt(DataToDecrypt, DoOAEPPadding);
                }
                return decryptedData;
            }
            catch (CryptographicException e)
            {
                throw e;
            }
        }
    }
}
