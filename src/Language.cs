using System;
using UnityEngine;

namespace Lorderix
{
    /// <summary>
    /// One language the app offers, as listed in the AppConfig asset.
    /// </summary>
    [Serializable]
    public class Language
    {
        [SerializeField]
        private string _key;
        [SerializeField]
        private string _label;
        [SerializeField]
        private string _nguiKey;
        [SerializeField]
        private string _resourceRootPath;
        [SerializeField]
        private string _dictionaryPath;

        public Language(string key, string label, string nguiKey, string resourceRootPath, string dictionaryPath)
        {
            _key = key;
            _label = label;
            _nguiKey = nguiKey;
            _resourceRootPath = resourceRootPath;
            _dictionaryPath = dictionaryPath;
        }

        public string Key { get { return _key; } }
        public string Label { get { return _label; } }
        /// <summary>
        /// The language name the Localization dictionary knows it by.
        /// </summary>
        public string NGUIKey { get { return _nguiKey; } }
        public string ResourceRootPath { get { return _resourceRootPath; } }
        public string DictionaryPath { get { return _dictionaryPath; } }
    }
}
