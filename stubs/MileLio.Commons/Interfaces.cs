// Stand-in for the MileLio host: the contracts between the host and its shopping plug-ins.
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace MileLio.Commons.Interfaces
{
    public interface IExtension
    {
        string CodeName { get; }
    }

    public interface IShopping
    {
        string CodeName { get; }
        bool ImprimirResultadoEnFactura { get; }
        string ReportarVenta(IFactura factura, bool isRollbackFactura, string parameters, List<IMapeoCodigosSistema> listaMapeosMP, List<IMapeoCodigosSistema> listaMapeosRubros, DbConnection sqlConnection);
        string ReportarCierreCaja(IArqueoCaja arqueo, string parameters, List<IMapeoCodigosSistema> listaMapeosMP, List<IMapeoCodigosSistema> listaMapeosRubros, DbConnection sqlConnection);
        string ReportarAnulacionFormulario(string serie, long numero, CondicionIVA condIVa, bool esDevolucion, DateTime fechaAnulacion, string parameters, List<IMapeoCodigosSistema> listaMapeosMP, List<IMapeoCodigosSistema> listaMapeosRubros, DbConnection sqlConnection);
    }

    public interface IFactura
    {
        long Referencia { get; }
        DateTime FechaDocumento { get; }
        decimal TotalFinalIVAIncl { get; }
        decimal TotalNeto { get; }
        decimal TotalImpuestos { get; }
        ModoTipoDocumento TipoDocumentoModo { get; }
        bool TipoDocumentoEsDevolucion { get; }
        decimal ValorCotizacion { get; }
        decimal? CotizacionUSD { get; }
        long NumeroInterno { get; }
        string SerieInterna { get; }
        string MonedaCodigo { get; }
        List<IFacturaMedioPago> IFacturaMediosPagoSinVales { get; }
        List<IFacturaLinea> LineasReales { get; }
        string CanalVentaNombre { get; }
        string SucursalNombre { get; }
        string SucursalVentaNombre { get; }
        int POSNumero { get; }
        string NumRegImpositivo { get; }
        string NroRegImpositivoSucursal { get; }
        int TipoDocCFE { get; }
        string ClienteString { get; }
        string ClienteNroDocumento { get; }
        /// <summary>
        /// What the interface returned when this factura was reported before; empty if never.
        /// </summary>
        string ResultadoInterfaz { get; }
    }

    public interface IFacturaMedioPago
    {
        TipoMPago TipoMPago { get; }
        decimal Monto { get; }
        decimal ValorCotizacion { get; }
        bool EsTarjetaCredito { get; }
        string TarjetaCreditoCodigo { get; }
        int TarjetaCreditoCuotas { get; }
        string NumeroTicket { get; }
        string TipoMedioPagoCodigo { get; }
        string Descripcion { get; }
    }

    public interface IFacturaLinea
    {
        decimal Cantidad { get; }
        string TextoLinea { get; }
        decimal TotalLinea { get; }
        decimal Impuesto { get; }
        string RubroCodigo { get; }
    }

    public interface IMapeoCodigosSistema
    {
        string CodigoMileLio { get; }
        string CodigoExterno { get; }
        string DescripcionExterna { get; }
    }

    public interface IArqueoCaja
    {
    }

    public enum CondicionIVA
    {
    }

    public enum TipoMPago
    {
        Cheque,
        Efectivo,
        MPIPoint,
        TransfTarjeta,
        Transferencia,
        VALE,
        Vale,
        TarjetaCredito,
        TarjetasCredito,
        TarjetaDebito,
        NotaCredito,
        NotaCreditoSup,
        Variedad,
        ConNotaCredito,
        Contado
    }

    public enum ModoTipoDocumento
    {
        EFactura,
        EeTicket,
        eRemito,
        Cfe_contingencia,
        TradicionalClasico
    }
}
