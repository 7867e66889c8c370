/*
 * Describes one game: its id, name, key and bundle, new and forced version strings, an optional
 * custom link with its toggle, icon and banner image URLs, and its leaderboards.
 */
using System.Collections.Generic;

namespace ZalteMex
{
    public class Game
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Key { get; set; }
        public string Bundle { get; set; }
        public string NewVersion { get; set; }
        public string ForceNewVersion { get; set; }

        public bool UseCustomLink { get; set; }
        public string CustomLink { get; set; }

        public string IconUrl { get; set; }
        public string BannerLandscapeUrl { get; set; }
        public string BannerPortraitUrl { get; set; }
        public string BannerTopUrl { get; set; }

        public ICollection<Leaderboard> Leaderboards { get; set; }
    }
}
