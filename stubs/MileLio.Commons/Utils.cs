// Stand-in for the MileLio host: its string, log and application helpers, as the plug-in uses them.
// Branch properties and DB settings live in MileLio.Settings.txt (name=value lines) in the working
// folder instead of the host's database; the contract and rubro caches live in memory.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace MileLio.Commons.Utils
{
    public static class StringUtils
    {
        public static bool IsNullOrWhiteSpace(string value) => string.IsNullOrWhiteSpace(value);

        public static string FormatString(string format, params object[] args) => string.Format(format, args);

        public static string PadLeftWithNull(string value, int length, char paddingChar) => (value ?? "").PadLeft(length, paddingChar);

        public static string PadRightWithNull(string value, int length, char paddingChar) => (value ?? "").PadRight(length, paddingChar);

        public static string LimitMaxLength(string value, int maxLength, bool nullAsEmpty)
        {
            if (value == null)
                return nullAsEmpty ? "" : null;
            return value.Length > maxLength ? value.Substring(0, maxLength) : value;
        }

        /// <summary>
        /// Drops accents and turns any other character outside ASCII into '?'.
        /// </summary>
        public static string ToUniversalCharacters(string value)
        {
            var result = new StringBuilder();
            foreach (char c in (value ?? "").Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    result.Append(c < 128 ? c : '?');
            }
            return result.ToString();
        }

        public static bool EqualsIgnoreCaseTrimmed(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

        public static string QuitSpaces_Dots_Dash(string value) => (value ?? "").Replace(" ", "").Replace(".", "").Replace("-", "");
    }

    public static class EnumerableExtensions
    {
        public static TResult MaxIfAny<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector)
            => source.Any() ? source.Max(selector) : default(TResult);

        public static decimal SumIfAny<TSource>(this IEnumerable<TSource> source, Func<TSource, decimal> selector)
            => source.Any() ? source.Sum(selector) : 0;
    }

    public static class LogHelper
    {
        private static readonly object fileLock = new object();

        public static void LogInterfaceMessage(string message) => Write(message);

        public static void LogInterfaceException(Exception ex, string message) => Write(message + Environment.NewLine + ex);

        private static void Write(string text)
        {
            lock (fileLock)
                File.AppendAllText(Path.Combine(Environment.CurrentDirectory, "MileLio.Interfaz.log"), $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {text}{Environment.NewLine}");
        }
    }

    public class SucursalID
    {
        public long ID { get; set; }
    }

    public static class ApplicationHelper
    {
        private static readonly object fileLock = new object();

        public static int? NroContratoInterfaz { get; set; }
        public static string CodEmpresaInterfaz { get; set; }
        public static string[] RubrosInterfaz { get; set; }

        private static string SettingsPath => Path.Combine(Environment.CurrentDirectory, "MileLio.Settings.txt");

        /// <summary>
        /// The stand-in has a single branch, number 1.
        /// </summary>
        public static SucursalID GetLoggedSucursalID() => new SucursalID { ID = 1 };

        public static string GetPropiedadSucursal(string nombre, long? sucursalID, long? posID, bool useCache, DbConnection connection)
            => Read(PropiedadKey(nombre, sucursalID, posID));

        public static void SavePropiedadSucursal(string nombre, string valor, long? sucursalID, long? posID, DbConnection connection)
        {
            lock (fileLock)
            {
                string key = PropiedadKey(nombre, sucursalID, posID);
                var lines = File.Exists(SettingsPath) ? File.ReadAllLines(SettingsPath).Where(l => !l.StartsWith(key + "=")).ToList() : new List<string>();
                lines.Add(key + "=" + valor);
                File.WriteAllLines(SettingsPath, lines);
            }
        }

        public static string GetConfigDB(string nombre, DbConnection connection) => Read(nombre);

        private static string PropiedadKey(string nombre, long? sucursalID, long? posID) => $"SUCURSAL{sucursalID}/POS{posID}/{nombre}";

        private static string Read(string key)
        {
            lock (fileLock)
            {
                if (!File.Exists(SettingsPath))
                    return null;
                string line = File.ReadAllLines(SettingsPath).LastOrDefault(l => l.StartsWith(key + "="));
                return line?.Substring(key.Length + 1);
            }
        }
    }
}

namespace MileLio.Commons.Extensions
{
    /// <summary>
    /// The host's own extension methods; the plug-in imports the namespace but calls none of them.
    /// </summary>
    public static class HostExtensions
    {
    }
}

namespace MileLio.Commons
{
    public static class ErrorReporter
    {
        /// <summary>
        /// The host shows and mails the report; the stand-in writes it to the log.
        /// </summary>
        public static void ReportError(string message, string title) => Utils.LogHelper.LogInterfaceMessage(title + ": " + message);
    }
}

namespace MileLio.Commons.Properties
{
    /// <summary>
    /// The host's setting values that name the program to run after each factura.
    /// </summary>
    public static class ParametrosValues
    {
        public const string EXEC_PROG_AFTER_FACTURA_Vellabex = "Vellabex";
        public const string EXEC_PROG_AFTER_FACTURA_BraraRenShoppingWEB = "BraraRenShoppingWEB";
        public const string EXEC_PROG_AFTER_FACTURA_ElleVexWEB = "ElleVexWEB";
        public const string EXEC_PROG_AFTER_FACTURA_SoltaNiaWEB = "SoltaNiaWEB";
        public const string EXEC_PROG_AFTER_FACTURA_PuntaShoppingPlus = "PuntaShoppingPlus";
        public const string EXEC_PROG_AFTER_FACTURA_NuevoCentroArg = "NuevoCentroArg";
    }
}
