/*
 * Stores one JSON file per type under persistentDataPath/UserData, named after the type's simple
 * name, such as SettingData.json. Save writes the file and caches the saved object under that
 * name; Load returns the cached object first, then parses the file, and otherwise gives a new T.
 */
using System.Collections.Generic;
using System.IO;
using Fensabex.Application.Common;
using Fensabex.Infrastructure;
using Newtonsoft.Json;
using UnityEngine;
using uFrame.Kernel;

namespace Fensabex.Application.Common
{
    public class PersistenceService : SystemService
    {
        private readonly Dictionary<string, object> cache = new Dictionary<string, object>();

        private readonly string persistencePath = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath,  "UserData");
        
        public override void Setup()
        {
            base.Setup();
            
            // Must run before Save, whose write fails while the directory is missing.
            Directory.CreateDirectory(persistencePath);
        }
        
        public void Save<T>(T data)
            where T : new()
        {
            var dataString = JsonConvert.SerializeObject(data);
            File.WriteAllText($"{persistencePath}/{typeof(T).Name}.{"json"}", dataString);

            var dataType = typeof(T).Name;
            cache[dataType] = data;
        }

        public T Load<T>()
            where T : new()
        {
            var dataType = typeof(T).Name;
            // Only Save fills the cache; a file read here is parsed again on every call.
            if (cache.ContainsKey(dataType))
            {
                return (T) cache[dataType];
            }
            
            var filePath = $"{persistencePath}/{typeof(T).Name}.{"json"}";
            if (!File.Exists(filePath))
            {
                return new T();
            }
            var text = File.ReadAllText(filePath);
            if (string.IsNullOrEmpty(text))
            {
                return new T();
            }
            
            return JsonConvert.DeserializeObject<T>(text);
        }
    }
}
