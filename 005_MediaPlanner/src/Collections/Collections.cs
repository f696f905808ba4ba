/*
 * Declares generic delegates for parameterless and one-argument functions, and a typed item event
 * handler.
 */
using System;

namespace MediaPlanner.Collections
{
    public delegate TResult Fun<TResult>();
    public delegate TResult Fun<TArg, TResult>(TArg arg);

    public delegate void ItemEventHandler<T>(
      Object sender,
      ItemEventArgs<T> e);
}
