/*
 * Describes one level: its par shot counts, its unlock threshold and its saved progress. Init
 * gives each instance the next id from a shared counter and loads the shared textures once.
 * InitPlayerPrefs restores saved progress, and NumCanicas turns a shot count into a score from 0
 * to canicasMax. Draw then shows the level as blocked by the free version, playable with its score
 * image, or locked. Unlocking compares each level's threshold against one static total, which
 * other code sets through SetCanicasTotals.
 */
using UnityEngine;
using System.Collections.Generic;

public class Fase {
	
	const int           canicasMax   = 10; 
	static private bool flagInitStatic = false;

	/// <summary>
	/// Indexed by canicasAchieved (0..canicasMax), so it holds canicasMax + 1 entries.
	/// </summary>
	static private Texture2D[]  arTextures = new Texture2D[11];
	static private int idStatic  = 0;
    private  const int imgY = 64;

    static private float imgAmple = Shared.gridCellW ;
    static private float imgAlt = Shared.gridCellW * 80f / 128f;
	static private List<int> arCanicasUnlock;

	static private Texture2D txLock;
	static private Texture2D txFull;
	static private int    canicasTotals = 0;


    static private float icoAmple = 64f;
	public  string idStr  ;
	public  string nom;
	public  int    id;
	public  int    shotsBest; // En cada fase hi hauran un numero de tets fixat que determinen si es una fase de winner o de loser
	public  int    shotsLoser;
	private int    shotsDif; // diferencia entre shotsBest i shotsLoser.
	public  int    canicasAchieved = 0; // partidas que tienen la condición de Winner Loser
	public  bool   flagPlus = false;
	private int    canicasUnlock;
	private bool   flagGua = false;
	public string  idDeco;
	public string  missatge;
	public string  missatgeTx; 
	private bool flagAngleAccepted;
	
	public Fase(string _idDeco, int _shotsBest, int _shotsLoser, string _idStr, string _nom) // constructor 1
    {
        Init(_idDeco, _shotsBest, _shotsLoser, _idStr, _nom);
    }

	public Fase(string _idDeco, int _shotsBest, int _shotsLoser, string _idStr, string _nom, string _missatge, string _missatgeTx, bool _flagAngleAccepted) // constructor 4
    {
        flagAngleAccepted = _flagAngleAccepted;
        missatge = _missatge;
        missatgeTx = _missatgeTx;
        Init(_idDeco, _shotsBest, _shotsLoser, _idStr, _nom);
    }
	
	public Fase(string _idDeco, int _shotsBest, int _shotsLoser, string _idStr, string _nom, string _missatge, string _missatgeTx) // constructor 2
    {
    	missatge = _missatge;
    	missatgeTx = _missatgeTx;
    	Init(_idDeco, _shotsBest, _shotsLoser, _idStr, _nom);
    }
	
	public Fase(string _idDeco, int _shotsBest, int _shotsLoser, string _idStr, string _nom, string _missatge)  // constructor 3
    {
    	missatge = _missatge;
    	Init(_idDeco, _shotsBest, _shotsLoser, _idStr, _nom);
    }
	
