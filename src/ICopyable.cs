/*
 * Cloneable contract that adds a typed Duplicate built from another copyable source.
 */
using System;

public interface ICopyable<T> : ICloneable
{
    T Duplicate(ICopyable<T> source);
}
