// Stand-in for UnityEngine.AndroidJavaObject: the "Java class" is the C# class of the same full name, called by reflection.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		static bool scanned;
		readonly object instance;

		public AndroidJavaObject(string className, params object[] args)
		{
			var type = Find(className);
			if (type is null && !scanned)
			{
				scanned = true;
				foreach (var dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
					try { Assembly.Load(AssemblyName.GetAssemblyName(dll)); } catch (Exception) { }
				type = Find(className);
			}
			if (type is null) throw new TypeLoadException("Java class not found: " + className);
			instance = Activator.CreateInstance(type, args.Length == 0 ? null : args);
		}

		static Type Find(string name) => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);

		public void Call(string methodName, params object[] args) => Invoke(methodName, args);
		public T Call<T>(string methodName, params object[] args) => (T)Invoke(methodName, args);

		object Invoke(string methodName, object[] args)
		{
			// Picks the first public method with this name and argument count and ignores argument
			// types, unlike Unity, which matches the Java signature.
			var method = instance.GetType().GetMethods().First(m => m.Name == methodName && m.GetParameters().Length == args.Length);
			try { return method.Invoke(instance, args); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
		}
	}
}
