/*
 * Splits a net amount for one category across cash, credit and debit. The first constructor takes
 * the category's share of the total quantity and applies it to the net amount. It then divides the
 * result by each method's share of the three methods' sum; the second constructor stores given
 * amounts.
 */
using System.Collections.Generic;

namespace MileLio.InterfacesShopping.Vellabex
{
    internal class MontoPorRubro
    {
        public decimal MontoContado { get; private set; }
        public decimal MontoCredito { get; private set; }
        public decimal MontoDebito { get; private set; }

        public MontoPorRubro(KeyValuePair<string, double> cantidadPorRubro, decimal cantContado,
            decimal cantCredito, decimal cantDebito, decimal montoSinImpuestosML, decimal cantidadPorRubroTotal)
        {
            decimal montoTotal = cantContado + cantCredito + cantDebito;
            // Example: a quantity of 3 out of 12 is 25%, so a net 1000 gives 250; with 60 cash, 40
            // credit and 0 debit, cash is 150, credit 100 and debit 0. A zero
            // cantidadPorRubroTotal throws DivideByZeroException.
            decimal montoTotalPorcentual = (decimal)cantidadPorRubro.Value * 100 / cantidadPorRubroTotal;
            decimal montoRubroSinIva = montoSinImpuestosML * montoTotalPorcentual / 100;

            MontoContado = cantContado > 0 ? montoRubroSinIva * ((cantContado * 100) / montoTotal) / 100 : 0;
            MontoCredito = cantCredito > 0 ? montoRubroSinIva * ((cantCredito * 100) / montoTotal) / 100 : 0;
            MontoDebito = cantDebito > 0 ? montoRubroSinIva * ((cantDebito * 100) / montoTotal) / 100 : 0;
        }

        public MontoPorRubro(decimal montoContado, decimal montoCredito, decimal montoDebito)
        {
            MontoContado = montoContado;
            MontoCredito = montoCredito;
            MontoDebito = montoDebito;
        }
    }
}
