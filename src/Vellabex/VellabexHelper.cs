/*
 * Maps an endpoint kind and a shopping-center code to a fixed service URL. GetEndpointURL picks
 * one of three lookup methods by kind, and each lookup maps the same twelve codes to its own URL.
 * An unknown kind or code yields string.Empty instead of an exception, so callers need to check
 * for an empty result.
 */
using MileLio.InterfacesShopping.Enumeration;

namespace MileLio.InterfacesShopping.Vellabex
{
    /// <summary>
    /// Stateless: each call depends only on its two arguments.
    /// </summary>
    public static class VellabexHelper
    {
        /// <summary>
        /// For example, DATOS_POR_RUT with "MSC" returns the DATOS_POR_RUT URL on that center's
        /// host, while a kind outside the three handled cases leaves the result empty.
        /// </summary>
        public static string GetEndpointURL(EndpointType type, string shoppingCode)
        {
            string url = string.Empty;

            switch (type)
            {
                case EndpointType.DATOS_POR_RUT:
                    url = GetDatosPorRUTEndpoint(shoppingCode);
                    break;

                case EndpointType.DATOS_POR_CONTRATO:
                    url = GetDatosPorContratoEndpoint(shoppingCode);
                    break;

                case EndpointType.VENTAS_LOCATARIOS:
                    url = GetVentasLocatariosEndpoint(shoppingCode);
                    break;
            }


            // The result is never null, since every path leaves either a listed URL or
            // string.Empty.
            return url;
        }

        /// <summary>
        /// The host for each code is the same in all three lookups; only the path differs.
        /// </summary>
        private static string GetDatosPorRUTEndpoint(string shoppingCode)
        {
            string serviceEndpointURL = string.Empty;

            // Codes are matched exactly and case-sensitively, so "msc" or " MSC" return empty, and
            // a null code matches no case and also returns empty.
            switch (shoppingCode)
            {
                case "MSC":
                    serviceEndpointURL = "https://portal.mall-one.example/soap/portal/services/sim/v1.3/wsConsxRUT";
                    break;

                case "PS":
                    serviceEndpointURL = "https://portal.mall-two.example/soap/portal/services/sim/v1.3/wsConsxRUT";
                    break;

                case "NCS":
                    serviceEndpointURL = "https://portal.mall-three.example/soap/portal/services/sim/v1.3/wsConsxRUT";
                    break;

                case "TCS":
                    serviceEndpointURL = "https://portal.mall-four.example/soap/portal/services/sim/v1.3/wsConsxRUT";
                    break;

                case "PZI":
                    serviceEndpointURL = "https://portal.mall-five.example/soap/portal/services/sim/v1.3/wsConsxRUT";
                    break;

                // Codes "03" and "04" share one host and so return identical URLs; the same holds
                // in the other two lookups.
                case "03":
                    serviceEndpointURL = "https://portal.mall-six.example/soap/portal/services/sim/v1.3/wsConsxRUT";
                    break;

                case "04":
                    serviceEndpointURL = "https://portal.mall-six.example/soap/portal/services/sim/v1.3/wsConsxRUT";
                    break;

                case "05":
                    serviceEndpointURL = "https://portal.mall-seven.example/soap/portal/services/sim/v1.3/wsConsxRUT";
                    break;

                case "02":
                    serviceEndpointURL = "https://portal.mall-eight.example/soap/portal/services/sim/v1.3/wsConsxRUT";
                    break;

                case "01":
                    serviceEndpointURL = "https://portal.mall-nine.example/soap/portal/services/sim/v1.3/wsConsxRUT";
                    break;

                // LPS and CU use a different host prefix and path root from the other ten codes.
                case "LPS":
                    serviceEndpointURL = "https://ventas.mall-ten.example/soap/NodumLocales/services/sim/v1.3/wsConsxRUT";
                    break;

                case "CU":
                    serviceEndpointURL = "https://ventas.mall-eleven.example/soap/NodumLocales/services/sim/v1.3/wsConsxRUT";
                    break;
            }

            // Returns string.Empty for any code not listed above.
            return serviceEndpointURL;
        }

