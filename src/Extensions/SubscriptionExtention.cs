using System.Reactive.Disposables;
using Resto.Front.Api.SelmeLix.Services.CydarioAPI.Models;
using Resto.Front.Api.SelmeLix.Services.GuestInfo;

namespace Resto.Front.Api.SelmeLix.Extensions;

internal static class SubscriptionExtention
{
    /// <summary>
    /// Resolving these builds the shared container on first use. The returned instances are thrown
    /// away, so only their constructors' side effects matter.
    /// </summary>
    public static CompositeDisposable Subscribe(this CompositeDisposable subscription)
    {
        var container = DIContainer.Instance;
        _ = container.GetService<PaymentProcessor.CydarioPaymentProcessor>();
        _ = container.GetService<Services.InfoButton.InfoButton>();
        return subscription;
    }

    /// <summary>
    /// Disposes the plugin's own subscriptions first, then the shared container and its host.
    /// </summary>
    public static CompositeDisposable Unsubscribe(this CompositeDisposable subscription)
    {
        subscription.Dispose();
        DIContainer.Instance.Dispose();
        return subscription;
    }

}
