using System;

namespace MelriRia
{
	[Serializable]
	public class WinScreenPrefabNames
	{
		public string mainPrefab;
		public string soundPrefab;
	}
}
