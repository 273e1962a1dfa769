/*
 * Hashes a string to 32 bits, one UTF-16 unit at a time.
 */
namespace qbmws 
{
    internal sealed class Fnv1aHash
    {

        internal static uint Compute(string str)
        {
            uint num = 0u;
            // Null gives 0; empty gives the seed below.
            if (str != null)
            {
                num = 2166136261u;

                for (int i = 0; i < str.Length; i++)
                {
                    num = ((uint)str[i] ^ num) * 16777619u;
                }
            }
            return num;
        }
    }
}