        /// <summary>
        /// Differs from the DATOS_POR_RUT lookup only in the final path segment, and lists the same
        /// codes.
        /// </summary>
        private static string GetDatosPorContratoEndpoint(string shoppingCode)
        {
            string serviceEndpointURL = string.Empty;

            // A new center needs a case here and in the other two lookups, or this kind returns
            // empty for it.
            switch (shoppingCode)
            {
                case "MSC":
                    serviceEndpointURL = "https://portal.mall-one.example/soap/portal/services/sim/v1.3/wsConsxCont";
                    break;

                case "PS":
                    serviceEndpointURL = "https://portal.mall-two.example/soap/portal/services/sim/v1.3/wsConsxCont";
                    break;

                case "NCS":
                    serviceEndpointURL = "https://portal.mall-three.example/soap/portal/services/sim/v1.3/wsConsxCont";
                    break;

                case "TCS":
                    serviceEndpointURL = "https://portal.mall-four.example/soap/portal/services/sim/v1.3/wsConsxCont";
                    break;

                case "PZI":
                    serviceEndpointURL = "https://portal.mall-five.example/soap/portal/services/sim/v1.3/wsConsxCont";
                    break;

                case "03":
                    serviceEndpointURL = "https://portal.mall-six.example/soap/portal/services/sim/v1.3/wsConsxCont";
                    break;

                case "04":
                    serviceEndpointURL = "https://portal.mall-six.example/soap/portal/services/sim/v1.3/wsConsxCont";
                    break;

                case "05":
                    serviceEndpointURL = "https://portal.mall-seven.example/soap/portal/services/sim/v1.3/wsConsxCont";
                    break;

                case "02":
                    serviceEndpointURL = "https://portal.mall-eight.example/soap/portal/services/sim/v1.3/wsConsxCont";
                    break;

                case "01":
                    serviceEndpointURL = "https://portal.mall-nine.example/soap/portal/services/sim/v1.3/wsConsxCont";
                    break;

                case "LPS":
                    serviceEndpointURL = "https://ventas.mall-ten.example/soap/NodumLocales/services/sim/v1.3/wsConsxCont";
                    break;

                case "CU":
                    serviceEndpointURL = "https://ventas.mall-eleven.example/soap/NodumLocales/services/sim/v1.3/wsConsxCont";
                    break;

            }

            return serviceEndpointURL;
        }

        /// <summary>
        /// Unlike the other two lookups, these URLs use a different folder in the path and end with
        /// a fixed query parameter.
        /// </summary>
        private static string GetVentasLocatariosEndpoint(string shoppingCode)
        {
            string serviceEndpointURL = string.Empty;

            // As in the other lookups, matching is exact and case-sensitive, and a null code
            // returns empty.
            switch (shoppingCode)
            {
                case "MSC":
                    serviceEndpointURL = "https://portal.mall-one.example/soap/portal/services/forms/v1.3/wsDeclaVtas?vista=RESP";
                    break;

                case "PS":
                    serviceEndpointURL = "https://portal.mall-two.example/soap/portal/services/forms/v1.3/wsDeclaVtas?vista=RESP";
                    break;

                case "NCS":
                    serviceEndpointURL = "https://portal.mall-three.example/soap/portal/services/forms/v1.3/wsDeclaVtas?vista=RESP";
                    break;

                case "TCS":
                    serviceEndpointURL = "https://portal.mall-four.example/soap/portal/services/forms/v1.3/wsDeclaVtas?vista=RESP";
                    break;

                case "PZI":
                    serviceEndpointURL = "https://portal.mall-five.example/soap/portal/services/forms/v1.3/wsDeclaVtas?vista=RESP";
                    break;

                case "03":
                    serviceEndpointURL = "https://portal.mall-six.example/soap/portal/services/forms/v1.3/wsDeclaVtas?vista=RESP";
                    break;

                case "04":
                    serviceEndpointURL = "https://portal.mall-six.example/soap/portal/services/forms/v1.3/wsDeclaVtas?vista=RESP";
                    break;

                case "05":
                    serviceEndpointURL = "https://portal.mall-seven.example/soap/portal/services/forms/v1.3/wsDeclaVtas?vista=RESP";
                    break;

                case "02":
                    serviceEndpointURL = "https://portal.mall-eight.example/soap/portal/services/forms/v1.3/wsDeclaVtas?vista=RESP";
                    break;

                case "01":
                    serviceEndpointURL = "https://portal.mall-nine.example/soap/portal/services/forms/v1.3/wsDeclaVtas?vista=RESP";
                    break;

                // LPS and CU again use their own host prefix and path root.
                case "LPS":
                    serviceEndpointURL = "https://ventas.mall-ten.example/soap/NodumLocales/services/forms/v1.3/wsDeclaVtas?vista=RESP";
                    break;

                case "CU":
                    serviceEndpointURL = "https://ventas.mall-eleven.example/soap/NodumLocales/services/forms/v1.3/wsDeclaVtas?vista=RESP";
                    break;

            }

            // Empty for unknown codes, like the other two lookups.
            return serviceEndpointURL;
        }
    }
}
