// Stand-in for WebActivator, which no registry serves: the two assembly attributes that the study
// app's start-up uses. ASP.NET runs ActivationManager.Run before Application_Start; it calls every
// PreApplicationStartMethod named in the bin folder's assemblies, and the ApplicationShutdownMethods
// when the application's domain unloads.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;

[assembly: PreApplicationStartMethod(typeof(WebActivator.ActivationManager), "Run")]

namespace WebActivator
{
    public abstract class MethodAttribute : Attribute
    {
        protected MethodAttribute(Type type, string methodName)
        {
            Type = type;
            MethodName = methodName;
        }

        public Type Type { get; private set; }
        public string MethodName { get; private set; }

        internal void Invoke()
        {
            Type.GetMethod(MethodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null);
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class PreApplicationStartMethodAttribute : MethodAttribute
    {
        public PreApplicationStartMethodAttribute(Type type, string methodName) : base(type, methodName) { }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ApplicationShutdownMethodAttribute : MethodAttribute
    {
        public ApplicationShutdownMethodAttribute(Type type, string methodName) : base(type, methodName) { }
    }

    public static class ActivationManager
    {
        public static void Run()
        {
            var assemblies = Directory.GetFiles(HttpRuntime.BinDirectory, "*.dll")
                .Select(path => Assembly.Load(AssemblyName.GetAssemblyName(path))).ToList();
            foreach (var start in assemblies.SelectMany(a => a.GetCustomAttributes(typeof(PreApplicationStartMethodAttribute), false)))
                ((MethodAttribute)start).Invoke();
            var shutdowns = assemblies.SelectMany(a => a.GetCustomAttributes(typeof(ApplicationShutdownMethodAttribute), false)).ToList();
            AppDomain.CurrentDomain.DomainUnload += (sender, e) => shutdowns.ForEach(s => ((MethodAttribute)s).Invoke());
        }
    }
}
