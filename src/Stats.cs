using UnityEngine;

/// <summary>
/// Game counters kept in the PlayerPrefs under the keys that the menu's stats panel reads. Each
/// Add writes at once; EndPartidaUpdateStats saves them to disk at the end of each game.
/// </summary>
public class Stats {

	// ============= COMPTADORS ============= //

	public static void AddShot(){ Add("Shot"); }
	public static void AddBounce(){ Add("Bounces"); }
	public static void AddGua(){ Add("Gua"); }
	public static void AddTeletransport(){ Add("Teletransport"); }
	public static void AddButtonPressed(){ Add("ButtonPressed"); }

	// Morts: cada tipus suma també al total
	public static void AddDieFall(){ Add("DieFall"); Add("Die"); }
	public static void AddDieFire(){ Add("DieFire"); Add("Die"); }
	public static void AddDieBolt(){ Add("DieBolt"); Add("Die"); }

	// Partides: cada origen suma també al total
	public static void AddPartidaStartFromMenu(){ Add("PartidaStartFromMenu"); Add("Partida"); }
	public static void AddPartidaNextFase(){ Add("PartidaNextFase"); Add("Partida"); }
	public static void AddPartidaReload(){ Add("PartidaReload"); Add("Partida"); }

	// Factory: el tipus d'item no es compta a part, només el total
	public static void AddBuy(string tipus){ Add("Buy"); }
	public static void AddSkinSelection(string tipus){ Add("SkinSelection"); }

	public static void AddDistance(float d){
		PlayerPrefs.SetFloat("Distance", PlayerPrefs.GetFloat("Distance", 0f) + d);
	}

	// ============= LECTURA ============= //

	public static int GetStatInt(string key){
		return Shared.GetInt(key, 0);
	}

	public static float GetStatFloat(string key){
		return PlayerPrefs.GetFloat(key, 0f);
	}

	// Final de partida: ho guardem a disc
	public static void EndPartidaUpdateStats(){
		PlayerPrefs.Save();
	}

	static void Add(string key){
		Shared.SetInt(key, Shared.GetInt(key, 0) + 1);
	}
}
