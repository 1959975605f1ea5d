/*
 * Maps each StoryType to a fixed Japanese display name and returns an empty string for any value
 * not listed.
 */
using GameKit;

namespace Lorderix
{
	public static class StoryTypeExtentions
	{
		public static string ToName(this StoryType storyType)
		{
			switch (storyType)
			{
				case StoryType.Main: return "メインストーリー";
				case StoryType.Sub: return "サブストーリー";
				case StoryType.Love: return "親愛ストーリー";
				case StoryType.Other: return "その他ストーリー";
				default: return string.Empty;
			}
		}
	}
}
