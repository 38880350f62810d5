/*
 * Builds the flyout menu page and writes the installed Android app's version name into the page's
 * footer label.
 */
using Android.Content;
using Android.Content.PM;
using Android.OS;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelsaRia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlyoutMenuPage : ContentPage
    {
        public FlyoutMenuPage()
        {
            // Creates the XAML-defined controls, so it must run before lblFooter is used.
            InitializeComponent();

            var context = Android.App.Application.Context;
            // Looks up this app's own package by its package name.
            var version = context.PackageManager.GetPackageInfo(context.PackageName, PackageInfoFlags.MetaData).VersionName;
            lblFooter.Text = "BRILETEC Mobile Version " + version;
        }
    }
}
