/*
 * Registry of Observable<T> instances grouped by T and then by uid, so one uid can exist under
 * several types. GetObserver returns the registered instance, or creates one on first request, so
 * producer and consumer meet by uid whichever asks first. Observables marked DisposeInNewScene are
 * removed when UnLoadLevel fires.
 */
using System;
using System.Collections.Generic;
using LoadLevelManager.Signals;
using Observer.Interfaces;
using Observer.Models;
using Survival;
using Zenject;

namespace Observer
{
    public class ObserverManager
    {
        private readonly UnLoadLevel _unLoadLevel;

        private Dictionary<Type, Dictionary<string, object>> _typesObservable = new Dictionary<Type, Dictionary<string, object>>();

        public ObserverManager(UnLoadLevel unLoadLevel)
        {
            _unLoadLevel = unLoadLevel;
        }

        public void RegisterObservable<T>(Observable<T> observable)
        {
            if (observable.DisposeInNewScene)
            {
                // Each registration adds its own unload listener, which removes the uid entry but
                // leaves the type's dictionary in place.
                _unLoadLevel.Listen((() => Remove<T>(observable.Uid)));
            }

            if (_typesObservable.ContainsKey(typeof(T)))
            {
                if (_typesObservable[typeof(T)].ContainsKey(observable.Uid))
                {
                    // A repeated uid replaces the earlier observable after the warning.
                    D.Warning($"[ObserverManager] Dublicate key added: {observable.Uid}");
                    _typesObservable[typeof(T)][observable.Uid] = observable;
                }
                else
                {
                    _typesObservable[typeof(T)].Add(observable.Uid, observable);
                }
            }
            else
            {
                var observables = new Dictionary<string, object> {{observable.Uid, observable}};
                _typesObservable.Add(typeof(T), observables);
            }
        }

        /// <summary>
        /// For a new type the dictionary is filled directly; a uid repeated in the arguments is
        /// overwritten without a warning.
        /// </summary>
        public void RegisterObservables<T>(params Observable<T>[] objects)
        {
            if (_typesObservable.ContainsKey(typeof(T)))
            {
                foreach (var observable in objects)
                {
                    RegisterObservable(observable);
                }
            }
            else
            {
                var observables = new Dictionary<string, object>();
                foreach (var observable in objects)
                {
                    if (observable.DisposeInNewScene)
                    {
                        _unLoadLevel.Listen(() => Remove<T>(observable.Uid));
                    }
                    observables[observable.Uid] = observable;
                }

                _typesObservable.Add(typeof(T), observables);
            }
        }

        public Observer.Interfaces.IObserver<T> GetObserver<T>(string uid)
        {
            if (_typesObservable.ContainsKey(typeof(T)) == false)
            {
                // Created with DisposeInNewScene true, so it is dropped on the next level unload.
                RegisterObservable(new Observable<T>(uid));
            }
            else if (_typesObservable[typeof(T)].ContainsKey(uid) == false)
            {
                RegisterObservable(new Observable<T>(uid));
            }

            return (Observer.Interfaces.IObserver<T>) _typesObservable[typeof(T)][uid];
        }

        private void Remove<T>(string uid)
        {
            _typesObservable[typeof(T)].Remove(uid);
        }
    }
}
