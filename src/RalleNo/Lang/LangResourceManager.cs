/*
 * Serves localized strings by finding, through reflection, a per-culture class with a static
 * ResourceManager property, and falls back to the manager exposed by Resources. Initialize takes
 * that fallback, stores this instance in the Resources field so later lookups come through here,
 * then picks a culture from the system language and sets it on the current thread. GetString goes
 * to InternalGetString, which asks GetResourceManager to walk the culture and its parents, while
 * GetResourceManagerProperty resolves each candidate type name.
 */
using System;
using System.Collections;
using System.Text;
using System.Threading;
using System.Globalization;
using System.Resources;
using System.Reflection;

namespace RalleNo.Lang
{
	class LangResourceManager : ResourceManager
	{
		public static string DefaultLang = "en";
		public static string DefaultCultureName = "en-US";

		/// <summary>
		/// Guards Initialize so its reflection and culture setup run at most once per instance.
		/// </summary>
		private bool init;
		/// <summary>
		/// Fallback used when no per-culture manager yields a string; filled by Initialize or the
		/// property setter.
		/// </summary>
		private ResourceManager defaultRes;

		private static LangResourceManager instance;

		public ResourceManager DefaultResourceManager
		{
			get {return defaultRes;}
			set {defaultRes = value;}
		}

		public LangResourceManager()
		{
			// Cache of resource sets keyed by culture name, used by InternalGetResourceSet.
			ResourceSets = new Hashtable();
		}

		public override string GetString (string name)
		{
			return InternalGetString(name, null, false);
		}

		public override string GetString (string name, CultureInfo culture)
		{
			return InternalGetString(name, culture, false);
		}

		/// <summary>
		/// When passCulture is false the found manager resolves the name with its own current UI
		/// culture rather than the given one. Any exception is swallowed, so a missing key or type
		/// yields null, not an error.
		/// </summary>
		public string InternalGetString(string name, CultureInfo culture, bool passCulture)
		{
			string result = null;

			try
			{
				if (culture == null)
				{
					culture = Thread.CurrentThread.CurrentUICulture;
				}

				try
				{
					ResourceManager resMan = GetResourceManager(culture, true);
					if (resMan != null)
					{
						result = (passCulture ? resMan.GetString(name, culture) : resMan.GetString(name));
					}
				}
				catch
				{
				}

				// The fallback lookup ignores the requested culture and uses the default manager's
				// own lookup.
				if (result == null)
				{
					ResourceManager baseResMan = defaultRes;
					if (baseResMan != null)
					{
						result = baseResMan.GetString(name);
					}
				}
			}
			catch
			{
			}

			return result;
		}

