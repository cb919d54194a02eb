/*
 * String helpers for text matching: one passes text through a single-byte code page, the other
 * checks whether two strings lie within a given Levenshtein edit distance.
 */
using System;
using System.Text;

namespace MileLio.InterfacesShopping.Utils.Extensions
{
    public static class StringExtensions
    {
        public static string RemoveAccents(this string s)
        {
            Encoding iso = Encoding.GetEncoding("iso-8859-8");
            // Characters with no place in the iso-8859-8 code page are replaced by that encoding's
            // fallback during Convert, so the returned text holds only what the code page can
            // express.
            string str = iso.GetString(Encoding.Convert(Encoding.UTF8, iso, Encoding.UTF8.GetBytes(s)));
            return str;
        }

        public static bool AreStringsSimilar(this string s1, string s2, int tolerance)
        {
            // Rows follow s1 and columns follow s2, and a null s1 or s2 throws here. For example,
            // "casa" and "caza" differ by one substitution, so tolerance 1 gives true and 0 gives
            // false.
            int[,] matrix = new int[s1.Length + 1, s2.Length + 1];

            // Inicializar la matriz con valores de costo
            for (int i = 0; i <= s1.Length; i++)
            {
                matrix[i, 0] = i;
            }
            for (int i = 0; i <= s2.Length; i++)
            {
                matrix[0, i] = i;
            }

            // Calcular la distancia de Levenshtein
            for (int i = 1; i <= s2.Length; i++)
            {
                for (int j = 1; j <= s1.Length; j++)
                {
                    if (s1[j - 1] == s2[i - 1])
                    {
                        matrix[j, i] = matrix[j - 1, i - 1];
                    }
                    else
                    {
                        matrix[j, i] = Math.Min(Math.Min(matrix[j - 1, i] + 1, matrix[j, i - 1] + 1), matrix[j - 1, i - 1] + 1);
                    }
                }
            }

            // Devolver true si la distancia es menor o igual a la tolerancia
            return matrix[s1.Length, s2.Length] <= tolerance;
        }
    }
}
