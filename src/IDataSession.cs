/*
 * Disposable data session that reports whether it is open, can be made transactional, and can be
 * begun and committed. It answers queries for request states or report entries, and several of its
 * lookups take an access checker.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

public interface IDataSession : IDisposable
{
    bool IsOpen();
    void SetTransactional(bool value);
    Task<bool> BeginAsync();
    Task CommitAsync();
    Task<IEnumerable<RequestState>> QueryAsync(QueryContext context, string[] fields);
    Task<IEnumerable<ReportEntry>> QueryWithPermissionAsync(QueryContext context, IAccessChecker accessChecker);
    Task<ReportEntry> FindAsync(string key, QueryContext context, string field, IAccessChecker accessChecker);
    Task<ReportEntry> LookupAsync(string key, string token);
    Task<ReportEntry> LookupWithPermissionAsync(string key, QueryContext context, string field, IAccessChecker accessChecker);
}
