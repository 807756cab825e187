/*
 * Holds the latest value for a uid and passes every SetValue to Update subscribers, even when the
 * value is unchanged.
 */
using Observer.Interfaces;

namespace Observer.Models
{
    public class Observable<T> : IObserver<T>
    {
        public readonly bool DisposeInNewScene;

        public Observable(string uid, bool disposeInNewScene = true)
        {
            DisposeInNewScene = disposeInNewScene;
            Uid = uid;
        }

        public string Uid { get; private set; }


        public T Value { get; private set; }

        /// <summary>
        /// The empty starting delegate lets Invoke run with no subscribers.
        /// </summary>
        public event System.Action<T> Update = delegate { };

        public void SetValue(T value)
        {
            Value = value;
            Update.Invoke(Value);
        }

        public void Dispose()
        {
            Update = null;
        }
    }
}
