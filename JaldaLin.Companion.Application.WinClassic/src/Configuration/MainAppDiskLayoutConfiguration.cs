/*
 * Supplies the main application's disk layout by giving the shared WinClassic base class a
 * per-user root under the local application data folder and a log folder name, then exposing the
 * base values through explicit IDiskLayoutConfiguration members. The constructor is private, so
 * instances come only from CreateAndRegister, which binds the one instance into the container as
 * IDiskLayoutConfiguration.
 */
using System;
using System.IO;
using JaldaLin.Companion.Configuration;
using JaldaLin.Ioc;
using JaldaLin.Validations;

namespace JaldaLin.Companion.Application.WinClassic.Configuration
{
	internal class MainAppDiskLayoutConfiguration : CommonWinClassicDiskLayoutConfiguration, IDiskLayoutConfiguration
	{
		private const string CompanyName = "NorthwindLabs";
		private const string ProductName = "JaldaLinCompanion";

		private MainAppDiskLayoutConfiguration()
		{
		}

		/// <summary>
		/// The root combines three parts: the current user's LocalApplicationData folder, then the
		/// company folder, then the product folder. Each Windows user therefore gets separate
		/// configuration, update and log folders.
		/// </summary>
		protected override string ApplicationRootFolder
		{
			get
			{
				return Path.Combine(
						Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
						CompanyName,
						ProductName);
			}
		}

		protected override string LogFolderName
		{
			// This value is handed to the base class as the name of the log folder, so main-app
			// logs are kept apart from other components' logs.
			get => "Main";
		}

		#region Backwards support
		/// <summary>
		/// These members are explicit, so they are reachable only through an
		/// IDiskLayoutConfiguration reference, and each one returns the matching base-class value
		/// unchanged.
		/// </summary>
		string IDiskLayoutConfiguration.GlobalConfigurationFolderPath => base.GlobalConfigurationFolderPath;

		string IDiskLayoutConfiguration.ClientFolderPathFormat => base.ClientFolderPathFormat;

		string IDiskLayoutConfiguration.ClientConfigurationFolderPathFormat => base.ClientConfigurationFolderPathFormat;

		int IDiskLayoutConfiguration.ClientConfigurationMaxEmbeddedKeyValueSizeCharacters => base.ClientConfigurationMaxEmbeddedKeyValueSizeCharacters;

		string IDiskLayoutConfiguration.MainApplicationCurrentVersionFilePath => base.MainApplicationCurrentVersionFilePath;

		string IDiskLayoutConfiguration.MainApplicationNextVersionFolderPath => base.MainApplicationNextVersionFolderPath;

		string IDiskLayoutConfiguration.MainApplicationPreviousVersionFolderPath => base.MainApplicationPreviousVersionFolderPath;

		string IDiskLayoutConfiguration.UpdatesFolderPath => base.UpdatesFolderPath;

		string IDiskLayoutConfiguration.CurrentActiveUpdateFolderPath => base.CurrentActiveUpdateFolderPath;

		string IDiskLayoutConfiguration.LauncherFileName => base.LauncherFileName;
		
		string IDiskLayoutConfiguration.MainAppFileName => base.MainAppFileName;

		string IDiskLayoutConfiguration.LauncherFilePath => base.LauncherFilePath;

		string IDiskLayoutConfiguration.LogFolderPath => base.LogFolderPath;

		long IDiskLayoutConfiguration.LogFileSizeBytes => base.LogFileSizeBytes;

		int IDiskLayoutConfiguration.LogFileCount => base.LogFileCount;
		#endregion Backwards support

		// bind instance
		public static MainAppDiskLayoutConfiguration CreateAndRegister(IComponentContainer ioc)
		{
			var config = new MainAppDiskLayoutConfiguration();

			// Registering an instance means every resolution of IDiskLayoutConfiguration returns
			// this same object.
			ioc.BindToInstance<IDiskLayoutConfiguration>(config);

			return config;
		}
	}
}
