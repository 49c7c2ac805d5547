using System.Threading;

namespace App
{
    public class SingleInstanceGuard
    {
        private static Mutex mutex = null;

        public SingleInstanceGuard()
        {
        }
    }
}
