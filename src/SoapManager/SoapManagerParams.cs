using MileLio.InterfacesShopping.Utils;

namespace MileLio.InterfacesShopping.SoapManager
{
    /// <summary>
    /// What the soap managers need of the interface parameters, filled by MgrAutoMapper: the
    /// members take the names of VellabexParams and BraraRenParams, RCodigoShopping that of the
    /// chosen contract.
    /// </summary>
    public class SoapManagerParams
    {
        public string RUT { get; set; }
        public string CodigoShopping { get; set; }
        public string RCodigoShopping { get; set; }
        public string CodigoEmpresa { get; set; }
        public int NumeroContrato { get; set; }
        public Secuencial Secuencial { get; set; }
    }
}
