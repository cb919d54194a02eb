/*
 * Holds a sequence number and an intervention text, built directly, as an ERROR marker, or parsed
 * from a pipe-separated reply.
 */
namespace MileLio.InterfacesShopping.Utils
{
    public class InterfazResponse
    {
        public int Secuencial { get; set; }
        public string Intervencion { get; set; }

        public InterfazResponse() { }

        public InterfazResponse(int secuencial, string intervencion)
        {
            Secuencial = secuencial;
            Intervencion = intervencion;
        }

        public InterfazResponse(int secuencial)
        {
            Secuencial = secuencial;
            Intervencion = "ERROR";
        }

        public InterfazResponse(string splitValues)
        {
            if (!string.IsNullOrEmpty(splitValues))
            {
                // Only the first two pipe parts are used, so "12|OK" gives 12 and "OK". A
                // non-numeric first part makes int.Parse throw, and text without a pipe leaves
                // Secuencial at 0.
                if (splitValues.Contains("|"))
                {
                    string[] intervencionResponse = splitValues.Split('|');
                    Secuencial = int.Parse(intervencionResponse[0]);
                    Intervencion = intervencionResponse[1];
                }
                else Intervencion = splitValues;

            }
        }

        /// <summary>
        /// The spaces around the pipe mean that parsing this output back gives an Intervencion with
        /// a leading space.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} | {1}", Secuencial, Intervencion);
        }

    }
}
