// Stand-in for the parts of Mono.Android (the phone's API) that the app calls. No phone exists
// here: Launch plays the part of Android starting the app's main launcher activity.
using System;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual void OnBackPressed()
        {
        }

        /// <summary>
        /// Starts the installed app as Android does: its MainLauncher activity is created, the
        /// application context takes the package's name and version, then OnCreate runs.
        /// </summary>
        public static Activity Launch(Assembly package)
        {
            var type = package.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var version = package.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion.Split('+')[0];
            Application.Context = new Context { PackageName = package.GetName().Name, PackageManager = new PackageManager(new PackageInfo { VersionName = version }) };
            var activity = (Activity)Activator.CreateInstance(type);
            activity.OnCreate(null);
            return activity;
        }
    }

    public class Application
    {
        public static Context Context { get; internal set; }
    }
}

namespace Android.Content
{
    public class Context
    {
        public string PackageName { get; internal set; }
        public PackageManager PackageManager { get; internal set; }
    }
}

namespace Android.Content.PM
{
    public enum PackageInfoFlags
    {
        MetaData = 128
    }

    public class PackageInfo
    {
        public string VersionName { get; internal set; }
    }

    public class PackageManager
    {
        readonly PackageInfo installed;

        internal PackageManager(PackageInfo installed)
        {
            this.installed = installed;
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != Android.App.Application.Context.PackageName)
                throw new ArgumentException("Package not installed: " + packageName);
            return installed;
        }
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