		public void Initialize()
		{
			try
			{
				if (init) return;
				init = true;

				// Hook in the default res manager if we can
				PropertyInfo prop = null;
				try
				{
					// The property is read before the field write below, so the captured value is
					// whatever the property returns before this instance is stored.
					prop = typeof(Resources).GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
					if (prop != null)
					{
						defaultRes = prop.GetValue(null, null) as ResourceManager;
					}
				}
				catch
				{
				}

				// Replace the default res manager with this one if we can
				FieldInfo field = null;
				try
				{
					field = typeof(Resources).GetField("resourceMan", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
					if (field != null)
					{
						field.SetValue(null, this);
					}
				}
				catch
				{
				}

				// Set the culture
				string cultureName = DefaultCultureName;
				int useEnglishLanguage = 0;
				try
				{
					TbReg tbReg = new TbReg("General");
					tbReg.GetIntValue("Use English language", ref useEnglishLanguage);
				}
				catch
				{
				}

				// A stored value of exactly 1 keeps en-US; any other value, or a failed read
				// leaving 0, lets the system language decide.
				if (useEnglishLanguage != 1)
				{
					switch (CultureInfo.CurrentCulture.ThreeLetterISOLanguageName)
					{
						case "jpn": cultureName = "ja-JP"; break;
						case "fra": cultureName = "fr-FR"; break;
						case "pol": cultureName = "pl-PL"; break;
						case "ces": cultureName = "cs-CZ"; break;
						case "deu": cultureName = "de-DE"; break;
						case "spa": cultureName = "es-ES"; break;
						case "ita": cultureName = "it-IT"; break;
						case "rus": cultureName = "ru-RU"; break;
						// Chinese is split by the Windows language name; any name other than CHS
						// or CHT leaves en-US.
						case "zho":
						{
							switch (CultureInfo.CurrentCulture.ThreeLetterWindowsLanguageName)
							{
								case "CHS": cultureName = "zh-CN"; break;
								case "CHT": cultureName = "zh-TW"; break;
							}
						}
						break;
						case "kor": cultureName = "ko-KR"; break;
						case "por": cultureName = "pt-BR"; break;
					}
				}

				// Setting both thread cultures makes formatting and resource lookup agree on the
				// chosen culture.
				if ((cultureName != null) && (cultureName.Length > 0))
				{
					CultureInfo cultureInfo = new CultureInfo(cultureName);
					Thread.CurrentThread.CurrentCulture = cultureInfo;
					Thread.CurrentThread.CurrentUICulture = cultureInfo;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Created lazily on first read; the setter can swap in another instance.
		/// </summary>
		public static LangResourceManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LangResourceManager();
				}
				return instance;
			}
			set
			{
				instance = value;
			}
		}

		/// <summary>
		/// Returns msg only while the UI culture's two-letter language is "en", otherwise alt.
		/// </summary>
		public static string DefaultMessage(string msg, string alt)
		{
			if (Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == DefaultLang) return msg;
			else return alt;
		}

		/// <summary>
		/// Returns null when no matching class exists for the culture or any parent tried.
		/// </summary>
		public static ResourceManager GetResourceManager(CultureInfo culture, bool tryParents)
		{
			ResourceManager result = null;
			try
			{
				CultureInfo tempCulture = culture;
				if (tempCulture == null)
				{
					tempCulture = Thread.CurrentThread.CurrentUICulture;
				}

				do
				{
					string cultureClass = CultureNameToClassName(tempCulture.Name);
					// Builds names such as "pt-BR" to "RalleNo.Lang.pt_BR.pt_BR", so each
					// language class must sit in a matching sub-namespace with the same name.
					string typeName = typeof(LangResourceManager).Namespace + '.' + cultureClass + '.' + cultureClass;
					result = GetResourceManagerProperty(typeName);
					if (result != null) break;
					// For "pt-BR" with tryParents set, a miss moves to "pt"; its parent is the
					// invariant culture with an empty name, so the loop stops there.
					if (!tryParents) break;
					if (tempCulture.Parent == null) break;
					if (tempCulture.Parent.Name.Length <= 0) break;
					if (tempCulture.Parent.Name == tempCulture.Name) break;

					tempCulture = tempCulture.Parent;
				}
				while (true);
			}
			catch
			{
			}
			return result;
		}

		public static ResourceManager GetResourceManagerProperty(string typeName)
		{
			ResourceManager result = null;
			try
			{
				Type tempType = Type.GetType(typeName);
				if (tempType != null)
				{
					PropertyInfo propTemp = tempType.GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
					if (propTemp != null)
					{
						result = (ResourceManager)propTemp.GetValue(null, null);
					}
				}
			}
			catch
			{
			}
			return result;
		}

		public static string CultureNameToClassName(string cultureName)
		{
			return cultureName.Replace('-', '_');
		}

		/// <summary>
		/// Results are cached under the requested culture's name, even when a parent culture's
		/// manager supplied them.
		/// </summary>
		protected override ResourceSet InternalGetResourceSet(CultureInfo culture, bool createIfNotExists, bool tryParents)
		{
			ResourceSet result = null;

			try
			{
				if (ResourceSets.Contains(culture.Name))
				{
					result = (ResourceSet)ResourceSets[culture.Name];
				}
				else
				{
					ResourceManager resourceManager = GetResourceManager(culture, tryParents);
					if (resourceManager != null)
					{
						result = resourceManager.GetResourceSet(culture, createIfNotExists, tryParents);
						// Reached only after Contains returned false, so Add does not meet a
						// duplicate key.
						ResourceSets.Add(culture.Name, result);
					}
				}
			}
			catch
			{
			}
			return result;
		}
	}
}
