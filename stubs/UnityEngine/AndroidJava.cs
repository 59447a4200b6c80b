// Stand-in for Unity's bridge to Android's Java objects (AndroidJavaClass, AndroidJavaObject), for what the
// game asks of the device: UnityPlayer's current activity, its package manager, and an app's launch intent
// by package name, which Android gives only for an installed app (else null). This device has no app
// installed besides the game, unless a test's own call adds one to InstalledPackages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal static readonly HashSet<string> InstalledPackages = new HashSet<string>();
		readonly string className;

		public AndroidJavaObject(string className) { this.className = className; }

		public T Call<T>(string methodName, params object[] args)
		{
			if (className == "android.app.Activity" && methodName == "getPackageManager")
				return (T)(object)new AndroidJavaObject("android.content.pm.PackageManager");
			if (className == "android.content.pm.PackageManager" && methodName == "getLaunchIntentForPackage")
				return (T)(object)(InstalledPackages.Contains((string)args[0]) ? new AndroidJavaObject("android.content.Intent") : null);
			throw new MissingMethodException(className, methodName);
		}

		public T GetStatic<T>(string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
				return (T)(object)new AndroidJavaObject("android.app.Activity");
			throw new MissingFieldException(className, fieldName);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