	private  void Init(string _idDeco, int _shotsBest, int _shotsLoser, string _idStr, string _nom)
	{
		nom = _nom;
		// Ids follow construction order across all instances, so levels must be built in display
		// order; GetFullName shows id + 1.
		id = idStatic;
		idStatic ++;
        // Unlock threshold is 5 per id, plus 2 per id above 7; for example, id 9 gives 45 + 4 =
        // 49.
        int iHelp = id * 5;

        if (id >7)
        {
            iHelp += (id - 7) *2;
        }

        canicasUnlock = iHelp;
		idDeco = _idDeco;
		idStr = _idStr;
		shotsBest = _shotsBest;
		shotsLoser = _shotsLoser;
		
		// Keeps shotsDif at least 1, so NumCanicas never divides by zero.
		if(shotsLoser <= shotsBest)
			shotsLoser = shotsBest+1;
					
		shotsDif = shotsLoser - shotsBest;
		
		// Texture loading is shared by all instances and runs only for the first constructed
		// level.
		if(!flagInitStatic)
		{
			flagInitStatic = true;
			txLock = Resources.Load("Textures/lock") as Texture2D;
			txFull =  Resources.Load("Textures/full") as Texture2D;
			arTextures[0] = Resources.Load("Textures/n0") as Texture2D;
			arTextures[1] = Resources.Load("Textures/n1") as Texture2D;
			arTextures[2] = Resources.Load("Textures/n2") as Texture2D;
			arTextures[3] = Resources.Load("Textures/n3") as Texture2D;	
			arTextures[4] = Resources.Load("Textures/n4") as Texture2D;
			arTextures[5] = Resources.Load("Textures/n5") as Texture2D;
			arTextures[6] = Resources.Load("Textures/n6") as Texture2D;
			arTextures[7] = Resources.Load("Textures/n7") as Texture2D;	
			arTextures[8] = Resources.Load("Textures/n8") as Texture2D;
			arTextures[9] = Resources.Load("Textures/n9") as Texture2D;
			arTextures[canicasMax] = Resources.Load("Textures/n10") as Texture2D;
            int[] a = new int[] { 0, 5, 10, 15, 20, 25, 30, 38, 45, 55, 60, 70, 78, 85, 95, 105, 112, 120,130, 138, 145, 155, 162, 170, 178, 186, 190, 197, 204, 210, 216, 224, 230, 236 };
            arCanicasUnlock = new List<int>(a);
		}
	}
	
	public void InitPlayerPrefs()
	{

		// canicas 
		if(Shared.GetInt(GetStrFasePlayerPrefsGua(), Shared.FALSE) == Shared.TRUE)
			flagGua = true;
			
		// Only a positive stored shot count is turned back into a score; otherwise canicasAchieved
		// keeps its current value.
		int _shots = Shared.GetInt(GetStrFasePlayerPrefsShots(), Shared.FALSE);
		
		if(_shots > 0)
			canicasAchieved = NumCanicas(_shots);

		if(Shared.GetInt(GetStrFasePlayerPrefsPlus(), Shared.FALSE) == Shared.TRUE)
			flagPlus = true;
		
	}

	public void Draw(Rect r, bool _flagAllowInteraction )
	{
		GUI.BeginGroup(r);
        bool bHelp = isUnlocked();

        if(Shared.flagTest)
            bHelp = true;


		// The free-version block is checked first, so it hides both the unlocked and the locked
		// views.
		if(isLockedByFree())
		{
			GUI.DrawTexture(new Rect(0,0,r.width,r.height),txFull);
			GUI.Label(new Rect(0,0,r.width,r.height) , GetFullName() +"\n\n*get FULL v. to UNLOCK", "botoGridInactive" );
		}
		else
        if (bHelp)
		{
			if(_flagAllowInteraction)
			{
                if (Audio.Button2(new Rect(0, 0, r.width, r.height), GetFullName(), "botoGrid"))
                {
					Fases.FaseLoad(id);
				}
			}
			else
				GUI.Label(new Rect(0,0,r.width,r.height) , GetFullName() , "botoGrid" );

			// canicasAchieved picks the score image and must stay within 0..canicasMax.
			GUI.DrawTexture(new Rect(0,imgY,imgAmple ,imgAlt),arTextures[canicasAchieved] ); 
		}
		else
		{
			GUI.DrawTexture(new Rect(0,0,r.width,r.height),txLock);
			GUI.Label(new Rect(0,0,r.width,r.height) , GetFullName() , "botoGridInactive" );
		}
		
		GUI.EndGroup();
		
		// Drawn outside the group, in the parent's coordinates: the icon's bottom-right corner
		// sits 5 pixels beyond the bottom-right corner of r.
		GUI.DrawTexture(new Rect(r.x + r.width +5 - icoAmple ,r.y + r.height +5 -icoAmple,icoAmple ,icoAmple),Fases.GetDeco(idDeco).GetIcon() ); 
		
	}
	
