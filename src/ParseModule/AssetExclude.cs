/*
 * Maps platform names to the bundle names listed for exclusion. Only IOS lists any; Standalone,
 * Android, Amazon, WP8 and Web map to empty arrays. Every key except Amazon matches a string that
 * GetCurrentPlatform returns.
 */
using System.Collections.Generic;

namespace ParseModule
{
	public class AssetExclude
	{
		public static readonly Dictionary<string, string[]> ExcludeList = new Dictionary<string, string[]>
		{
			{ 
				"Standalone", 
				new string[]{}
			},
			{ 
				"IOS", 
				new string[]
				{
                    // 03 ~ 07
					"advpuzzles_03",
					"advpuzzles_04",
					"advpuzzles_05",
					"advpuzzles_06",
					"advpuzzles_07",
					"background_03",
					"background_04",
					"background_05",
					"background_06",
					"background_07",
					"map_03",
					"map_04",
					"map_05",
					"map_06",
					"map_07"
				}
			},
			{ 
				"Android", 
				new string[]{}
			},
			{
                "Amazon",
                new string[]{}
            },
            { 
				"WP8", 
				new string[]{}
			},
			{ 
				"Web", 
				new string[]{}
			}
		};
	}
}
