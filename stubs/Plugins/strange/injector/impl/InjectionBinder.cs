// Stand-in for the StrangeIoC framework: injection binder, injection bindings and the [Inject]/[PostConstruct] injector.
using System;
using System.Collections.Generic;
using System.Reflection;
using strange.framework.impl;

namespace strange.extensions.injector.impl
{
	/// <summary>
	/// Binds a type (optionally under a name) to what gets injected for it.
	/// </summary>
	public class InjectionBinding
	{
		internal readonly Type key;
		internal readonly object name;

		// The concrete type (To) or the value (ToValue); ONE constraint, so the last call wins.
		private readonly SemiBinding target = new SemiBinding();
		private bool isValue;
		private bool isSingleton;
		private object singleton;

		internal InjectionBinding(Type key, object name)
		{
			this.key = key;
			this.name = name;
		}

		/// <summary>Each injection gets a new instance of T (one shared instance with ToSingleton).</summary>
		public InjectionBinding To<T>()
		{
			isValue = false;
			target.Add(typeof(T));
			return this;
		}

		/// <summary>One instance, created and injected the first time it is asked for.</summary>
		public InjectionBinding ToSingleton()
		{
			isSingleton = true;
			return this;
		}

		/// <summary>This very object is injected.</summary>
		public InjectionBinding ToValue(object o)
		{
			isValue = true;
			target.Add(o);
			return this;
		}

		internal object GetInstance(InjectionBinder binder)
		{
			if (isValue)
			{
				return target.value;
			}
			if (isSingleton && singleton != null)
			{
				return singleton;
			}
			Type concrete = target.value as Type;
			if (concrete == null)
			{
				concrete = key;
			}
			object instance = InjectionBinder.create(concrete);
			if (isSingleton)
			{
				// Stored before injection, so a singleton that (indirectly) asks for itself gets itself.
				singleton = instance;
			}
			binder.InjectInto(instance);
			return instance;
		}
	}

	/// <summary>
	/// A context's injection bindings, and the injector that fills [Inject] properties and fields
	/// (public or not, declared or inherited) and then calls the [PostConstruct] methods.
	/// </summary>
	public class InjectionBinder
	{
		private readonly Dictionary<Type, List<InjectionBinding>> bindings = new Dictionary<Type, List<InjectionBinding>>();
		private readonly HashSet<string> reported = new HashSet<string>();

		private static readonly Dictionary<Type, InjectionPlan> plans = new Dictionary<Type, InjectionPlan>();

		public InjectionBinding Bind<T>()
		{
			return Bind(typeof(T), null);
		}

		/// <summary>Binds a type under a name (null = unnamed); binding the same pair again starts over.</summary>
		public InjectionBinding Bind(Type type, object name)
		{
			List<InjectionBinding> list;
			if (!bindings.TryGetValue(type, out list))
			{
				list = new List<InjectionBinding>();
				bindings[type] = list;
			}
			InjectionBinding binding = new InjectionBinding(type, name);
			for (int i = 0; i < list.Count; i++)
			{
				if (Equals(list[i].name, name))
				{
					list[i] = binding;
					return binding;
				}
			}
			list.Add(binding);
			return binding;
		}

		/// <summary>What the binding for the type and name gives, or null when there is none.</summary>
		public object GetInstance(Type type, object name)
		{
			InjectionBinding binding = find(type, name);
			return binding == null ? null : binding.GetInstance(this);
		}

		public void InjectInto(object target)
		{
			InjectInto(target, null);
		}

