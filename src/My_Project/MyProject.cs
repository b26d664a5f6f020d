using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Resources;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace PackageIO.My.Resources
{
	[global::Microsoft.VisualBasic.CompilerServices.StandardModule]
	[DebuggerNonUserCode]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	[HideModuleName]
	internal sealed class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (IsSameResource(resourceMan, null))
				{
					resourceMan = new ResourceManager("PackageIO.Resources", GetResourceType(typeof(Resources).TypeHandle).Assembly);
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return resourceCulture;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				resourceCulture = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsSameResource(object first, object second)
		{
			return object.ReferenceEquals(first, second);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Type GetResourceType(RuntimeTypeHandle handle)
		{
			return Type.GetTypeFromHandle(handle);
		}
	}
}
namespace PackageIO.My
{
	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	internal sealed class MySettings : ApplicationSettingsBase
	{
		private static MySettings defaultInstance;

		[MethodImpl(MethodImplOptions.NoInlining)]
		static MySettings()
		{
			InitializeSettings();
			defaultInstance = (MySettings)WrapSettings(new MySettings());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DebuggerNonUserCode]
		public MySettings()
		{
		}

		public static MySettings Default
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return defaultInstance;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InitializeSettings()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object WrapSettings(object settings)
		{
			return ApplicationSettingsBase.Synchronized((SettingsBase)settings);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SaveSettings(object settings)
		{
			((MySettings)settings).Save();
		}
	}
	[StandardModule]
	[DebuggerNonUserCode]
	[HideModuleName]
	internal sealed class MySettingsProperty
	{
		[HelpKeyword("My.Settings")]
		internal static MySettings Settings
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return MySettings.Default;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetSettingsValue()
		{
			return MySettings.Default;
		}
	}
}
