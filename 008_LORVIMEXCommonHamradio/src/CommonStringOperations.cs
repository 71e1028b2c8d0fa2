using System;
using System.Text;

namespace LORVIMEX.Common.Hamradio
{
    public class CommonStringOperations
    {
        private const string Chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        private static readonly Random Rng = new Random();

        /// <summary>
        /// Eight random letters and digits, e.g. for file names that must not collide.
        /// </summary>
        public string RandomString()
        {
            var sb = new StringBuilder();
            lock (Rng)
            {
                for (int i = 0; i < 8; i++)
                {
                    sb.Append(Chars[Rng.Next(Chars.Length)]);
                }
            }
            return sb.ToString();
        }
    }
}
