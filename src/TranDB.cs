using System;

namespace DataAccess
{
    public class TranDB
    {
        /// <summary>
        /// A new transaction number, unique on each call.
        /// </summary>
        public static string getTranNo()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
