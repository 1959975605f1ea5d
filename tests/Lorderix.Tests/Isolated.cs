using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

namespace Lorderix.Tests
{
    /// <summary>
    /// Runs a test body in a fresh load of the program's assemblies, so each test starts the program as a new
    /// process would: with no static state (singletons, the engine, the server) left by another test.
    /// </summary>
    public static class Isolated
    {
        static readonly string[] Fresh = { "Lorderix", "UnityEngine", "Plugins", "GameServer", "Player", "Lorderix.Tests" };

        sealed class Context : AssemblyLoadContext
        {
            public Context() : base("isolated test", true)
            {
            }

            protected override Assembly Load(AssemblyName name)
            {
                return Array.IndexOf(Fresh, name.Name) < 0 ? null
                    : LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
            }
        }

        public static void Run(Action body)
        {
            var context = new Context();
            try
            {
                var type = context.LoadFromAssemblyName(typeof(Isolated).Assembly.GetName()).GetType(body.Method.DeclaringType.FullName);
                var method = type.GetMethod(body.Method.Name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                method.Invoke(method.IsStatic ? null : Activator.CreateInstance(type, true), null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            finally
            {
                context.Unload();
            }
        }
    }
}
