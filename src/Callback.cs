/*
 * Callback stores a target Transform plus component and method names in serialized form. On Invoke
 * it finds a matching instance method by reflection, calls it, and caches the method and component
 * for later calls. A match needs the exact component type name, method name, parameter count and
 * argument runtime types. MagicMethod and MagicMethodHelper turn a MethodInfo into a delegate
 * taking the target and one object argument. CallbackAttribute carries a list of argument types.
 */
using System.Reflection;
using System;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;

/// <summary>
/// Provides any Callback method a possibility to be invoked with a number of arguments.
/// Only methods without return type are supported by Callbacks.
/// Warning: Calling the method Invoke will use Reflection. This should be avoided if the calls come from an Update method.
/// </summary>
public class FastCallbackArguments
{
}

[Serializable]
public class Callback
{
	public Transform Target;
	public string MethodName;
	public string ComponentName;

	[NonSerialized]
	private MethodInfo methodInfo;
	[NonSerialized]
	private Behaviour targetBehaviour;
	[NonSerialized]
	private Func<Behaviour, FastCallbackArguments, bool> fastCall;

	public void Invoke(params object[] arguments)
	{
		// The first argument is cast with as, so any argument that is not a FastCallbackArguments
		// reaches the delegate as null. Execution then goes on to the cached or reflective path
		// below.
		if (fastCall != null)
		{
			fastCall(targetBehaviour, arguments[0] as FastCallbackArguments);
		}

		// After a first successful match, later calls reuse the cached method and component and
		// skip the search, so changing Target, ComponentName or MethodName afterwards has no
		// effect.
		if (methodInfo != null && targetBehaviour != null)
		{
			methodInfo.Invoke(targetBehaviour, arguments);
			return;
		}

		if (string.IsNullOrEmpty(MethodName) ||
		    string.IsNullOrEmpty(ComponentName))
		{
			return;
		}

		// Compares the short type name, not the full name, so same-named components from different
		// namespaces all match.
		foreach (var comp in Target.GetComponents<MonoBehaviour>())
		{
			if (comp.GetType().Name.Equals(ComponentName))
			{
				// DeclaredOnly leaves out inherited methods, so the method must be declared on the
				// component's own type.
				MethodInfo[] methodInfos = comp.GetType().GetMethods(
					BindingFlags.DeclaredOnly |
					BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

				foreach (var method in methodInfos)
				{
					if (method.Name.Equals(MethodName))
					{
						bool behaviourCheck = true;
						ParameterInfo[] paramInfos = method.GetParameters();

						if (paramInfos.Length == arguments.Length)
						{
							for (int i = 0; i < paramInfos.Length; i++)
							{
								// Types must be equal, not merely assignable, so a derived-type
								// argument fails the match, and a null argument never matches.
								if (arguments[i] == null || !paramInfos[i].ParameterType.Equals(arguments[i].GetType()))
								{
									behaviourCheck = false;
								}
							}
						}
						else
						{
							continue;
						}
						if (behaviourCheck)
						{
							// The loops do not stop after a call, so every matching component on
							// Target is invoked and the last one is cached.
							method.Invoke(comp, arguments);

							methodInfo = method;
							targetBehaviour = comp;

							if (arguments.Length == 1 &&
							    arguments[0].GetType().Equals(typeof(FastCallbackArguments)))
							{
								Func<MonoBehaviour, object, object> magicallyCreatedFunction = MagicMethod<MonoBehaviour>(method);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Builds an open-instance delegate, where the target becomes the first parameter, then wraps
	/// it so the argument arrives as object and is cast to TParam; a wrong type throws
	/// InvalidCastException at call time.
	/// </summary>
	private static Func<TTarget, object, object> MagicMethodHelper<TTarget, TParam, TReturn>(MethodInfo method)
	{
		Func<TTarget, TParam, TReturn> func =
			(Func<TTarget, TParam, TReturn>)Delegate.CreateDelegate(typeof(Func<TTarget, TParam, TReturn>), method);

		Func<TTarget, object, object> toReturn = (TTarget target, object param) =>

		{
			return func(target, (TParam)param);
		}

		;
		return toReturn;
	}

	static Func<T, object, object> MagicMethod<T>(MethodInfo method)
	{
		// Single throws unless the method has exactly one parameter.
		var paramInfo = method.GetParameters().Single();

		var instance = Expression.Parameter(typeof(T), "instance");
		var argument = Expression.Parameter(typeof(object), "argument");

		// Converting the instance to the declaring type lets T be a base type such as
		// MonoBehaviour while still calling a method of the subclass.
		var call = Expression.Call(
			Expression.Convert(instance, method.DeclaringType),
			method,
			Expression.Convert(argument, paramInfo.ParameterType));

		// The call is boxed to object; methods without a return value yield null.
		Expression body = method.ReturnType == typeof(void)
			? (Expression)Expression.Block(call, Expression.Constant(null, typeof(object)))
			: Expression.Convert(call, typeof(object));
		return Expression.Lambda<Func<T, object, object>>(
			body, // must return object
			instance,
			argument).Compile();
	}
}

/// <summary>
/// Holds the argument types passed where the attribute is applied.
/// </summary>
public class CallbackAttribute : PropertyAttribute
{
	public System.Type[] ArgumentTypes;

	public CallbackAttribute(params System.Type[] argumentTypes)
	{
		ArgumentTypes = argumentTypes;
	}
}
