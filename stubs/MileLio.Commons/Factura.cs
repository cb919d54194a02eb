// Stand-in for the MileLio host: plain sale, payment, line and mapping records that the host fills
// from its database; the example program fills them from a JSON file.
using System;
using System.Collections.Generic;
using System.Linq;
using MileLio.Commons.Interfaces;

namespace MileLio.Commons
{
    public class Factura : IFactura
    {
        public long Referencia { get; set; }
        public DateTime FechaDocumento { get; set; }
        public decimal TotalFinalIVAIncl { get; set; }
        public decimal TotalNeto { get; set; }
        public decimal TotalImpuestos { get; set; }
        public ModoTipoDocumento TipoDocumentoModo { get; set; }
        public bool TipoDocumentoEsDevolucion { get; set; }
        public decimal ValorCotizacion { get; set; } = 1;
        public decimal? CotizacionUSD { get; set; }
        public long NumeroInterno { get; set; }
        public string SerieInterna { get; set; }
        public string MonedaCodigo { get; set; }
        public List<FacturaMedioPago> MediosPago { get; set; } = new List<FacturaMedioPago>();
        public List<FacturaLinea> Lineas { get; set; } = new List<FacturaLinea>();
        public string CanalVentaNombre { get; set; }
        public string SucursalNombre { get; set; }
        public string SucursalVentaNombre { get; set; }
        public int POSNumero { get; set; }
        public string NumRegImpositivo { get; set; }
        public string NroRegImpositivoSucursal { get; set; }
        public int TipoDocCFE { get; set; }
        public string ClienteString { get; set; }
        public string ClienteNroDocumento { get; set; }
        public string ResultadoInterfaz { get; set; }

        List<IFacturaMedioPago> IFactura.IFacturaMediosPagoSinVales => MediosPago.Cast<IFacturaMedioPago>().ToList();
        List<IFacturaLinea> IFactura.LineasReales => Lineas.Cast<IFacturaLinea>().ToList();
    }

    public class FacturaMedioPago : IFacturaMedioPago
    {
        public TipoMPago TipoMPago { get; set; }
        public decimal Monto { get; set; }
        public decimal ValorCotizacion { get; set; } = 1;
        public bool EsTarjetaCredito { get; set; }
        public string TarjetaCreditoCodigo { get; set; }
        public int TarjetaCreditoCuotas { get; set; }
        public string NumeroTicket { get; set; }
        public string TipoMedioPagoCodigo { get; set; }
        public string Descripcion { get; set; }
    }

    public class FacturaLinea : IFacturaLinea
    {
        public decimal Cantidad { get; set; }
        public string TextoLinea { get; set; }
        public decimal TotalLinea { get; set; }
        public decimal Impuesto { get; set; }
        public string RubroCodigo { get; set; }
    }

    public class MapeoCodigosSistema : IMapeoCodigosSistema
    {
        public string CodigoMileLio { get; set; }
        public string CodigoExterno { get; set; }
        public string DescripcionExterna { get; set; }
    }
}