	public string GetFullName()
	{
		return (id + 1) + "." + nom;
	}
	
	
	public bool isLockedByFree()
	{
        // Only versions 0 and 2 block levels whose id is at or above Shared.numLevelsFree; any
        // other version blocks none.
        switch (Shared.version)
        {
            
            case 0:
            case 2:

            if (id >= Shared.numLevelsFree)
                return true;

                break;
        }
        return false;
    }
	
	public bool     isUnlocked()
	{
		// canicasTotals is the same for every level, so one update can unlock several levels at
		// once.
		if(canicasTotals >= canicasUnlock)
			return true;
		 
		return false;
	}
	
	public int NumCanicas(int shots)
	{
		// Example with shotsBest 3 and shotsLoser 7 (shotsDif 4): 5 shots gives 1 - 2/4 = 0.5,
		// which scores 5. 3 or fewer shots clamp to 10, and 7 or more score 0.
		int _differ = shots - shotsBest;
		
		float _idif = (float)_differ/shotsDif;
		
		float _fPercentage = 1-_idif;
		
		if(_fPercentage > 1)
			_fPercentage = 1;
		else
		if(_fPercentage < 0)
			_fPercentage = 0;
		
		return Mathf.FloorToInt(_fPercentage*canicasMax);
	}
	
	public  void SetCanicasAchieved(int shots)
	{
		int _numCanicas = NumCanicas(shots);
		
		// Progress only improves. The shot count is saved only when it raises the score, and
		// InitPlayerPrefs later rebuilds the score from it.
		if(_numCanicas > canicasAchieved)
		{
			canicasAchieved = _numCanicas;
			Shared.SetInt(GetStrFasePlayerPrefsShots(),shots );
		}
	}
	
	public void SetGua()
	{
		flagGua = true;
		Shared.SetInt(GetStrFasePlayerPrefsGua(),Shared.TRUE);
	}
	
	
	public string GetStrFasePlayerPrefs()
	{
		return "fase_" + idStr;
	}
	
	public string GetStrFasePlayerPrefsShots()
	{
		return GetStrFasePlayerPrefs() + "_shots";
	}
	
	public string GetStrFasePlayerPrefsGua()
	{
		return GetStrFasePlayerPrefs() + "_gua";
	}
	
	public string GetStrFasePlayerPrefsPlus()
	{
		return GetStrFasePlayerPrefs() + "_plus";
	}
	
	/// <summary>
	/// Clears only the in-memory state; the stored values are left untouched.
	/// </summary>
	public void Reset()
	{
		canicasAchieved = 0;
		flagGua = false;
		flagPlus = false;
	}
	
	
	static public void SetCanicasTotals(int c)
	{
		canicasTotals = c;
	}
	
	static public int GetCanicasTotals()
	{
		return canicasTotals;
	}

	static public int GetCanicasMax()
	{
		return canicasMax;
	}
	
	public bool GetFlagAngleAccepted()
	{
		return flagAngleAccepted;
	}

	public string GetIdDeco()
	{
		return idDeco;
	}
	public bool GetFlagGua()
	{
		return flagGua;
	}
	
	public bool FlagPlus
	{
		// Every assignment is also written to storage, so the saved value matches the flag whether
		// it is set or cleared.
		set
		{
			flagPlus = value;

			if(flagPlus)
				Shared.SetInt(GetStrFasePlayerPrefsPlus(),Shared.TRUE);
			else
			{
				Shared.SetInt(GetStrFasePlayerPrefsPlus(),Shared.FALSE);
			}
		}

		get {return flagPlus;}
	}





}
