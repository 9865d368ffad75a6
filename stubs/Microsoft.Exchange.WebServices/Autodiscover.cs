// Replacement for Microsoft.Exchange.WebServices.Autodiscover (EWS Managed API, not served by a
// registry): the redirection check that ExchangeService.AutodiscoverUrl asks its caller for.
namespace Microsoft.Exchange.WebServices.Autodiscover
{
    /// <summary>Says whether autodiscover may follow a redirection to the given URL.</summary>
    public delegate bool AutodiscoverRedirectionUrlValidationCallback(string redirectionUrl);
}
