// Stand-in for the Unity engine's Resources folder: answers with the prefabs and blank art that the
// host registered under their paths.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();

        /// <summary>Host: makes an asset loadable under a path such as "Weapon/Weapon_1".</summary>
        public static void Register(string path, Object asset)
        {
            assets.Add(new KeyValuePair<string, Object>(path, asset));
        }

        public static T Load<T>(string path) where T : Object
        {
            return assets.Where(a => a.Key == path).Select(a => a.Value).OfType<T>().FirstOrDefault();
        }

        /// <summary>The assets directly in a folder, in the order they were registered.</summary>
        public static T[] LoadAll<T>(string folder) where T : Object
        {
            return assets.Where(a => a.Key.LastIndexOf('/') == folder.Length && a.Key.StartsWith(folder + "/"))
                .Select(a => a.Value).OfType<T>().ToArray();
        }
    }
}
