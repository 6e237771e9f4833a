// Stand-in for the Android platform: Java.Lang, Java.Util, Javax.Crypto and Android.Runtime of Mono.Android.
using System;
using System.Collections.Generic;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public IntPtr Handle { get; private set; } = new IntPtr(1);
        public void Dispose() { Handle = IntPtr.Zero; }
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
    }
    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }
    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }

    public interface IRunnable { void Run(); }

    public class Runnable : Object, IRunnable
    {
        readonly Action handler;
        public Runnable(Action handler) { this.handler = handler; }
        public void Run() { handler(); }
    }

    public class Class : Object
    {
        readonly Type type;
        Class(Type type) { this.type = type; }
        public static Class FromType(Type type) { return new Class(type); }
        // Xamarin's Java name of a managed type without [Register]: lower-cased namespace + type name
        public string CanonicalName { get { return type.Namespace.ToLowerInvariant() + "." + type.Name; } }
    }
}

namespace Java.Util { internal static class NamespaceAnchor { } }
namespace Java.Util.Concurrent { internal static class NamespaceAnchor { } }
namespace Javax.Crypto { internal static class NamespaceAnchor { } }

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Field | AttributeTargets.Property)]
    public class GeneratedEnumAttribute : Attribute { }

    public static class ResourceIdManager
    {
        // Xamarin calls this from Resource's static constructor: the device learns the app's resource ids.
        public static void UpdateIdValues() { Android.Host.Device.LoadResourceIds(); }
    }
}
