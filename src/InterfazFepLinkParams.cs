/*
 * Adds a local identifier and an ordered list of rubro codes to InterfazParams.
 */
namespace MileLio.InterfacesShopping
{
    public class InterfazFepLinkParams : InterfazParams
    {
        public string Local { get; set; }

        public string[] OrdenRubros { get; set; }

        public InterfazFepLinkParams()
        {
        }
    }
}
