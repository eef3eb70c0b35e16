/*
 * Static audio service shared by the whole game: Init must run first to create the main
 * AudioSource, and it loads the clips and saved on/off flags only on its first call. SetCanica
 * then adds two sources to the marble: a looping one driven by EstatCanica and CanicaPitch, and a
 * second one for one-shot hits. Music starts from PlayMusicLoops, and Update must be called every
 * frame so that sets with several clips keep chaining. DrawButtons toggles effects and music and
 * saves each choice.
 */
using UnityEngine;

public class Audio {
	private static Texture2D txOk;
	private static Texture2D txKo;
	private static Rect rHelp;

	/// <summary>
	/// Seconds before a clip's end at which the next random loop starts, e.g. a 30 s clip started
	/// at t=100 is replaced at t=129.92.
	/// </summary>
	const float offsetLoop = 0.08f;

	private static bool flagActiu=true;
	private static bool flagInit=false;
	private static string lastTooltip=string.Empty;

	private static int flagAudio=Shared.TRUE;
	private static int flagMusic=Shared.TRUE;
	private static bool flagCanica=true;

	private static int iHelp;
	private static float fHelp;

	private static AudioClip audioHelp;
	private static AudioClip musicAnt;

	private static GameObject audioGo;
	private static GameObject audioCanicaGo;

	private static AudioSource audio;
	private static AudioSource audioCanica;
	private static AudioSource audioCanica2;

	public static AudioClip botoDown, botoDownMain, botoOver3D, botoDown3D, boto3D, window;
	public static AudioClip cameraMove;

	/// <summary>
	/// States for the marble's looping source; only C_PAUSE is silent.
	/// </summary>
	public const uint C_PAUSE=0, C_ROLL=1, C_AIR=2, C_ENERGY=3,C_ROLL_GRASS=4;
	private static uint estatCanica=C_PAUSE;

	public static AudioClip roll, roll_grass, air, energy;
	
	public static AudioClip shot, rebot_soft, rebot_hard, fall, foc, fang, bolt;
	public static AudioClip propulsor;
	public static AudioClip step_back;
	public static AudioClip reapareixer, teleport;
	public static AudioClip summary;
	public static AudioClip[] arCanicas;
	public static AudioClip[] arLoopsStreet, arLoopsMenu, arLoopsAct;

	private static string idStrLoopAnt=string.Empty;
	private static bool flagLoops=false;
	private static float timeLoopAnt;
	private static float loopsVolume=1.0f;
	private static float timePitchAnt;

	/// <summary>
	/// Each call adds a new AudioSource to the given object and makes it the target of music and
	/// one-shots, while the clips and flags keep their first load.
	/// </summary>
	public static void Init(GameObject _audioGo){
		audioGo=_audioGo;
		audio=(AudioSource)audioGo.AddComponent(typeof(AudioSource));
		if(!flagInit) {
			flagInit=true;
			txOk=Resources.Load("Textures/ok") as Texture2D;
			txKo=Resources.Load("Textures/ko") as Texture2D;
			flagAudio=Shared.GetInt("flagAudio", Shared.TRUE);
			flagMusic=Shared.GetInt("flagMusic", Shared.TRUE);

			botoDown=Resources.Load("Audios/boto_down") as AudioClip;
			botoDownMain=Resources.Load("Audios/boto_down_main") as AudioClip;
			botoOver3D=Resources.Load("Audios/boto_over3D") as AudioClip;
			botoDown3D=Resources.Load("Audios/boto_down3D") as AudioClip;
			boto3D=Resources.Load("Audios/boto3D") as AudioClip;
			window=Resources.Load("Audios/window") as AudioClip;
			cameraMove=Resources.Load("Audios/camera_move") as AudioClip;

			roll=Resources.Load("Audios/roll") as AudioClip;
			roll_grass=Resources.Load("Audios/roll_grass") as AudioClip;
			energy=Resources.Load("Audios/energy") as AudioClip;
			air=Resources.Load("Audios/air") as AudioClip;

			shot=Resources.Load("Audios/hit_shot") as AudioClip;
			rebot_soft=Resources.Load("Audios/hit_rebot_soft") as AudioClip;
			rebot_hard=Resources.Load("Audios/hit_rebot_hard") as AudioClip;
			fall=Resources.Load("Audios/fall") as AudioClip;
			foc=Resources.Load("Audios/foc") as AudioClip;
			fang=Resources.Load("Audios/fang") as AudioClip;
			bolt=Resources.Load("Audios/electrocutacio") as AudioClip;
			propulsor=Resources.Load("Audios/propulsor") as AudioClip;
			step_back=Resources.Load("Audios/step_back") as AudioClip;
			reapareixer=Resources.Load("Audios/reapareixer") as AudioClip;
			teleport=Resources.Load("Audios/teleport") as AudioClip;

			summary=Resources.Load("Audios/summary") as AudioClip;

			arCanicas=new AudioClip[10];
			for(int i=0; i<arCanicas.Length; i++)
				arCanicas[i]=Resources.Load("Audios/canica"+i) as AudioClip;

			arLoopsStreet=new AudioClip[3];
			arLoopsStreet[0]=Resources.Load("Audios/Music/street1") as AudioClip;
			arLoopsStreet[1]=Resources.Load("Audios/Music/street2") as AudioClip;
			arLoopsStreet[2]=Resources.Load("Audios/Music/street3") as AudioClip;

			arLoopsMenu=new AudioClip[1];
			arLoopsMenu[0]=Resources.Load("Audios/Music/menu") as AudioClip;

		}
	}
	/// <summary>
	/// The first source loops the rolling sound, and the second is free for PlayCanica one-shots so
	/// they never replace that loop.
	/// </summary>
	public static void SetCanica(GameObject _audioCanicaGo){
		audioCanicaGo=_audioCanicaGo;
		
		audioCanica=(AudioSource)audioCanicaGo.AddComponent(typeof(AudioSource));
		audioCanica2=(AudioSource)audioCanicaGo.AddComponent(typeof(AudioSource));
		
		audioCanica.loop=true;
		audioCanica.clip=air;
		
		flagCanica=true;
	}
	public static void SetFlagCanica(bool _flag){
		// The pause must come before the flag is cleared, because the EstatCanica setter ignores
		// every value once flagCanica is false.
		if(!_flag)EstatCanica=C_PAUSE;
		flagCanica=_flag;
	}

