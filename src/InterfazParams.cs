/*
 * Parses the shared interface parameters and holds them together with the invoice, the connection
 * and the sequence setup that interfaces use. The constructor splits the string on "|;|", reads
 * known KEY=VALUE entries, and throws a business error when required values are missing.
 * GetNextSecuencial then either draws a new sequence number or reuses the one from the invoice's
 * earlier interface response. It depends on Factura and Connection, which only the parameterized
 * constructor sets.
 */
using MileLio.Commons.Interfaces;
using MileLio.Commons.Utils;
using MileLio.InterfacesShopping.Utils;
using MileLio.InterfacesShopping.Utils.Extensions;
using System;
using System.Data.Common;
using System.Xml.Serialization;

namespace MileLio.InterfacesShopping
{
    public class InterfazParams
    {
        public string Usuario { get; set; }

        public string Password { get; set; }

        public string CodigoShopping { get; set; }

        public Int32 NumeroContrato { get; set; }

        public string TituloMail { get; set; }

        public string RubroPorDefecto { get; set; }

        public bool IsRubroPorDefecto { get; set; }

        public int SecuencialInitialValue { get; set; }

        public Secuencial Secuencial { get; set; }

        public string RUT { get; set; }

        public IFactura Factura { get; set; }
        public DbConnection Connection { get; set; }
        public string PropSucursalSecuencial { get; set; }
        public string PropSecuencial { get; set; }

        /// <summary>
        /// Debug stays off unless a parameter contains ISDEBUG=TRUE or LOGDEBUG=TRUE in upper case.
        /// </summary>
        public Boolean IsDebug { get; set; } = false;

        public InterfazParams()
        {
        }

        /// <summary>
        /// The property names propSucursalSecuencial and propSecuencial are kept for
        /// GetNextSecuencial. They select where the counter is stored per branch and globally.
        /// </summary>
        public InterfazParams(string parameters, IFactura factura, DbConnection connection, string propSucursalSecuencial, string propSecuencial)
        {
            LogHelper.LogInterfaceMessage("INFO: Obteniendo parámetros comunes.");

            var msgError = string.Empty;

            // The separator is the three-character "|;|", so a plain ';' inside a value does not
            // split it.
            var parameterList = parameters?.Split(new[] { "|;|" }, StringSplitOptions.RemoveEmptyEntries);
            //PasSWorks-41908 //Errores en la interfaz de SoltaNia
            if (StringUtils.IsNullOrWhiteSpace(parameters))
            {
                msgError = "No se definieron los parámetros requeridos por la interfaz" + Environment.NewLine +
                    " - Rubro : código de Rubro por defecto en Ventas." + Environment.NewLine +
                    " - DRubro : Rubro por Defecto se utiliza en todas las ventas." + Environment.NewLine +
                    " - Usuario_WS : nombre de usuario de la sucursal" + Environment.NewLine +
                    " - Password_WS: password de la sucursal" + Environment.NewLine +
                    " - Cod_Shopping: código del Shopping" + Environment.NewLine +
                    "Parámetros separados por ';'";
                InterfazUtils.ThrowBusinessException(msgError);
            }

            // Rubro=, DRubro= and Secuencial= use StartsWith, so "DRubro=true" is not read as a
            // Rubro. The other keys use Contains. Bad boolean or integer values make bool.Parse or
            // int.Parse throw.
            foreach (var parameter in parameterList)
            {
                //PasSWorks-41684 // PasSWorks-41986
                if (parameter.Contains("Usuario_WS="))
                    Usuario = parameter.Replace("Usuario_WS=", "");
                else if (parameter.Contains("Password_WS="))
                    Password = parameter.Replace("Password_WS=", "");
                else if (parameter.Contains("RUT="))
                    RUT = parameter.Replace("RUT=", "");
                else if (parameter.StartsWith("Rubro="))
                    RubroPorDefecto = parameter.Replace("Rubro=", "");
                else if (parameter.StartsWith("DRubro="))
                    IsRubroPorDefecto = bool.Parse(parameter.Replace("DRubro=", ""));
                else if (parameter.StartsWith("Secuencial="))
                    SecuencialInitialValue = int.Parse(parameter.Replace("Secuencial=", ""));
                else if (parameter.Contains("NRO_CONTRATO="))
                    ApplicationHelper.NroContratoInterfaz = NumeroContrato = int.Parse(parameter.Replace("NRO_CONTRATO=", ""));
                else if (parameter.Contains("ISDEBUG=TRUE") || parameter.Contains("LOGDEBUG=TRUE"))
                    IsDebug = true;
            }

            // Each failed check overwrites msgError, so only the last one is reported. With
            // everything missing, the error names Rubro.
            if (StringUtils.IsNullOrWhiteSpace(Password))
                msgError = "El parámetro Password_WS definido para la interfaz no puede ser vacío.";
            if (StringUtils.IsNullOrWhiteSpace(Usuario))
                msgError = "El parámetro Usuario_WS definido para la interfaz no puede ser vacío.";
            if (StringUtils.IsNullOrWhiteSpace(RubroPorDefecto))
                msgError = "El parámetro Rubro definido para la interfaz no puede ser vacío.";

            if (!StringUtils.IsNullOrWhiteSpace(msgError))
                InterfazUtils.ThrowBusinessException(msgError);

            Factura = factura;
            Connection = connection;
            PropSucursalSecuencial = propSucursalSecuencial;
            PropSecuencial = propSecuencial;
            LogHelper.LogInterfaceMessage("INFO: Parámetros comunes obtenidos correctamente.");
        }

        /// <summary>
        /// When the invoice asks for a new number, a fresh Secuencial advances the stored counter,
        /// and SecuencialInitialValue is passed for the starting value. Otherwise the sequence from
        /// the invoice's earlier interface response is reused, so resending the invoice keeps its
        /// number.
        /// </summary>
        public void GetNextSecuencial(bool isRollback = false)
        {
            if (Factura.GetNewSecuencial())
                (Secuencial = new Secuencial(true)).GetNextSecuencial(Connection, PropSucursalSecuencial, PropSecuencial, SecuencialInitialValue, isRollback);
            else
                Secuencial = new Secuencial(Factura.GetInterfazResponse().Secuencial);
        }
    }
}
