// Replacement of Zenject (v5 API as the game calls it): the container, its binding chains and injection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
	public class DiContainer
	{
		internal static readonly ConditionalWeakTable<object, DiContainer> Injected = new ConditionalWeakTable<object, DiContainer>();
		private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private readonly DiContainer _parent;
		private readonly List<Binding> _bindings = new List<Binding>();
		private readonly Dictionary<Type, object> _singles = new Dictionary<Type, object>();
		private readonly HashSet<Type> _creating = new HashSet<Type>();

		public DiContainer(DiContainer parent)
		{
			_parent = parent;
		}

		public Binder Bind<TContract>() => Add(typeof(TContract), null);

		public Binder BindInterfacesAndSelfTo<T>() => Add(typeof(T), typeof(T).GetInterfaces());

		public Binder BindInstance<TContract>(TContract instance) => Bind<TContract>().FromInstance(instance);

		/// <summary>
		/// Only binds the signal type as a single here, with none of the subscription handling that
		/// Zenject's signals provide.
		/// </summary>
		public Binder DeclareSignal<TSignal>() => Bind<TSignal>().AsSingle();

		public T Resolve<T>() => (T)Resolve(typeof(T), null, null, false, null);

		public T ResolveId<T>(object id) => (T)Resolve(typeof(T), id, null, false, null);

		public void Inject(object target)
		{
			Injected.AddOrUpdate(target, this);
			for (var type = target.GetType(); type != null; type = type.BaseType)
			{
				// Only [Inject] fields are filled in this stub, unlike Zenject, which also injects
				// [Inject] properties and methods.
				foreach (var field in type.GetFields(Members))
				{
					var attribute = field.GetCustomAttribute<InjectAttribute>();
					if (attribute != null)
						field.SetValue(target, Resolve(field.FieldType, attribute.Id, target.GetType(), false, null));
				}
			}
		}

		public void InjectGameObject(GameObject gameObject)
		{
			foreach (var behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
				Inject(behaviour);
		}

		public GameObject InstantiatePrefab(Object prefab, Transform parent = null)
		{
			var source = prefab as GameObject ?? ((Component)prefab).gameObject;
			var active = source.activeSelf;
			source.SetActive(false);
			var clone = parent == null ? Object.Instantiate(source) : Object.Instantiate(source, parent);
			source.SetActive(active);
			InjectGameObject(clone);
			clone.SetActive(active);
			return clone;
		}

		internal void ResolveNonLazy()
		{
			foreach (var binding in _bindings.Where(b => b.NonLazy).ToList())
				Get(binding);
		}

		internal List<T> ResolveLocal<T>() => Matches(typeof(T), null, null, false).Where(b => b.Owner == this).Select(Get).Cast<T>().ToList();

		private Binder Add(Type contract, Type[] interfaces)
		{
			var binding = new Binding { Owner = this };
			binding.Contracts.Add(contract);
			if (interfaces != null)
			{
				binding.Contracts.AddRange(interfaces);
				binding.Concrete = contract;
			}
			_bindings.Add(binding);
			return new Binder(binding);
		}

		private List<Binding> Matches(Type contract, object id, Type into, bool nearest)
		{
			var result = new List<Binding>();
			for (var container = this; container != null && !(nearest && result.Count > 0); container = container._parent)
				result.AddRange(container._bindings.Where(b => b.Contracts.Contains(contract) && Equals(b.Id, id) && (b.Into == null || into != null && b.Into.IsAssignableFrom(into))));
			return result;
		}

		private object Resolve(Type type, object id, Type into, bool optional, object fallback)
		{
			if (type == typeof(DiContainer))
				return this;
			var matches = Matches(type, id, into, true);
			if (matches.Count == 0 && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var binding in Matches(type.GetGenericArguments()[0], id, into, false))
					list.Add(binding.Owner.Get(binding));
				return list;
			}
			if (matches.Count > 1 && matches.Any(b => b.Into != null))
				matches = matches.Where(b => b.Into != null).ToList();
			if (matches.Count == 1)
				return matches[0].Owner.Get(matches[0]);
			if (matches.Count == 0 && optional)
				return fallback;
			throw new ZenjectException((matches.Count == 0 ? "Unable to resolve '" : "Found multiple matches for '") + type + "'" + (id != null ? " with id '" + id + "'" : "") + (into != null ? " while injecting into '" + into + "'" : ""));
		}

		private object Get(Binding binding)
		{
			if (binding.HasInstance)
				return binding.Instance;
			var type = binding.Concrete ?? binding.Contracts[0];
			object instance;
			if (binding.Create != null)
				instance = binding.Create(this, type);
			else if (binding.Single)
				instance = _singles.TryGetValue(type, out var single) ? single : Construct(type, o => _singles[type] = o);
			else
				instance = Construct(type, null);
			if (binding.Single)
			{
				binding.Instance = instance;
				binding.HasInstance = true;
			}
			return instance;
		}

		private object Construct(Type type, Action<object> created)
		{
			if (!_creating.Add(type))
				throw new ZenjectException("Circular constructor dependency on '" + type + "'");
			object instance;
			try
			{
				var constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				var constructor = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute)))
					?? constructors.Where(c => c.IsPublic).OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
					?? throw new ZenjectException("No public constructor to create '" + type + "'");
				var arguments = constructor.GetParameters()
					.Select(p => Resolve(p.ParameterType, p.GetCustomAttribute<InjectAttribute>()?.Id, type, p.HasDefaultValue, p.DefaultValue))
					.ToArray();
				instance = constructor.Invoke(arguments);
			}
			finally
			{
				_creating.Remove(type);
			}
			created?.Invoke(instance);
			Inject(instance);
			return instance;
		}
	}

	internal class Binding
	{
		public readonly List<Type> Contracts = new List<Type>();
		public DiContainer Owner;
		public Type Concrete;
		public Type Into;
		public object Id;
		public bool Single;
		public bool NonLazy;
		public object Instance;
		public bool HasInstance;
		public Transform Parent;
		public Func<DiContainer, Type, object> Create;
	}

	public class Binder
	{
		private readonly Binding _binding;

		internal Binder(Binding binding)
		{
			_binding = binding;
		}

		public Binder To<TConcrete>() => Set(() => _binding.Concrete = typeof(TConcrete));

		public Binder WithId(object id) => Set(() => _binding.Id = id);

		public Binder AsSingle() => Set(() => _binding.Single = true);

		public Binder NonLazy() => Set(() => _binding.NonLazy = true);

		public Binder WhenInjectedInto<T>() => Set(() => _binding.Into = typeof(T));

		public Binder UnderTransform(Transform parent) => Set(() => _binding.Parent = parent);

		public Binder FromInstance(object instance) => Set(() =>
		{
			_binding.Instance = instance;
			_binding.HasInstance = true;
		});

		public Binder FromComponentInHierarchy() => Set(() => _binding.Create = (c, type) =>
			Object.FindObjectsOfType<Component>(true).FirstOrDefault(type.IsInstanceOfType)
			?? throw new ZenjectException("No component of type '" + type + "' in the scene"));

		public Binder FromNewComponentOnNewGameObject() => Set(() => _binding.Create = (c, type) =>
		{
			var gameObject = new GameObject(type.Name);
			gameObject.SetActive(false);
			if (_binding.Parent != null)
				gameObject.transform.SetParent(_binding.Parent, false);
			var component = gameObject.AddComponent(type);
			c.Inject(component);
			gameObject.SetActive(true);
			return component;
		});

		public Binder FromComponentInNewPrefab(Object prefab) => Set(() => _binding.Create = (c, type) =>
			c.InstantiatePrefab(prefab, _binding.Parent).GetComponentsInChildren<Component>(true).First(type.IsInstanceOfType));

		private Binder Set(Action change)
		{
			change();
			return this;
		}
	}
}
