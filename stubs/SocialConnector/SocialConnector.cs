// Stand-in for the SocialConnector Unity plug-in (the OS share sheet): a plain stand-in, not the real
// plug-in. Nothing is posted; every share is kept and printed.
using System;
using System.Collections.Generic;

namespace SocialConnector
{
    public static class SocialConnector
    {
        /// <summary>Read-out: every share as (text, url, image path), oldest first.</summary>
        public static readonly List<(string text, string url, string imagePath)> Shared = new List<(string text, string url, string imagePath)>();

        public static void Share(string text, string url, string textureUrl)
        {
            Shared.Add((text, url, textureUrl));
            Console.WriteLine("[share] " + (text ?? string.Empty).Replace("\n", "\\n") + " " + url + " " + textureUrl);
        }

        internal static void ResetStandIn()
        {
            Shared.Clear();
        }
    }
}
