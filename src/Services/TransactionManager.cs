/*
 * A background loop that resends stored transactions not yet marked as sent. Each pass opens a
 * fresh database context and reads the unsent rows. For each row it looks up the order, builds a
 * request with the stored QR hash and sends it. Any reply from the API marks the row as sent and
 * records its success; a failed reply shows staff an error for 15 seconds. An
 * ExternalOperationFailedException leaves the row unsent for the next pass. Every attempt stamps a
 * UTC time and saves, and the loop then waits for the configured retry delay.
 */
using Microsoft.Extensions.Hosting;
using Resto.Front.Api.SelmeLix.DAL;
using Resto.Front.Api.SelmeLix.DAL.Models;
using Resto.Front.Api.SelmeLix.Extensions;
using Resto.Front.Api.SelmeLix.Resources;
using Resto.Front.Api.SelmeLix.Services.CydarioAPI;
using Resto.Front.Api.Exceptions;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Resto.Front.Api.SelmeLix.Services;
internal class TransactionManager : BackgroundService
{
    private readonly ICydarioApi _cydarioApi;
    private readonly SettingsService _settingsService;
    private readonly IRequestFactory _requestFactory;

    public TransactionManager(ICydarioApi cydarioApi, SettingsService settingsService, IRequestFactory requestFactory)
    {
        _cydarioApi = cydarioApi;
        _settingsService = settingsService;
        _requestFactory = requestFactory;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        PluginLog.StartMethod(PluginContext.Log);
        while (!stoppingToken.IsCancellationRequested)
        {
            // A new context per pass makes each query see the current rows and releases the
            // tracked entities when the pass ends.
            using var dbContext = new PluginDbContext();
            // The query is deferred: Count() and the foreach each run it against the database
            // separately.
            var transactions = dbContext.Transations.Where(t => !t.IsSent);
            PluginLog.DebugInfo(PluginContext.Log, $"Retry sending failed transactions. Count: {transactions.Count()}");
            foreach (var transaction in transactions)
            {
                try
                {
                    PluginLog.DebugInfo(PluginContext.Log, $"Sending transaction. ID: {transaction.Id}, order: {transaction.OrderId}");
                    // A missing order throws the same exception type that is caught below, so that
                    // row is retried on a later pass.
                    var order = PluginContext.Operations.TryGetOrderById(transaction.OrderId) ?? throw new ExternalOperationFailedException("Order not found");
                    var request = _requestFactory.GetTransactionRequest(order, transaction.QRHash);
                    var result = _cydarioApi.SendTransaction(request);
                    // A reply, whether it succeeded or not, marks the row as sent, so a rejected
                    // transaction is not sent again.
                    transaction.IsSent = true;
                    transaction.IsSuccess = result.IsSuccess;
                    if (!result.IsSuccess)
                        PluginContext.Operations.AddErrorMessage(Language.TransactionRetryFailed, nameof(TransactionManager), TimeSpan.FromSeconds(15));
                    PluginLog.DebugInfo(PluginContext.Log, $"Transaction send. Success: {transaction.IsSuccess}");
                }
                catch (ExternalOperationFailedException)
                {
                    PluginLog.DebugInfo(PluginContext.Log, $"Sending failed.");
                    transaction.IsSuccess = false;
                    transaction.IsSent = false;
                }
                finally
                {
                    // Saving inside the loop persists each attempt on its own, including the retry
                    // time and any outcome fields already set on the row.
                    transaction.LastTryAt = DateTime.UtcNow;
                    await dbContext.SaveChangesAsync();
                }

            }
            // Unloading cancels stoppingToken and ends the wait at once; WhenAny does not throw,
            // so the loop then ends by its condition.
            await Task.WhenAny(Task.Delay(_settingsService.SendTransactionRetryTimeout, stoppingToken));
        }
        // The finish line is logged only after cancellation ends the loop.
        PluginLog.FinishMethod(PluginContext.Log);
    }
}