		/// <summary>
		/// Injects the target. The extra object (a mediator's view) fills unnamed [Inject] members
		/// of a type it fits that the binder has no binding for.
		/// </summary>
		public void InjectInto(object target, object extra)
		{
			if (target == null)
			{
				return;
			}
			InjectionPlan plan = planFor(target.GetType());
			for (int i = 0; i < plan.members.Count; i++)
			{
				MemberInfo member = plan.members[i];
				object name = plan.names[i];
				PropertyInfo property = member as PropertyInfo;
				Type type = property != null ? property.PropertyType : ((FieldInfo)member).FieldType;
				object value;
				InjectionBinding binding = find(type, name);
				if (binding != null)
				{
					value = binding.GetInstance(this);
				}
				else if (name == null && extra != null && type.IsInstanceOfType(extra))
				{
					value = extra;
				}
				else
				{
					string what = type.Name + (name == null ? "" : " (" + name + ")");
					if (reported.Add(what))
					{
						UnityEngine.Debug.LogWarning("[strange] nothing bound for " + what + ", needed by " + target.GetType().Name);
					}
					continue;
				}
				if (property != null)
				{
					property.SetValue(target, value, null);
				}
				else
				{
					((FieldInfo)member).SetValue(target, value);
				}
			}
			for (int i = 0; i < plan.postConstructs.Count; i++)
			{
				plan.postConstructs[i].Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
		}

		/// <summary>A new instance through the parameterless constructor (any access); its exceptions are not wrapped.</summary>
		internal static object create(Type type)
		{
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DoNotWrapExceptions;
			return Activator.CreateInstance(type, flags, null, null, null);
		}

		private InjectionBinding find(Type type, object name)
		{
			List<InjectionBinding> list;
			if (bindings.TryGetValue(type, out list))
			{
				for (int i = 0; i < list.Count; i++)
				{
					if (Equals(list[i].name, name))
					{
						return list[i];
					}
				}
			}
			if (name == null)
			{
				return null;
			}
			// A named binding made for another type that still fits (e.g. a context asked for by a base type).
			foreach (List<InjectionBinding> other in bindings.Values)
			{
				for (int i = 0; i < other.Count; i++)
				{
					if (Equals(other[i].name, name) && type.IsAssignableFrom(other[i].key))
					{
						return other[i];
					}
				}
			}
			return null;
		}

		private static InjectionPlan planFor(Type type)
		{
			InjectionPlan plan;
			if (!plans.TryGetValue(type, out plan))
			{
				plan = new InjectionPlan(type);
				plans[type] = plan;
			}
			return plan;
		}

		/// <summary>
		/// The [Inject] members and [PostConstruct] methods of a type, base classes first.
		/// </summary>
		private class InjectionPlan
		{
			public readonly List<MemberInfo> members = new List<MemberInfo>();
			public readonly List<object> names = new List<object>();
			public readonly List<MethodInfo> postConstructs = new List<MethodInfo>();

			public InjectionPlan(Type type)
			{
				List<Type> chain = new List<Type>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					chain.Insert(0, t);
				}
				BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				HashSet<MethodInfo> seen = new HashSet<MethodInfo>();
				foreach (Type t in chain)
				{
					foreach (PropertyInfo property in t.GetProperties(flags))
					{
						InjectAttribute inject = (InjectAttribute)Attribute.GetCustomAttribute(property, typeof(InjectAttribute), false);
						if (inject != null && property.GetSetMethod(true) != null)
						{
							members.Add(property);
							names.Add(inject.name);
						}
					}
					foreach (FieldInfo field in t.GetFields(flags))
					{
						InjectAttribute inject = (InjectAttribute)Attribute.GetCustomAttribute(field, typeof(InjectAttribute), false);
						if (inject != null && !field.IsInitOnly)
						{
							members.Add(field);
							names.Add(inject.name);
						}
					}
					foreach (MethodInfo method in t.GetMethods(flags))
					{
						if (method.GetParameters().Length != 0 || !method.IsDefined(typeof(PostConstructAttribute), false))
						{
							continue;
						}
						// An override marked like its base method runs once, not twice.
						if (seen.Add(method.GetBaseDefinition()))
						{
							postConstructs.Add(method);
						}
					}
				}
			}
		}
	}
}
