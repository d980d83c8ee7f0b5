// Stand-in for the engine's (Unity 4) bridge to Java: AndroidJavaClass names a Java class, and here
// it finds the C# stand-in of that class by its full name (stubs/Android). Calls, statics and
// returned objects go through reflection, as the bridge goes through JNI.
using System;
using System.Reflection;

namespace UnityEngine {
    public class AndroidJavaObject : IDisposable {
        internal readonly object target;
        internal readonly Type type;

        internal AndroidJavaObject(object target, Type type) {
            this.target = target;
            this.type = type;
        }

        /// <summary>
        /// This stub releases nothing, unlike Unity, where Dispose frees the Java-side reference
        /// the object holds.
        /// </summary>
        public void Dispose() { }

        public void Call(string methodName, params object[] args) {
            Invoke(target, methodName, args);
        }

        public T Call<T>(string methodName, params object[] args) {
            return Wrap<T>(Invoke(target, methodName, args));
        }

        public T CallStatic<T>(string methodName, params object[] args) {
            return Wrap<T>(Invoke(null, methodName, args));
        }

        public void CallStatic(string methodName, params object[] args) {
            Invoke(null, methodName, args);
        }

        public T GetStatic<T>(string fieldName) {
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo field = type.GetField(fieldName, flags);
            if (field != null) {
                return Wrap<T>(field.GetValue(null));
            }
            PropertyInfo property = type.GetProperty(fieldName, flags);
            if (property != null) {
                return Wrap<T>(property.GetValue(null));
            }
            throw new Exception("java.lang.NoSuchFieldError: " + fieldName);
        }

        object Invoke(object instance, string methodName, object[] args) {
            object[] plain = new object[args.Length];
            for (int i = 0; i < args.Length; i++) {
                AndroidJavaObject wrapped = args[i] as AndroidJavaObject;
                plain[i] = wrapped != null ? wrapped.target : args[i];
            }
            BindingFlags flags = BindingFlags.Public | (instance == null ? BindingFlags.Static : BindingFlags.Instance);
            Type on = instance == null ? type : instance.GetType();
            foreach (MethodInfo m in on.GetMethods(flags)) {
                if (m.Name == methodName && Matches(m.GetParameters(), plain)) {
                    try {
                        return m.Invoke(instance, plain);
                    } catch (TargetInvocationException e) {
                        throw new Exception("java exception in " + methodName + ": " + e.InnerException.Message, e.InnerException);
                    }
                }
            }
            // A missing method throws a plain Exception in this stub, where Unity throws an
            // AndroidJavaException.
            throw new Exception("java.lang.NoSuchMethodError: " + methodName);
        }

        static bool Matches(ParameterInfo[] parameters, object[] args) {
            if (parameters.Length != args.Length) {
                return false;
            }
            for (int i = 0; i < args.Length; i++) {
                if (args[i] != null && !parameters[i].ParameterType.IsInstanceOfType(args[i])) {
                    return false;
                }
            }
            return true;
        }

        static T Wrap<T>(object value) {
            if (typeof(T) == typeof(AndroidJavaObject)) {
                return value == null ? default(T) : (T)(object)new AndroidJavaObject(value, value.GetType());
            }
            if (typeof(T) == typeof(AndroidJavaObject[])) {
                Array items = (Array)value;
                AndroidJavaObject[] wrapped = new AndroidJavaObject[items.Length];
                for (int i = 0; i < items.Length; i++) {
                    object item = items.GetValue(i);
                    wrapped[i] = new AndroidJavaObject(item, item.GetType());
                }
                return (T)(object)wrapped;
            }
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass(string className) : base(null, FindClass(className)) { }

        static Type FindClass(string className) {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
                Type t = assembly.GetType(className);
                if (t != null) {
                    return t;
                }
            }
            // An unknown class name throws a plain Exception in this stub, where Unity throws an
            // AndroidJavaException.
            throw new Exception("java.lang.ClassNotFoundException: " + className);
        }
    }
}
