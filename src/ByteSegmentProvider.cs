/*
 * Supplies fixed-length byte buffers to an object pool: each item CreateItem makes wraps a new
 * zero-filled array of segmentLength bytes.
 */
using System;

// ReSharper disable CheckNamespace

#pragma warning disable SA1402 // File may only contain a single type

public sealed class ByteSegmentProvider : ObjectPool<ArraySegment<byte>>
{
    /// <summary>
    /// 每块的长度。
    /// </summary>
    private readonly int segmentLength;

    public ByteSegmentProvider(int segmentLength)
    {
        // Not checked here; a negative length fails only later, when CreateItem allocates, and
        // zero yields empty segments.
        this.segmentLength = segmentLength;
    }

    /// <inheritdoc />
    protected override ArraySegment<byte> CreateItem()
    {
        return new ArraySegment<byte>(new byte[segmentLength]);
    }
}

#pragma warning restore SA1402 // File may only contain a single type
