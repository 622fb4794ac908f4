/*
 * Builds one generic host for the plugin's services and starts it, behind a lazily created static
 * Instance. The host registers the settings, a typed HTTP API client, the payment processor, the
 * guest manager, the request factory and two hosted services. Starting the host on first access of
 * Instance constructs and runs those hosted services. GetService builds objects from the host's
 * provider, and Dispose tears the host down.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Resto.Front.Api.SelmeLix.PaymentProcessor;
using Resto.Front.Api.SelmeLix.Services;
using Resto.Front.Api.SelmeLix.Services.CydarioAPI;
using Resto.Front.Api.SelmeLix.Services.GuestInfo;
using Resto.Front.Api.SelmeLix.Services.InfoButton;
using System;

namespace Resto.Front.Api.SelmeLix;
internal class DIContainer : IDisposable
{
    private bool disposedValue;
    private static DIContainer _instance;

    private DIContainer()
    {
        var builder = Host.CreateDefaultBuilder();
        builder.ConfigureServices(RegisterServices);
        ServiceHost = builder.Build();
        ServiceHost.Start();
    }

    /// <summary>
    /// The first read of Instance builds and starts the host; later reads reuse that object.
    /// </summary>
    internal static DIContainer Instance => _instance ?? (_instance = new DIContainer());

    internal IHost ServiceHost { get; private set; }
    private static void RegisterServices(HostBuilderContext context, IServiceCollection services)
    {
        services.AddSingleton<SettingsService>();
        // AddHttpClient registers the typed client as transient, so each consumer gets its own
        // CydarioApi instance.
        services.AddHttpClient<ICydarioApi, CydarioApi>();
        services.AddSingleton<IPaymentProcessor, CydarioPaymentProcessor>();
        services.AddHostedService<InfoButton>();
        services.AddHostedService<TransactionManager>();
        services.AddSingleton<IGuestInfoManager, GuestInfoManager>();
        services.AddSingleton<IRequestFactory, RequestFactory>();
    }

    public T GetService<T>()
    {
        // ActivatorUtilities creates a new T on every call and resolves its constructor parameters
        // from the host's provider, so T need not be registered, and a registered singleton of T
        // is not what is returned.
        return ActivatorUtilities.CreateInstance<T>(Instance.ServiceHost.Services, Array.Empty<object>());
    }

    protected virtual void Dispose(bool disposing)
    {
        // The flag makes a second Dispose a no-op.
        if (!disposedValue)
        {
            if (disposing)
            {
                // Disposing the host also disposes the singletons it built, including the hosted
                // InfoButton, which removes its screen buttons.
                ServiceHost.Dispose();
            }
            disposedValue = true;
        }
    }
    public void Dispose()
    {
        // Не изменяйте этот код. Разместите код очистки в методе "Dispose(bool disposing)".
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
}
