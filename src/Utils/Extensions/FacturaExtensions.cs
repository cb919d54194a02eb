using MileLio.Commons.Interfaces;
using MileLio.Commons.Utils;
using System;
using System.Linq;

namespace MileLio.InterfacesShopping.Utils.Extensions
{
    public static class FacturaExtensions
    {
        /// <summary>
        /// A factura not reported yet takes a new sequence number; one already reported keeps the
        /// number of that report.
        /// </summary>
        public static bool GetNewSecuencial(this IFactura factura)
        {
            return factura.GetInterfazResponse().Secuencial <= 0;
        }

        /// <summary>
        /// The reply of the earlier report of this factura, as "secuencial | intervención".
        /// </summary>
        public static InterfazResponse GetInterfazResponse(this IFactura factura)
        {
            return new InterfazResponse(factura.ResultadoInterfaz);
        }

        /// <summary>
        /// CFE type by document mode: e-Factura 101/111 and e-Ticket 201/211 without or with the
        /// customer's RUT, e-Remito 121, contingency 221; a return takes the next code. Documents
        /// that are not electronic give 0.
        /// </summary>
        public static int GetTipoCFE(this IFactura factura)
        {
            int devolucion = factura.TipoDocumentoEsDevolucion ? 1 : 0;
            bool conRUT = !string.IsNullOrEmpty(factura.NumRegImpositivo);
            switch (factura.TipoDocumentoModo)
            {
                case ModoTipoDocumento.EFactura:
                    return (conRUT ? 111 : 101) + devolucion;
                case ModoTipoDocumento.EeTicket:
                    return (conRUT ? 211 : 201) + devolucion;
                case ModoTipoDocumento.eRemito:
                    return 121 + devolucion;
                case ModoTipoDocumento.Cfe_contingencia:
                    return 221 + devolucion;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The most instalments among the credit card payments, else 1.
        /// </summary>
        public static int GetNumeroCuotas(this IFactura factura)
        {
            return Math.Max(1, factura.IFacturaMediosPagoSinVales.Where(x => x.EsTarjetaCredito).MaxIfAny(x => x.TarjetaCreditoCuotas));
        }
    }
}
