/*
 * Builds SOAP 1.1 request strings for the Nodum lookup services, posts them over HTTP with basic
 * authentication, and reads element text out of XML replies. Body builders nest GetXmlTag pieces
 * inside GetSoapEnvelope, so only leaf values are escaped while the surrounding markup is written
 * literally. ExecuteSoapCall takes its URL, credentials and finished body from a
 * SoapRequestHelper. Each of the three reply readers parses the whole reply string again, and
 * LoadXml throws on malformed text.
 */
using RestSharp;
using RestSharp.Authenticators;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Xml;

namespace MileLio.InterfacesShopping
{
    public class SoapManagerUtils
    {
        internal const string NS_WS_CONSXRUT = "http://nodum.com.uy/soap/schemas/sim/v1.3/wsConsxRUT";
        internal const string NS_WS_CONSXCONT = "http://nodum.com.uy/soap/schemas/sim/v1.3/wsConsxCont";
        internal const string NS_WS_DECLAVTAS = "http://nodum.com.uy/soap/schemas/forms/v1.3/wsDeclaVtas/RESP";

        /// <summary>
        /// A SOAP 1.1 request whose body holds the operation element, in the service namespace,
        /// around the given content.
        /// </summary>
        internal static string GetSoapEnvelope(string serviceNamespace, string operation, string content)
        {
            // The operation and namespace go in unescaped and content is inserted as is, so
            // content must already be well-formed XML built from GetXmlTag pieces.
            return "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\"><soapenv:Header/><soapenv:Body>"
                + string.Format("<{0} xmlns=\"{1}\">{2}</{0}>", operation, serviceNamespace, content)
                + "</soapenv:Body></soapenv:Envelope>";
        }

        /// <summary>
        /// The lookup by RUT of the Nodum services: every contract of the RUT.
        /// </summary>
        internal static string GetWSConsxRUTBody(string rutEmpresa)
        {
            return GetSoapEnvelope(NS_WS_CONSXRUT, "simular", "<wsConsxRUT><General><Cab>" + GetXmlTag("NumeroRUT", rutEmpresa) + "</Cab></General></wsConsxRUT>");
        }

        /// <summary>
        /// The lookup of one contract of the Nodum services, named by the shop (codigoTag
        /// CodigoShopping) or by the company (CodigoEmpresa) and its number.
        /// </summary>
        internal static string GetWSConsxContBody(string rutEmpresa, string codigoTag, string codigo, string nroContrato)
        {
            return GetSoapEnvelope(NS_WS_CONSXCONT, "simular", "<wsConsxCont><General><Cab>" + GetXmlTag("NumeroRUT", rutEmpresa)
                + GetXmlTag(codigoTag, codigo) + GetXmlTag("NumeroContrato", nroContrato) + "</Cab></General></wsConsxCont>");
        }

        /// <summary>
        /// One element with its value escaped; amounts go with a dot and two to four decimals.
        /// </summary>
        internal static string GetXmlTag(string name, object value)
        {
            // A decimal keeps at least two and at most four decimals, rounded, so 12.5m gives
            // "12.50" and 1.23456m gives "1.2346"; other values use invariant formatting, and a
            // null value gives an empty element.
            string text = value is decimal monto ? monto.ToString("0.00##", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
            // Only the value is escaped, so name must already be a valid element name; a value
            // "A&B" is written as "A&amp;B".
            return string.Format("<{0}>{1}</{0}>", name, SecurityElement.Escape(text));
        }

        internal static IRestResponse ExecuteSoapCall(SoapRequestHelper requestHelper)
        {

            var client = new RestClient(requestHelper.Url)
            {
                Authenticator = new HttpBasicAuthenticator(requestHelper.WSUser, requestHelper.WSPassword),
                Timeout = -1
            };
            var request = new RestRequest(Method.POST);
            request.AddHeader("Content-Type", "application/xml");
            request.AddParameter("application/xml", requestHelper.RequestBody, ParameterType.RequestBody);
            // Execute reports transport errors and HTTP failure codes in the returned response
            // rather than throwing, so the caller has to check its status.
            IRestResponse response = client.Execute(request);
            return response;
        }

        internal static string GetValueFromResponse(string response, string valueName)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(response);
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName(valueName);
            string result = string.Empty;
            // Elements are matched by qualified name, so a prefixed tag must be asked for with its
            // prefix; the loop keeps the text of the last match, and no match gives an empty
            // string.
            foreach (XmlNode node in nodeList)
                    result = node.InnerText;
            return result;
        }

        internal static List<string> GetValuesFromResponse(string response, string valueName)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(response);
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName(valueName);
            List<string> result = new List<string>();
            foreach (XmlNode node in nodeList)
                result.Add(node.InnerText);
            return result;
        }

        internal static List<KeyValuePair<string, int>> GetKeyValuePairFromResponse(string response, string valueNameOne,string valueNameTwo)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(response);
            XmlNodeList nodeListOne = xmlDoc.GetElementsByTagName(valueNameOne);
            XmlNodeList nodeListTwo = xmlDoc.GetElementsByTagName(valueNameTwo);
            List<KeyValuePair<string, int>> result = new List<KeyValuePair<string, int>>();
            // The i-th element of the first name is paired with the i-th of the second, whose text
            // must be an integer or int.Parse throws; only the first name's count drives the loop.
            for(int i = 0; i < nodeListOne.Count; i++)
            {
                result.Add(new KeyValuePair<string,int>(nodeListOne[i].InnerText, int.Parse(nodeListTwo[i].InnerText)));
            }
            return result;
        }
    }
}
