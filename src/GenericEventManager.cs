using System;
using System.Reflection;
using System.Collections.Generic;

/// <summary>
/// Builds and caches delegates that call an instance method by reflection, to avoid
/// MethodInfo.Invoke on every call.
/// </summary>
public static class GenericEventManager
{
    /// <summary>
    /// Keyed by type, method name and binding flags.
    /// </summary>
    private static Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

    /// <summary>
    /// The number in each name is the count of extra parameters, not counting the target instance.
    /// </summary>
    public static Dictionary<string, Action<object>> Action0 = new Dictionary<string, Action<object>>();
    public static Dictionary<string, Action<object, object>> Action1 = new Dictionary<string, Action<object, object>>();
    public static Dictionary<string, Action<object, object, object>> Action2 = new Dictionary<string, Action<object, object, object>>();

    public static Dictionary<string, Func<object, object>> Func0 = new Dictionary<string, Func<object, object>>();
    public static Dictionary<string, Func<object, object, object>> Func1 = new Dictionary<string, Func<object, object, object>>();
    public static Dictionary<string, Func<object, object, object, object>> Func2 = new Dictionary<string, Func<object, object, object, object>>();

    public static Action GetAction(this Type type, MethodInfo methodinfo, object invokeOn, params object[] additionalParams)
    {
        return GetAction(type, methodinfo, invokeOn, ArrayExtension.ToList(additionalParams));
    }
    /// <summary>
    /// Returns a parameterless Action bound to invokeOn and the given arguments. It supports at
    /// most two arguments and returns null for more; a non-void method's result is thrown away.
    /// </summary>
    public static Action GetAction(this Type type, MethodInfo methodinfo, object invokeOn, List<object> additionalParams)
    {
        var methodKey = type.AssemblyQualifiedName + "|" + methodinfo.DeclaringType.AssemblyQualifiedName + "|" + methodinfo;
        var parameterCount = additionalParams == null ? 0 : additionalParams.Count;
        if (methodinfo.ReturnType == typeof(void))
        {
            switch (parameterCount)
            {
                case 0:
                    Action<object> cachedAction0 = null;
                    // The cache is keyed by target type, declaring type and method signature, so
                    // methods with the same name on different types or with different signatures
                    // get separate entries.
                    if (!Action0.TryGetValue(methodKey, out cachedAction0))
                    {
                        cachedAction0 = type.OpenInstanceAction0Method(methodinfo);
                        Action0.Add(methodKey, cachedAction0);
                    }
                    return () => cachedAction0(invokeOn);
                case 1:
                    Action<object, object> cachedAction1 = null;
                    ParameterInfo[] methodArguments = methodinfo.GetParameters();
                    if (!Action1.TryGetValue(methodKey, out cachedAction1))
                    {
                        cachedAction1 = type.OpenInstanceAction1Method(methodArguments[0].ParameterType, methodinfo);
                        Action1.Add(methodKey, cachedAction1);
                    }
                    // Arguments are converted with Convert.ChangeType each time the action runs,
                    // so a value such as a string "3" can feed an int parameter; values that do
                    // not implement IConvertible must already be the exact type.
                    return () => cachedAction1(invokeOn, Convert.ChangeType(additionalParams[0], methodArguments[0].ParameterType));
                case 2:
                    Action<object, object, object> cachedAction2 = null;
                    ParameterInfo[] methodArguments2 = methodinfo.GetParameters();
                    if (!Action2.TryGetValue(methodKey, out cachedAction2))
                    {
                        cachedAction2 = type.OpenInstanceAction2Method(methodArguments2[0].ParameterType, methodArguments2[1].ParameterType, methodinfo);
                        Action2.Add(methodKey, cachedAction2);
                    }
                    return () => cachedAction2(invokeOn, Convert.ChangeType(additionalParams[0], methodArguments2[0].ParameterType), Convert.ChangeType(additionalParams[1], methodArguments2[1].ParameterType));
            }
        }
        else
        {
            switch (parameterCount)
            {
                case 0:
                    Func<object, object> cachedFunc0 = null;
                    if (!Func0.TryGetValue(methodKey, out cachedFunc0))
                    {
                        cachedFunc0 = type.OpenInstanceFunc0Method(methodinfo.ReturnType, methodinfo);
                        Func0.Add(methodKey, cachedFunc0);
                    }
                    return () => cachedFunc0(invokeOn);
                case 1:
                    Func<object, object, object> cachedFunc1 = null;
                    ParameterInfo[] methodArguments = methodinfo.GetParameters();
                    if (!Func1.TryGetValue(methodKey, out cachedFunc1))
                    {
                        cachedFunc1 = type.OpenInstanceFunc1Method(methodArguments[0].ParameterType, methodinfo.ReturnType, methodinfo);
                        Func1.Add(methodKey, cachedFunc1);
                    }
                    return () => cachedFunc1(invokeOn, Convert.ChangeType(additionalParams[0], methodArguments[0].ParameterType));

                case 2:
                    Func<object, object, object, object> cachedFunc2 = null;
                    ParameterInfo[] methodArguments2 = methodinfo.GetParameters();
                    if (!Func2.TryGetValue(methodKey, out cachedFunc2))
                    {
                        cachedFunc2 = type.OpenInstanceFunc2Method(methodArguments2[0].ParameterType, methodArguments2[1].ParameterType, methodinfo.ReturnType, methodinfo);
                        Func2.Add(methodKey, cachedFunc2);
                    }
                    return () => cachedFunc2(invokeOn, Convert.ChangeType(additionalParams[0], methodArguments2[0].ParameterType), Convert.ChangeType(additionalParams[1], methodArguments2[1].ParameterType));
            }
        }
        return null;
    }

