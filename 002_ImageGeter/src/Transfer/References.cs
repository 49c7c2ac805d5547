using System;
using System.Threading;

namespace Transfer
{
    class ValueReference : TransferBase
    {
        public override bool IsProxy { get { return false; } }

        public ValueReference(Urls.UrlInfo url)
        {
            host = url.Host;
            port = url.Port;
        }

        public override void AddFailure() { }
        public override void Cleanup() { }
    }

    class CountedReference : TransferBase
    {
        int failureCount;
        int useCount;

        public int FailureCount { get { return failureCount; } }
        public override bool IsProxy { get { return true; } }

        public CountedReference(string text)
        {
            var parts = text.Split(':');
            host = parts[0];
            port = int.Parse(parts[1]);
            useCount = 1;
        }

        public override void AddFailure()
        {
            Interlocked.Increment(ref failureCount);
        }

        public override void Cleanup()
        {
            Interlocked.Decrement(ref useCount);
        }
    }
}
