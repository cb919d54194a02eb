/*
 * Data shapes serialized to and from JSON for the Punta Shopping sales service. PSVentas is the
 * sale that PostVenta sends, with nested rubro and payment lines, and PSRespuesta is the reply
 * read back from it. Every amount and code is text, formatted by the caller.
 */
using System;
using System.Collections.Generic;

namespace MileLio.InterfacesShopping
{
    public class PSVentas
    {
        public string local { get; set; }
        public string local_fisico { get; set; }
        public string tipo { get; set; }
        public string signo { get; set; }
        public string pos { get; set; }
        public string codigo_cliente { get; set; }
        public string moneda { get; set; }
        public string total { get; set; }
        public string iva { get; set; }
        public string codigo_cfe { get; set; }
        public string serie { get; set; }
        public string numero { get; set; }
        public string fecha { get; set; }
        public string hora { get; set; }
        public List<PSRubro> rubros { get; set; }
        public List<PSMedioPago> medios_pago { get; set; }

        /// <summary>
        /// Starts both lists empty so ReportarVenta can add lines without null checks.
        /// </summary>
        public PSVentas()
        {
            this.rubros = new List<PSRubro>();
            this.medios_pago = new List<PSMedioPago>();
        }
    }

    public class PSRubro
    {
        public string iva_rubro { get; set; }
        public string codigo_rubro { get; set; }
        public string importe_rubro { get; set; }
    }

    public class PSMedioPago
    {
        public string numero_medio_pago { get; set; }
        public string serie_medio_pago { get; set; }
        public string codigo_medio_pago { get; set; }
        public string importe_medio_pago { get; set; }
        public string numero_pagos { get; set; }
    }

    public class PSRespuesta
    {
        /// <summary>
        /// ReportarVenta returns this id as its result string.
        /// </summary>
        public Int32 id { get; set; }
        public string Error { get; set; }
    }
}
