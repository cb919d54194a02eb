/*
 * Holds the credentials, endpoint choice, shop code and request body for one SOAP call, and
 * resolves the target URL as soon as it is constructed. The address source depends on which
 * interface is named, and the result then passes through InterfazUtils.GetServiceUrl. If nothing
 * usable comes out, construction fails with a BusinessException.
 */
using MileLio.Commons.Exceptions;
using MileLio.Commons.Properties;
using MileLio.InterfacesShopping.Enumeration;
using MileLio.InterfacesShopping.Vellabex;
using MileLio.InterfacesShopping.BraraRenWeb;
using MileLio.InterfacesShopping.Utils;

namespace MileLio.InterfacesShopping
{
    class SoapRequestHelper
    {
        public string WSUser { get; set; }
        public string WSPassword { get; set; }
        public EndpointType Endpoint { get; set; }
        public string CodigoShopping { get; set; }
        public string Url { get; set; }
        public string RequestBody { get; set; }
        public string InterfazName { get; set; }

        public SoapRequestHelper(string wsUser, string wsPassword, EndpointType endpoint, string codigoShopping, string requestBody, string interfazName)
        {
            this.WSUser = wsUser;
            this.WSPassword = wsPassword;
            this.Endpoint = endpoint;
            this.CodigoShopping = codigoShopping;
            this.RequestBody = requestBody;
            this.InterfazName = interfazName;
            // Runs last because it reads the properties set above; changing Endpoint or
            // CodigoShopping afterwards does not recompute Url.
            GetUrl();
        }

        private void GetUrl()
        {
            // Only the Vellabex interface picks its address by shop code; the BraraRen one uses the
            // endpoint type alone.
            if (InterfazName == ParametrosValues.EXEC_PROG_AFTER_FACTURA_Vellabex)
                Url = VellabexHelper.GetEndpointURL(Endpoint, CodigoShopping);
            else if (InterfazName == ParametrosValues.EXEC_PROG_AFTER_FACTURA_BraraRenShoppingWEB)
                Url = BraraRenWebHelper.GetEndpointURL(Endpoint);
            Url = InterfazUtils.GetServiceUrl(Url);

            // An interface name that matches neither branch leaves Url null going into
            // GetServiceUrl, and a blank result stops construction with the endpoint and shop in
            // the message.
            if (string.IsNullOrWhiteSpace(Url))
                throw new BusinessException(string.Format("No se encontro el endpoint para el WS:{0} | SHOP: {1}", Endpoint, CodigoShopping), ExceptionType.EXEC_MDP_SOAP_INVALID_ENDPOINT_URL);

        }

    }
}
