// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject, AndroidJavaProxy,
// AndroidJNIHelper) and the phone app's Java side behind it: each call is logged and recorded in
// Host.AndroidCalls; typed calls and field reads answer what the host set in Host.AndroidAnswers
// for that name, else the type's default. Also the AOT attribute that marks native callbacks.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal readonly string className;
        internal object wrapped;
        private readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        private void Record(string method, object[] args)
        {
            Debug.Log("java " + className + "." + method + "(" + string.Join(", ", args ?? new object[0]) + ")");
            Host.AndroidCalls.Add((className, method, args ?? new object[0]));
        }

        public void Call(string methodName, params object[] args)
        {
            Record(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            return Host.Answer<T>(methodName);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Record(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            return Host.Answer<T>(methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Host.Answer<T>(fieldName);
        }

        public T Get<T>(string fieldName)
        {
            return fields.TryGetValue(fieldName, out var v) && v is T t ? t : Host.Answer<T>(fieldName);
        }

        public void Set<T>(string fieldName, T val)
        {
            fields[fieldName] = val;
        }

        /// <summary>A handle to the wrapped value (or this object) that AndroidJNIHelper turns back.</summary>
        public IntPtr GetRawObject()
        {
            return GCHandle.ToIntPtr(GCHandle.Alloc(wrapped ?? this));
        }

        /// <summary>Nothing to release: no Java reference stands behind this object.</summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    /// <summary>A C# object the Java side calls: Invoke runs the method of that name.</summary>
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            this.javaInterface = javaInterface;
        }

        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            var m = GetType().GetMethod(methodName);
            if (m == null) throw new MissingMethodException(GetType().Name, methodName);
            return m.Invoke(this, args) as AndroidJavaObject;
        }
    }

    public static class AndroidJNIHelper
    {
        public static T ConvertFromJNIArray<T>(IntPtr array)
        {
            var handle = GCHandle.FromIntPtr(array);
            var value = handle.Target;
            handle.Free();
            return (T)value;
        }
    }
}

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}
