/*
 * Builds SOAP request bodies as strings for three calls: contracts by RUT and shop code, contract
 * data, and the sales declaration for one invoice. The declaration call also takes the SOAP and
 * interface parameters and two code-mapping lists.
 */
using MileLio.Commons.Interfaces;
using System.Collections.Generic;

namespace MileLio.InterfacesShopping.SoapManager
{
    public interface ISoapManager
    {
        string GetWSConsxRUTBody(string rutEmpresa, string shopCode);
        string GetWSConsxCont(string rutEmpresa, string codEmpresa, string nroContrato, string codShopping);
        string GetWSDeclaVtasBody(IFactura factura, SoapManagerParams soapManagerParams, InterfazParams interfazParams, List<IMapeoCodigosSistema> listaMapeosMP, List<IMapeoCodigosSistema> listaMapeosRubros);
    }
}
