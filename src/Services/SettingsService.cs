/*
 * Read-only access to the application settings; each property reads Settings.Default on every
 * access, so nothing is cached here. TransactionManager takes its delay between retry passes from
 * SendTransactionRetryTimeout.
 */
using System;
using Resto.Front.Api.SelmeLix.Properties;

namespace Resto.Front.Api.SelmeLix.Services;

internal class SettingsService
{
    internal Boolean IsSandbox => Settings.Default.IsSandbox;
    internal string BaseUrl => Settings.Default.BaseUrl;
    internal string APIKey => Settings.Default.APIKey;
    internal Int32 Timeout => Settings.Default.Timeout;
    internal string OrganizationID => Settings.Default.OrganizationID;
    internal string TerminalID => Settings.Default.TerminalID;
    internal TimeSpan SendTransactionRetryTimeout => Settings.Default.SendTransactionRetryTimeout;


}
