/*
 * Lazily loads one configuration asset from Resources, preferring a development asset and falling
 * back to the release one, and exposes its serialized values through static properties; Apply
 * pushes the default language and, in debug builds, the debug client id into other services.
 */
using GameKit;
using System.Linq;
using UnityEngine;

namespace Lorderix
{
    public sealed class AppConfig : ScriptableObject
    {
        private const string ResourcePath = "Configs/AppConfig";
        private const string DevResourcePath = "Configs/DevAppConfig";
        
        [SerializeField]
        private string _storeBundleIdentifier;
        [SerializeField]
        private string _inHouseBundleIdentifier;
        [SerializeField]
        private string _APIBaseURL;
        [SerializeField]
        private string _debugClientId;
        [SerializeField]
        private Language[] _languages;
        [SerializeField]
        private string _defaultLanguageKey;
        [SerializeField]
        private string _inquiryMailAddress;
        
        private static AppConfig _config;

        public static string InquiryMailAddress
        {
            get
            {
                return Config._inquiryMailAddress;
            }
        }
        
        public static AppConfig Config
        {
            get
            {
                // Unity's null check also treats a destroyed asset as null, causing a reload; if
                // neither asset exists the result stays null and every property below throws
                // NullReferenceException.
                if (_config == null)
                {
                    _config = Resources.Load<AppConfig>(DevResourcePath);
                    if (_config == null)
                    {
                        _config = Resources.Load<AppConfig>(ResourcePath);
                    }
                }

                return _config;
            }
        }

        public static string StoreBundleIdentifier { get { return Config._storeBundleIdentifier; }}
        public static string InHouseBundleIdentifier { get { return Config._inHouseBundleIdentifier; }}
        public static string APIBaseURL { get { return Config._APIBaseURL; } }
        public static string DebugClientId { get { return Config._debugClientId; } }
        public static string DefaultLanguageKey { get { return Config._defaultLanguageKey; }}
        
        public static Language[] Languages
        {
            get
            {
                // Each call builds a new array of new Language values from the serialized entries,
                // so callers never receive the serialized array.
                var languages = new System.Collections.Generic.List<Language>();
                foreach (var language in Config._languages)
                {
                    languages.Add(new Language(language.Key, language.Label, language.NGUIKey, language.ResourceRootPath,
                        language.DictionaryPath));
                }
                return languages.ToArray();
            }
        }
        
        public static Language DefaultLanguage
        {
            get
            {
                // Matches on Key; with no match FirstOrDefault returns default(Language).
                return Languages.FirstOrDefault(a => a.Key == DefaultLanguageKey);
            }
        }
        
        public static void Apply()
        {
            // Requires the default language key to match an entry, since NGUIKey is read from the
            // result.
            Localization.language = DefaultLanguage.NGUIKey;
            
            if (Debug.isDebugBuild)
            {
                AccountService.SharedInstance.DebugClientID = DebugClientId;
            }
        }
    }
}
