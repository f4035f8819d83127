// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass: each call is written to standard error; java.util.Locale answers from env DEVICE_LOCALE (default "en_US").
using System;
using System.Globalization;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string className;

		public AndroidJavaObject(string className, params object[] args) : this(className) { Record("new", args); }
		internal AndroidJavaObject(string className) { this.className = className; }

		public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { Record(methodName, args); return Answer<T>(methodName); }
		public T Call<T>(string methodName, params object[] args) { Record(methodName, args); return Answer<T>(methodName); }
		public void Dispose() { }

		void Record(string methodName, object[] args)
		{
			Console.Error.WriteLine("Android: " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
		}

		// Only java.util.Locale answers: getDefault gives the device locale, whose toString is e.g. "zh_TW" and getDisplayLanguage its language's own name.
		T Answer<T>(string methodName)
		{
			if (className != "java.util.Locale") return default(T);
			string locale = Environment.GetEnvironmentVariable("DEVICE_LOCALE");
			if (string.IsNullOrEmpty(locale)) locale = "en_US";
			object answer = null;
			if (methodName == "getDefault") answer = new AndroidJavaObject(className);
			else if (methodName == "toString") answer = locale;
			else if (methodName == "getDisplayLanguage")
			{
				string language = locale.Split('_')[0];
				try { answer = CultureInfo.GetCultureInfo(language).NativeName; }
				catch (CultureNotFoundException) { answer = language; }
			}
			return answer is T t ? t : default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