	public static uint EstatCanica{
		// While effects are off or the marble is muted, the value is dropped and not even stored,
		// so the getter keeps reporting the last accepted state.
		set{
			if(flagActiu && flagAudio==Shared.TRUE && flagCanica){
				estatCanica=value;
				switch(estatCanica){
				case C_ROLL:
					CanicaPlayIf(roll);
					break;
				case C_ROLL_GRASS:
					CanicaPlayIf(roll_grass);
					break;
				case C_AIR:
					CanicaPlayIf(air);
					break;
				case C_ENERGY:
					CanicaPlayIf(energy);
					break;
				case C_PAUSE:
					// Pause only; the clip stays assigned for the next rolling state.
					if(audioCanica.isPlaying)audioCanica.Pause();
					break;
				}
			}
		}
		get{
			return estatCanica;
		}
	}
	/// <summary>
	/// Maps porc linearly: 0 gives pitch 0.2 and volume 0.5, 0.5 gives pitch 1.1 and volume 1.0, 1
	/// gives pitch 2.0 and volume 1.5.
	/// </summary>
	public static void CanicaPitch(float porc){
		audioCanica.pitch=0.2f+porc*1.8f;
		audioCanica.volume=0.5f+porc*1.0f;
	}
	private static void CanicaPlayIf(AudioClip _clip){
		// The clip is reassigned only when it changes and Play runs only when stopped, so setting
		// the same state every frame keeps the sound going without restarting it.
		if(audioCanica.clip!=_clip)audioCanica.clip=_clip;
		if(!audioCanica.isPlaying)audioCanica.Play();
	}

	public static void DrawButtons(float _y, float _w){
		rHelp=new Rect(Shared.boxMargin*3,_y,Shared.botRodo,Shared.botRodo);
		if(GUI.Button(rHelp, string.Empty, "botoAudio")){
			if(flagAudio==Shared.TRUE){
				flagAudio=Shared.FALSE;
				// Switching effects off also silences both marble sources at once, since their
				// loop would otherwise keep playing.
				// Outside a level there is no marble to silence.
				if(audioCanica!=null){ audioCanica.Stop(); audioCanica2.Stop(); }
			}else{
				flagAudio=Shared.TRUE;
			}
			Shared.SetInt("flagAudio", flagAudio);
		}
		// The ok/ko marker is drawn as a 64-pixel square offset 48 right and 44 down from the
		// button's corner.
		rHelp.x+=48;
		rHelp.y+=44;
		rHelp.width=rHelp.height=64;
		if(flagAudio==Shared.TRUE)GUI.DrawTexture(rHelp,txOk);
		else GUI.DrawTexture(rHelp,txKo);

		rHelp=new Rect(_w-Shared.boxMargin*3-Shared.botRodo,_y,Shared.botRodo,Shared.botRodo);
		if(GUI.Button(rHelp, string.Empty, "botoMusic")){
			if(flagMusic==Shared.TRUE){
				flagMusic=Shared.FALSE;
				audio.Stop();
			}else{
				flagMusic=Shared.TRUE;
				// Turning music back on restarts the last requested set, the one saved by
				// PlayMusicLoops.
				PlayMusicLoops(idStrLoopAnt);
			}
			Shared.SetInt("flagMusic", flagMusic);
		}
		rHelp.x+=48;
		rHelp.y+=44;
		rHelp.width=rHelp.height=64;
		if(flagMusic==Shared.TRUE)GUI.DrawTexture(rHelp,txOk);
		else GUI.DrawTexture(rHelp,txKo);
	}

