/*
 * Looks up objects in resource sets embedded in the executing assembly, picking the most specific
 * set for the profile's compliance region, product code and UI language. GetObject consults the
 * _resources dictionary through GetValueOr and falls back to LoadResource. LoadResource tries four
 * base names in turn, from region, product and language down to the bare root, and returns the
 * first non-null hit. The culture is read once in the constructor. A resource manager factory can
 * be injected; otherwise a standard ResourceManager is built for each attempt.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.Core
{
	public class NewDataManager : INewDataManager
	{
		private const string NEWDATABASE_ROOT = "VALNEVIK.Huxley.Services.NewDatabase";
		private const string NEWDATABASE_BASE = "Data";

		private readonly IProductProfile _productProfile;
		private readonly CultureInfo _currentCulture;
		private readonly Assembly _assembly;
		private readonly IDictionary<string, object> _resources = new Dictionary<string, object>();
		private readonly Func<string, Assembly, ResourceManager> _resourceManagerFactory;

		public NewDataManager(IProductProfile profile, Func<string, Assembly, ResourceManager> resourceManagerFactory = null)
		{
			if (profile == null)
			{
				throw new ArgumentNullException("profile");
			}
			_productProfile = profile;
			// Captured once, so later changes to the thread's UI culture do not change which
			// resource sets this instance searches.
			_currentCulture = Thread.CurrentThread.CurrentUICulture;

			_assembly = Assembly.GetExecutingAssembly();
			// A null factory argument falls back to building a plain ResourceManager for the given
			// base name and assembly.
			_resourceManagerFactory = resourceManagerFactory ?? ((baseName, assembly) => new ResourceManager(baseName, assembly));
		}

		public object GetObject(string resourceName)
		{
			return _resources.GetValueOr(resourceName, () => LoadResource(resourceName));
		}

		private object LoadResource(string resourceName)
		{
			var region = _productProfile.ComplianceRegion;
			// For a region printing as "Abc", product code 2 and language "en", this gives
			// "VALNEVIK.Huxley.Services.NewDatabase.Abc.ABC2.en.Data".
			string baseName = string.Format(
				"{0}.{1}.{2}.{3}.{4}",
				NEWDATABASE_ROOT,
				region,
				region.ToString().ToUpper(_currentCulture) + ((int)_productProfile.ProductCode).ToString(_currentCulture.NumberFormat),
				_currentCulture.TwoLetterISOLanguageName.ToLower(_currentCulture),
				NEWDATABASE_BASE
			);

			try
			{
				// A missing resource set and a set that lacks this name both fall through to the
				// next, less specific base name.
				object resource = _resourceManagerFactory(baseName, _assembly).GetObject(resourceName);
				if (resource != null)
				{
					return resource;
				}
			}
			catch (MissingManifestResourceException)
			{
				// Fall back to less-specific resource
			}

			baseName = string.Format(
				"{0}.{1}.{2}.{3}",
				NEWDATABASE_ROOT,
				region,
				region.ToString().ToUpper(_currentCulture) + ((int)_productProfile.ProductCode).ToString(_currentCulture.NumberFormat),
				NEWDATABASE_BASE
			);

			try
			{
				object resource = _resourceManagerFactory(baseName, _assembly).GetObject(resourceName);
				if (resource != null)
				{
					return resource;
				}
			}
			catch (MissingManifestResourceException)
			{
				// Fall back to less-specific resource
			}

			baseName = string.Format(
				"{0}.{1}.{2}",
				NEWDATABASE_ROOT,
				region,
				NEWDATABASE_BASE
			);

			try
			{
				object resource = _resourceManagerFactory(baseName, _assembly).GetObject(resourceName);
				if (resource != null)
				{
					return resource;
				}
			}
			catch (MissingManifestResourceException)
			{
				// Fall back to less-specific resource
			}

			baseName = string.Format(
				"{0}.{1}",
				NEWDATABASE_ROOT,
				NEWDATABASE_BASE
			);

			try
			{
				object resource = _resourceManagerFactory(baseName, _assembly).GetObject(resourceName);
				if (resource != null)
				{
					return resource;
				}
			}
			catch (MissingManifestResourceException)
			{
				// Nothing found, return null
			}

			// Reached only when none of the four sets yields the name; exceptions other than
			// MissingManifestResourceException propagate to the caller.
			return null;
		}
	}
}
