using MileLio.InterfacesShopping.Enumeration;

namespace MileLio.InterfacesShopping.BraraRenWeb
{
    /// <summary>
    /// The BraraRen portal address for each endpoint type. An unknown endpoint type returns an
    /// empty string, which SoapRequestHelper rejects.
    /// </summary>
    public static class BraraRenWebHelper
    {
        public static string GetEndpointURL(EndpointType type)
        {
            string url = string.Empty;

            switch (type)
            {
                case EndpointType.DATOS_POR_RUT:
                    url = "https://portal.brararen.example/soap/portal/services/sim/v1.3/wsConsxRUT";
                    break;

                case EndpointType.DATOS_POR_CONTRATO:
                    url = "https://portal.brararen.example/soap/portal/services/sim/v1.3/wsConsxCont";
                    break;

                case EndpointType.VENTAS_LOCATARIOS:
                    url = "https://portal.brararen.example/soap/portal/services/forms/v1.3/wsDeclaVtas?vista=RESP";
                    break;
            }

            return url;
        }
    }
}
