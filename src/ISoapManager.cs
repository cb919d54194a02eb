/*
 * Declares the contract for building the SOAP request texts sent to the shopping services: a
 * lookup by RUT and shop, a contract lookup, and a sales declaration built from an invoice with
 * either of two parameter shapes.
 */
using MileLio.Commons.Interfaces;
using System.Collections.Generic;

namespace MileLio.InterfacesShopping
{
    public interface ISoapManager
    {
        string GetWSConsxRUTBody(string rutEmpresa, string shopCode);
        string GetWSConsxCont(string rutEmpresa, string codEmpresa, string nroContrato, string codShopping);
        string GetWSDeclaVtasBody(IFactura factura,
            VellabexParams interfaceParams,
            List<IMapeoCodigosSistema> listaMapeosMP,
            List<IMapeoCodigosSistema> listaMapeosRubros);
        string GetWSDeclaVtasBody(IFactura factura,
            BraraRenParams interfaceParams,
            List<IMapeoCodigosSistema> listaMapeosMP,
            List<IMapeoCodigosSistema> listaMapeosRubros);
    }
}
