using Urls;

namespace Transfer
{
    interface IKeyResolver
    {
        TransferBase Resolve(UrlInfo url);
    }
}
