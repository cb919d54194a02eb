/*
 * Declares an entry point whose Main does nothing.
 */
namespace MileLio.InterfacesShopping
{
    class Program
    {
        public static void Main(string[] args) 
        {


        }
      
    }
}
