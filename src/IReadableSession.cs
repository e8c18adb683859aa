/*
 * Disposable session that reports whether another element remains.
 */
using System;

public interface IReadableSession : IDisposable
{
    bool HasNext();
}
