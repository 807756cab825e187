/*
 * Declares a generic observable with a uid, a current value and an Update event that carries a T.
 */
using System;

namespace Observer.Interfaces
{
    public interface IObserver<T>
    {
        string Uid { get; }
        T Value { get; }
        event Action<T> Update;
    }
}
