/*
 * Extension methods on the front API log that each write a single Info-level line, whatever the
 * method's name suggests. Every line carries the calling method's name, the source line and the
 * file path, which the compiler fills in at each call site. Services call StartMethod and
 * FinishMethod at the entry and exit of a method to trace its path, and use DebugInfo for values
 * along the way.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

using Resto.Front.Api.Extensions;
using Resto.Front.Api.Data.Orders;
namespace Resto.Front.Api.SelmeLix.Extensions;

internal static class PluginLog
{
    /// <summary>
    /// The caller-info defaults are placeholders: when the argument is omitted, the compiler passes
    /// the real caller name, line and file path, even when the method is called as
    /// PluginLog.StartMethod(log).
    /// </summary>
    public static void StartMethod(this ILog log, [CallerMemberName] string methodName = null, [CallerLineNumber] long lineNumber = -1, [CallerFilePath] string fileName = null)
    {
        var info = string.Format("Method {0} has started. Line: {1}, fileName: {2}", methodName, lineNumber, fileName);
        log.Info(info);
    }

    public static void FinishMethod(this ILog log, [CallerMemberName] string methodName = null, [CallerLineNumber] long lineNumber = -1, [CallerFilePath] string fileName = null)
    {
        var info = string.Format("Method {0} has finished. Line: {1}, fileName: {2}", methodName, lineNumber, fileName);
        log.Info(info);
    }

    public static void DebugInfo(this ILog log, string message, object value = null, [CallerMemberName] string methodName = null, [CallerLineNumber] long lineNumber = -1, [CallerFilePath] string fileName = null)
    {
        // A null value formats as an empty string, so the line reads "value: ," rather than
        // failing.
        var info = string.Format("(Debug info) Message: {0}, value: {1}, method: {2}, line: {3}, file: {4}", message, value, methodName, lineNumber, fileName);
        log.Info(info);
    }

    public static void DebugError(this ILog log, string message, object value = null, [CallerMemberName] string methodName = null, [CallerLineNumber] long lineNumber = -1, [CallerFilePath] string fileName = null)
    {
        var info = string.Format("(Debug error) Message: {0}, value: {1}, method: {2}, line: {3}, file: {4}", message, value, methodName, lineNumber, fileName);
        log.Info(info);
    }

    /// <summary>
    /// Formatting the exception through string.Format uses its ToString, so the logged line
    /// includes the exception type, message and stack trace.
    /// </summary>
    public static void ExceptionError(this ILog log, Exception exception, object value, [CallerMemberName] string methodName = null, [CallerLineNumber] long lineNumber = -1, [CallerFilePath] string fileName = null)
    {
        var info = string.Format("(Error) {0}, value: {1}, method: {2}, line: {3}, file: {4}", exception, value, methodName, lineNumber, fileName);
        log.Info(info);
    }
}
