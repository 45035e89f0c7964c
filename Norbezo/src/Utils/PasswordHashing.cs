using System.Security.Cryptography;

namespace Norbezo.Utils
{
    public static class PasswordHashing
    {
        /// <summary>
        /// True when both arrays hold the same bytes; compared in constant time so the time taken
        /// tells nothing of the stored password. A null array equals only null.
        /// </summary>
        public static bool SequenceEquals(byte[] first, byte[] second)
        {
            if (first == null || second == null)
                return first == second;

            return CryptographicOperations.FixedTimeEquals(first, second);
        }
    }
}
