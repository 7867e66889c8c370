/*
 * Converts a total XP amount into a level, using cumulative thresholds held by the scene's
 * XpLevels component.
 */
using UnityEngine;
namespace ObvoTra
{
	public class XpLevels : MonoBehaviour
	{
		private static XpLevels _refrence;

		public static XpLevels Instance
		{
			get
			{
				return _refrence;
			}
		}
		private void Awake()
		{
			_refrence = this;
		}
		public int[] Levels;
		/// <summary>
		/// With Levels [100,250,500] and xp 180, index 1 matches and the result is (2, 250,
		/// 80/150≈0.53). An xp of 500 or more returns (3, 500, 1). Levels needs at least one entry
		/// for the final return.
		/// </summary>
		public static (int, int, float) GetLevel(int xp)
		{
			int xpShowNow = xp;
			int xpShowNext = 0;
			int xpbase = 0;
			float percent = 0;
			for (int i = 0; i < Instance.Levels.Length; i++)
			{
				xpbase = xpShowNext;
				xpShowNext = Instance.Levels[i];
				if (xpShowNow < xpShowNext)
				{
					int lvl = i + 1;
					xpShowNow = xpShowNow - xpbase;
					xpShowNext = xpShowNext - xpbase;
					percent = (float)xpShowNow / (float)xpShowNext;
					return (lvl, Instance.Levels[i], percent);
				}
			}
			return (Instance.Levels.Length, Instance.Levels[Instance.Levels.Length - 1], 1);
		}
	}

}
