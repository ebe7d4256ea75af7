/*
 * Static game state shared by every scene for the life of the process. Values carry over between
 * scene loads and change only when code sets them, as LoadinBehaviour does before each mission.
 */
using UnityEngine;

namespace GlobalInfo
{
	public static class MainGameInfo
	{
		public static bool enemyReachedTarget;
		public static bool pauseFlag;
		public static bool soundFlag=true;
		public static bool musicFlag=true;
		public static float health=100f;
		public static float aimPosX;
		public static float aimPosY;
		public static float gameTime;
		public static int gameScore;
		public static int killedNumber;
		public static int currentMission;
		public static int currentBulletCount;
		public static int maxLevelIndex;
		public static bool levelCompleteFlag;
		public static bool levelFailFlag;
		public static bool isFired;
		public static bool leadboltFlag;
		public static bool missedObjective;
		public static bool hitRockFlag;
	}
}
