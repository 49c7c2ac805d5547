namespace Network
{
    static class ProtocolLimits
    {
        public const int MaxPayloadSize = 40960;
        public const int RetryCount = 3;
        public const int TimeoutMilliseconds = 500;
    }
}