	public static void PlayMusicLoops(string _idStrLoop){
		idStrLoopAnt=_idStrLoop;
		// An unknown id leaves the previous set and volume in place.
		switch(idStrLoopAnt){
			case "street":
				arLoopsAct=arLoopsStreet;
				loopsVolume=1.0f;
				break;
			case "menu":
				arLoopsAct=arLoopsMenu;
				loopsVolume=0.1f;
				break;
		}
		// Only a set with several clips chains in Update, so the old set's chaining stops here.
		flagLoops=false;
		if(flagActiu && flagMusic==Shared.TRUE){
			audio.clip=arLoopsAct[0];
			audio.volume=loopsVolume;
			audio.loop=true;
			// A single-clip set such as the menu one loops natively; with several clips native
			// looping is turned off and Update picks the next clip when timeLoopAnt is reached.
			if(arLoopsAct.Length>1){
				timeLoopAnt=Time.realtimeSinceStartup+audio.clip.length-offsetLoop;
				flagLoops=true;
				audio.loop=false;
			}
			audio.Play();
		}
	}

	public static void Update(){
		if(audio.pitch!=1.0f && Time.realtimeSinceStartup>=timePitchAnt)audio.pitch=1.0f;
		if(
			flagLoops && 
			flagActiu && 
			flagMusic==Shared.TRUE && 
			Time.realtimeSinceStartup>=timeLoopAnt
		){
			audio.volume=loopsVolume;
			audio.loop=false;
			// Random.Range with ints excludes the upper bound, so for the three street clips the
			// index is 0, 1 or 2, and the same clip may repeat.
			audio.clip=arLoopsAct[Random.Range(0,arLoopsAct.Length)];
			audio.Play();
			timeLoopAnt=Time.realtimeSinceStartup+audio.clip.length-offsetLoop;
		}
	}

	public static void PlayMusicOnce(AudioClip _audioClip){
		// Clearing flagLoops stops Update from replacing this clip with a loop.
		flagLoops=false;
		if(flagActiu && flagMusic==Shared.TRUE){
			audio.loop=false;
			audio.clip=_audioClip;
			audio.Play();
		}
	}

	public static void PlayOneShot(AudioClip _audioClip){
		if(flagActiu && flagAudio==Shared.TRUE)
			audio.PlayOneShot(_audioClip, 1.0f);
	}
	public static void PlayOneShot(AudioClip _audioClip, float _volume){
		if(flagActiu && flagAudio==Shared.TRUE)
			audio.PlayOneShot(_audioClip, _volume);
	}
	public static void PlayOneShot(AudioClip _audioClip, float _volume, float _pitch){
		// The pitch holds on the shared source until the clip ends; then Update sets it back to 1.
		audio.pitch=_pitch;
		timePitchAnt=Time.realtimeSinceStartup+_audioClip.length/_pitch;
		PlayOneShot(_audioClip, _volume);
	}
	public static void PlayOneShotScene(AudioSource _audio,AudioClip _audioClip){
		if(flagActiu && flagAudio==Shared.TRUE)
			_audio.PlayOneShot(_audioClip, 1.0f);
	}

	public static void PlayCanica(AudioClip _audioClip){
		if(flagActiu && flagAudio==Shared.TRUE && flagCanica)
			audioCanica2.PlayOneShot(_audioClip, 1.0f);
	}
	public static void PlayCanica(AudioClip _audioClip, float _volume){
		if(flagActiu && flagAudio==Shared.TRUE && flagCanica)
			audioCanica2.PlayOneShot(_audioClip, _volume);
	}

	public static bool Button(Rect _rect, string _txt){
		// The button text also serves as its tooltip.
		if(GUI.Button(_rect, new GUIContent(_txt,_txt))){
			PlayOneShot(botoDown);
			return true;
		}
		return false;
	}
	public static bool Button2(Rect _rect, string _txt){
		if(GUI.Button(_rect, new GUIContent(_txt,_txt))){
			PlayOneShot(botoDownMain);
			return true;
		}
		return false;
	}
	public static bool Button(Rect _rect, string _txt, string _stil){
		if(GUI.Button(_rect, new GUIContent(_txt,_txt), _stil)){
			PlayOneShot(botoDown);
			return true;
		}
		return false;
	}
	public static bool Button2(Rect _rect, string _txt, string _stil){
		if(GUI.Button(_rect, new GUIContent(_txt,_txt), _stil)){
			PlayOneShot(botoDownMain);
			return true;
		}
		return false;
	}
	public static bool ButtonNoTxt(Rect _rect, string _stil){
		// With no text, the style name serves as the tooltip.
		if(GUI.Button(_rect, new GUIContent(string.Empty,_stil), _stil)){
			PlayOneShot(botoDown);
			return true;
		}
		return false;
	}

	public static void UpdateBAD(){
	}

}
