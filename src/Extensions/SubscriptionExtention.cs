using System.Reactive.Disposables;
using Resto.Front.Api.SelmeLix.Services.CydarioAPI.Models;
using Resto.Front.Api.SelmeLix.Services.GuestInfo;

namespace Resto.Front.Api.SelmeLix.Extensions;

internal static class SubscriptionExtention
{
    /// <summary>
    /// Building the shared container on first use starts its hosted services. The payment
    /// processor built here is registered with the host, and Unsubscribe removes it and ends its
    /// cheque subscription.
    /// </summary>
    public static CompositeDisposable Subscribe(this CompositeDisposable subscription)
    {
        var container = DIContainer.Instance;
        var paymentProcessor = container.GetService<PaymentProcessor.CydarioPaymentProcessor>();
        subscription.Add(PluginContext.Operations.RegisterPaymentSystem(paymentProcessor));
        subscription.Add(paymentProcessor);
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
