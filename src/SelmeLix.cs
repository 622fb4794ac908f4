/*
 * Loading the plugin installs a plain synchronization context on the loading thread and then
 * builds the shared container, which registers the payment processor and starts the hosted
 * services. Dispose releases the registration, then the container.
 */
using System;
using System.Reactive.Disposables;
using System.Threading;
using Resto.Front.Api.SelmeLix.Extensions;
using Resto.Front.Api.Attributes;

namespace Resto.Front.Api.SelmeLix;

[PluginLicenseModuleId(21090118)]
public class SelmeLix : IFrontPlugin, IDisposable
{
    readonly CompositeDisposable subscriptions = new();

    #region Synchronization

    internal static readonly SynchronizationContext MainSynchronizationContext = new();

    #endregion
    public SelmeLix()
    {
        SynchronizationContext.SetSynchronizationContext(MainSynchronizationContext);
        // A setup failure is only logged, so the plugin object still loads, without a working
        // payment system.
        try
        {
            subscriptions.Subscribe();
        }
        catch (Exception ex)
        {
            PluginContext.Log.Error(ex.ToString());
        }
    }

    public void Dispose()
    {
        subscriptions.Unsubscribe();
    }
}
