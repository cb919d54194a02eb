/*
 * Binds the shared FEPLink sale reporting in InterfazFEPLink to one endpoint address and one
 * CodeName. SendMessageWebService compares that CodeName to choose which generated SOAP client
 * makes the call.
 */
using System;
using System.Data.Common;
using MileLio.Commons.Exceptions;
using MileLio.Commons.Interfaces;
using MileLio.Commons.Properties;
using MileLio.Commons.Utils;
using MileLio.InterfacesShopping.Utils;


namespace MileLio.InterfacesShopping
{
    public class InterfazElleVexWeb : InterfazFEPLink, IShopping
    {
        public override string EndPointURL
        {
            get
            {
                return InterfazUtils.GetServiceUrl("http://203.0.113.6:8083/awsventascertificadas.aspx?wsdl");
            }
        }

        public override String CodeName
        {
            get { return ParametrosValues.EXEC_PROG_AFTER_FACTURA_ElleVexWEB; }
        }
    }
}