    /// <summary>
    /// Steps: take the generic creator, close it over the runtime types, then invoke it to get a
    /// strongly typed open delegate wrapped in an object-based delegate.
    /// </summary>
    public static Action<object> OpenInstanceAction0Method(this Type type, MethodInfo method)
    {
        //Get the create open instance method that will make the closed specialization that can create the delegate for us.
        var openMethod = GetCachedMethod(typeof(GenericEventManager), "OpenInstanceAction0MethodCreator", BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
        //Bake MakeGenericMethod just as generic method arguments are being baked, So we can then just setup the <,> and done.
        var closeOpenMethod = openMethod.MakeGenericMethod(new Type[] { type });
        //Invoke the closed open method since this returns the delegate and set it all up
        var resultDelegate = closeOpenMethod.Invoke(null, new object[] { method });
        //Return the resulting delegate to the caller
        return (Action<object>)resultDelegate;
    }
    //This will create a delegate of an open method so we can then invoke on any instance of the type
    public static Action<object> OpenInstanceAction0MethodCreator<TTarget>(MethodInfo method) where TTarget : class
    {
        // A null target with an instance MethodInfo makes an open-instance delegate, so the
        // instance is passed as the first argument on each call. TTarget : class means value-type
        // targets cannot be used.
        var del = (Action<TTarget>)Delegate.CreateDelegate(typeof(Action<TTarget>), null, method);
        Action<object> action = (target) => del((TTarget)target);
        return action;
    }


    public static Action<object, object> OpenInstanceAction1Method(this Type type, Type paramType1, MethodInfo method)
    {
        //Get the create open instance method that will make the closed specialization that can create the delegate for us.
        var openMethod = GetCachedMethod(typeof(GenericEventManager), "OpenInstanceAction1MethodCreator", BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
        //Bake MakeGenericMethod just as generic method arguments are being baked, So we can then just setup the <,> and done.
        var closeOpenMethod = openMethod.MakeGenericMethod(new Type[] { type, paramType1 });
        //Invoke the closed open method since this returns the delegate and set it all up
        var resultDelegate = closeOpenMethod.Invoke(null, new object[] { method });
        //Return the resulting delegate to the caller
        return (Action<object, object>)resultDelegate;
    }
    /// <summary>
    /// TParam1 is the exact parameter type, so the (TParam1) cast inside succeeds only if the
    /// caller already converted the value.
    /// </summary>
    public static Action<object, object> OpenInstanceAction1MethodCreator<TTarget, TParam1>(MethodInfo method) where TTarget : class
    {
        var del = (Action<TTarget, TParam1>)Delegate.CreateDelegate(typeof(Action<TTarget, TParam1>), null, method);
        Action<object, object> action = (target, param1) => del((TTarget)target, (TParam1)param1);
        return action;
    }


    public static Action<object, object, object> OpenInstanceAction2Method(this Type type, Type paramType1, Type paramType2, MethodInfo method)
    {
        //Get the create open instance method that will make the closed specialization that can create the delegate for us.
        var openMethod = GetCachedMethod(typeof(GenericEventManager), "OpenInstanceAction2MethodCreator", BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
        //Bake MakeGenericMethod just as generic method arguments are being baked, So we can then just setup the <,> and done.
        var closeOpenMethod = openMethod.MakeGenericMethod(new Type[] { type, paramType1, paramType2 });
        //Invoke the closed open method since this returns the delegate and set it all up
        var resultDelegate = closeOpenMethod.Invoke(null, new object[] { method });
        //Return the resulting delegate to the caller
        return (Action<object, object, object>)resultDelegate;
    }
    public static Action<object, object, object> OpenInstanceAction2MethodCreator<TTarget, TParam1, TParam2>(MethodInfo method) where TTarget : class
    {
        var del = (Action<TTarget, TParam1, TParam2>)Delegate.CreateDelegate(typeof(Action<TTarget, TParam1, TParam2>), null, method);
        Action<object, object, object> action = (target, param1, param2) => del((TTarget)target, (TParam1)param1, (TParam2)param2);
        return action;
    }

    public static Func<object, object> OpenInstanceFunc0Method(this Type type, Type returnType, MethodInfo method)
    {
        //Get the create open instance method that will make the closed specialization that can create the delegate for us.
        var openMethod = GetCachedMethod(typeof(GenericEventManager), "OpenInstanceFunc0MethodCreator", BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
        //Bake MakeGenericMethod just as generic method arguments are being baked, So we can then just setup the <,> and done.
        var closeOpenMethod = openMethod.MakeGenericMethod(new Type[] { type, returnType });
        //Invoke the closed open method since this returns the delegate and set it all up
        var resultDelegate = closeOpenMethod.Invoke(null, new object[] { method });
        //Return the resulting delegate to the caller
        return (Func<object, object>)resultDelegate;
    }
    public static Func<object, object> OpenInstanceFunc0MethodCreator<TTarget, TReturn>(MethodInfo method) where TTarget : class
    {
        var func = (Func<TTarget, TReturn>)Delegate.CreateDelegate(typeof(Func<TTarget, TReturn>), null, method);
        Func<object, object> delegated = (target) => func((TTarget)target);
        return delegated;
    }

    public static Func<object, object, object> OpenInstanceFunc1Method(this Type type, Type paramType1, Type returnType, MethodInfo method)
    {
        //Get the create open instance method that will make the closed specialization that can create the delegate for us.
        var openMethod = GetCachedMethod(typeof(GenericEventManager), "OpenInstanceFunc1MethodCreator", BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
        //Bake MakeGenericMethod just as generic method arguments are being baked, So we can then just setup the <,> and done.
        var closeOpenMethod = openMethod.MakeGenericMethod(new Type[] { type, paramType1, returnType });
        //Invoke the closed open method since this returns the delegate and set it all up
        var resultDelegate = closeOpenMethod.Invoke(null, new object[] { method });
        //Return the resulting delegate to the caller
        return (Func<object, object, object>)resultDelegate;
    }
    public static Func<object, object, object> OpenInstanceFunc1MethodCreator<TTarget, TParam1, TReturn>(MethodInfo method) where TTarget : class
    {
        var func = (Func<TTarget, TParam1, TReturn>)Delegate.CreateDelegate(typeof(Func<TTarget, TParam1, TReturn>), null, method);
        Func<object, object, object> delegated = (target, param1) => func((TTarget)target, (TParam1)param1);
        return delegated;
    }

    public static Func<object, object, object, object> OpenInstanceFunc2Method(this Type type, Type paramType1, Type paramType2, Type returnType, MethodInfo method)
    {
        //Get the create open instance method that will make the closed specialization that can create the delegate for us.
        var openMethod = GetCachedMethod(typeof(GenericEventManager), "OpenInstanceFunc2MethodCreator", BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
        //Bake MakeGenericMethod just as generic method arguments are being baked, So we can then just setup the <,> and done.
        var closeOpenMethod = openMethod.MakeGenericMethod(new Type[] { type, paramType1, paramType2, returnType });
        //Invoke the closed open method since this returns the delegate and set it all up
        var resultDelegate = closeOpenMethod.Invoke(null, new object[] { method });
        //Return the resulting delegate to the caller
        return (Func<object, object, object, object>)resultDelegate;
    }
    public static Func<object, object, object, object> OpenInstanceFunc2MethodCreator<TTarget, TParam1, TParam2, TReturn>(MethodInfo method) where TTarget : class
    {
        var func = (Func<TTarget, TParam1, TParam2, TReturn>)Delegate.CreateDelegate(typeof(Func<TTarget, TParam1, TParam2, TReturn>), null, method);
        Func<object, object, object, object> delegated = (target, param1, param2) => func((TTarget)target, (TParam1)param1, (TParam2)param2);
        return delegated;
    }

    public static MethodInfo GetCachedMethod(string type, string methodName, BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public)
    {
        return GetCachedMethod(Type.GetType(type), methodName, flags);
    }
    /// <summary>
    /// If the method is not found, null is cached for that type, name and flags.
    /// </summary>
    public static MethodInfo GetCachedMethod(Type type, string methodName, BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public)
    {
        MethodInfo method = null;
        var methodKey = type.AssemblyQualifiedName + "|" + methodName + "|" + flags;
        if (!methodCache.TryGetValue(methodKey, out method))
        {
            method = type.GetMethod(methodName, flags);
            methodCache.Add(methodKey, method);
        }
        return method;
    }
}
