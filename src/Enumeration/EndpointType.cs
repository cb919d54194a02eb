/*
 * Three endpoint kinds, numbered 0, 1 and 2 in declaration order.
 */
namespace MileLio.InterfacesShopping.Enumeration
{
    public enum EndpointType
    {
        DATOS_POR_RUT,
        DATOS_POR_CONTRATO,
        VENTAS_LOCATARIOS
    }
}
