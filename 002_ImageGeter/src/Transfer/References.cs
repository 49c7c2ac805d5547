using System;
using System.Threading;

namespace Transfer
{
    class ValueReference : TransferBase
    {
        public override bool IsReady { get { return false; } }

        public ValueReference(Urls.UrlInfo url)
        {
            label = url.Host;
            priority = url.Port;
        }

        public override void Complete() { }
        public override void Cleanup() { }
    }

    class CountedReference : TransferBase
    {
        int cbn;
        int cbl;

        public int ReferenceCount { get { return cbn; } }
        public override bool IsReady { get { return true; } }

        public CountedReference(string text)
        {
            var parts = text.Split(':');
            label = parts[0];
            priority = int.Parse(parts[1]);
            cbl = 1;
        }

        public override void Complete()
        {
            Interlocked.Increment(ref cbn);
        }

        public override void Cleanup()
        {
            Interlocked.Decrement(ref cbl);
        }
    }
}
