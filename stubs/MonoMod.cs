// Stand-in for MonoMod.RuntimeDetour (and its HookGen), the detour library BepInEx ships. A hook
// really detours the method, through Lib.Harmony: a Harmony prefix calls the newest hook and skips
// the original. The hook gets an orig delegate, then self, then the arguments; orig runs the hook
// before it, and the first one's orig runs the original.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace MonoMod.RuntimeDetour
{
    public class Hook(MethodBase from, Delegate to)
    {
        public void Apply() => Detours.Add(from, to);
    }

    internal static class Detours
    {
        private static readonly Dictionary<MethodBase, List<Delegate>> hooks = new Dictionary<MethodBase, List<Delegate>>();
#if NET
        private static readonly HarmonyLib.Harmony harmony = new HarmonyLib.Harmony("MonoMod.RuntimeDetour.StandIn");
#endif
        /// <summary>Set while orig calls the original, so that the prefix lets that one call through.</summary>
        [ThreadStatic]
        private static bool bypass;

        internal static void Add(MethodBase method, Delegate hook)
        {
            if (!hooks.TryGetValue(method, out List<Delegate> methodHooks))
            {
                hooks[method] = methodHooks = new List<Delegate>();
#if NET
                string prefix = ((MethodInfo)method).ReturnType == typeof(void) ? nameof(PrefixVoid) : nameof(Prefix);
                harmony.Patch(method, prefix: new HarmonyLib.HarmonyMethod(typeof(Detours).GetMethod(prefix, BindingFlags.Static | BindingFlags.NonPublic)));
#endif
            }
            methodHooks.Add(hook);
        }

        private static bool PrefixVoid(MethodBase __originalMethod, object __instance, object[] __args)
        {
            if (bypass)
            {
                bypass = false;
                return true;
            }
            Call(__originalMethod, hooks[__originalMethod].Count - 1, __instance, __args);
            return false;
        }

        private static bool Prefix(MethodBase __originalMethod, object __instance, object[] __args, ref object __result)
        {
            if (bypass)
            {
                bypass = false;
                return true;
            }
            __result = Call(__originalMethod, hooks[__originalMethod].Count - 1, __instance, __args);
            return false;
        }

        private static object Call(MethodBase method, int depth, object self, object[] args)
        {
            try
            {
                if (depth < 0)
                {
                    bypass = true;
                    return method.Invoke(self, args);
                }
                Delegate hook = hooks[method][depth];
                Type origType = hook.GetType().GetMethod("Invoke").GetParameters()[0].ParameterType;
                Delegate orig = Orig(origType, origArgs => Call(method, depth - 1, origArgs[0], origArgs.Skip(1).ToArray()));
                return hook.DynamicInvoke(new object[] { orig, self }.Concat(args).ToArray());
            }
            catch (TargetInvocationException exception)
            {
                ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                throw;
            }
            finally
            {
                bypass = false;
            }
        }

        /// <summary>Builds a delegate of the hook's orig type that hands its arguments to call.</summary>
        private static Delegate Orig(Type delegateType, Func<object[], object> call)
        {
            MethodInfo invoke = delegateType.GetMethod("Invoke");
            ParameterExpression[] parameters = invoke.GetParameters().Select(parameter => Expression.Parameter(parameter.ParameterType)).ToArray();
            Expression body = Expression.Invoke(Expression.Constant(call), Expression.NewArrayInit(typeof(object), parameters.Select(parameter => Expression.Convert(parameter, typeof(object)))));
            return Expression.Lambda(delegateType, invoke.ReturnType == typeof(void) ? body : Expression.Convert(body, invoke.ReturnType), parameters).Compile();
        }
    }
}

namespace MonoMod.RuntimeDetour.HookGen
{
    public static class HookEndpointManager
    {
        public static void Add(MethodBase method, Delegate hookDelegate) => Detours.Add(method, hookDelegate);
    }
}
