// Stand-in for Unity's engine: the Java bridge, dispatching by Java class name to the C# type of that full name.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject
	{
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic;
		internal Type type;
		internal object obj;

		internal AndroidJavaObject(object wrapped) { obj = wrapped; type = wrapped.GetType(); }
		protected AndroidJavaObject(string className, bool classOnly)
		{
			// The class name is turned into the C# type of that full name through
			// Runtime.FindType, where Unity on Android loads a Java class through JNI.
			type = Runtime.FindType(className);
			if (type == null) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
		}
		public AndroidJavaObject(string className, params object[] args) : this(className, true)
		{
			args = Unwrap(args);
			foreach (ConstructorInfo c in type.GetConstructors(Any | BindingFlags.Instance))
				if (Fits(c.GetParameters(), args)) { obj = c.Invoke(args); return; }
			throw new AndroidJavaException("java.lang.NoSuchMethodError: no constructor of " + className + " takes " + args.Length + " arguments");
		}

		public void Call(string methodName, params object[] args) { Invoke(obj, BindingFlags.Instance, methodName, args); }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Convert<ReturnType>(Invoke(obj, BindingFlags.Instance, methodName, args)); }
		public FieldType GetStatic<FieldType>(string fieldName) { return Convert<FieldType>(Read(null, BindingFlags.Static, fieldName)); }

		static object[] Unwrap(object[] args)
		{
			args = args ?? new object[0];
			return Array.ConvertAll(args, a => a is AndroidJavaObject ? ((AndroidJavaObject)a).obj : a);
		}
		static bool Fits(ParameterInfo[] ps, object[] args)
		{
			if (ps.Length != args.Length) return false;
			for (int i = 0; i < ps.Length; i++)
				if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
			return true;
		}
		object Invoke(object target, BindingFlags kind, string name, object[] args)
		{
			args = Unwrap(args);
			foreach (MethodInfo m in type.GetMethods(Any | kind))
				if (m.Name == name && Fits(m.GetParameters(), args))
				{
					try { return m.Invoke(target, args); }
					catch (TargetInvocationException e) { throw new AndroidJavaException(e.InnerException.ToString()); }
				}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: " + type.FullName + "." + name);
		}
		object Read(object target, BindingFlags kind, string name)
		{
			FieldInfo f = type.GetField(name, Any | kind);
			if (f != null) return f.GetValue(target);
			PropertyInfo p = type.GetProperty(name, Any | kind);
			if (p != null) return p.GetValue(target);
			throw new AndroidJavaException("java.lang.NoSuchFieldError: " + type.FullName + "." + name);
		}
		static T Convert<T>(object value)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return value == null ? default(T) : (T)(object)new AndroidJavaObject(value);
			if (value == null) return default(T);
			return value is T || !(value is IConvertible) ? (T)value : (T)System.Convert.ChangeType(value, typeof(T));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true) { }
	}
}
