/*
 * Plays music and effects through AudioSources indexed by SoundType, loads clips by name from
 * Resources or, in bundle mode, from a downloaded AssetBundle, and caches them. Single clips go
 * through PlaySound and PlayChatSound. Voice lines go through playDapaiSound and playOperSound,
 * which pick at random among numbered variants; OperPaiSound feeds them from game operations.
 * Settings arrive through MessageLogic.event_SetSound and become on/off switches and per-source
 * volumes, and the first instance to start becomes Self.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class SoundHelper:MonoBehaviour{
    private static SoundHelper self = null;
    public static SoundHelper Self { get { return self; } }
	private AssetBundle SoundAssetBundle;
    private bool IsLoadSoundMode;
	// 声音类型播放队列
    public AudioSource[] targets;
    private Dictionary<string, AudioClip[]> AllPlayerSound = new Dictionary<string, AudioClip[]>();
    /// <summary>
    /// Failed loads are not stored, so a missing sound is looked up again on every request.
    /// </summary>
    private Dictionary<string, AudioClip> AllAudio = new Dictionary<string, AudioClip>();
    private float currBackSoundVal = 0.5f;

    private bool backsoundenable = true;
    private bool otherSoundenable = true;
    
	private void Start () {
        if (self == null) {
            self = this;
        }
        if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            IsLoadSoundMode = false;
        }
        // In bundle mode the music starts only once LoadSoundRes has the bundle, since no clip can
        // load before that; otherwise the BackSoundEnable setter starts it here.
        if (IsLoadSoundMode) {
			// 初始化声音资源,下载声音文件
            StartLoadSoundRes(GameConfig.SoundResPath);
        }
        else {
            BackSoundEnable = backsoundenable;
        }
        MessageLogic.event_SetSound += new Event_SetSound(MessageLogic_event_SetSound);
	}

    /// <summary>
    /// Type 1 covers every source except the background and type 2 covers the background; other
    /// types are ignored, and the volume is applied even when the switch is unchanged.
    /// </summary>
    void MessageLogic_event_SetSound(int type, bool On_Off, float value) {
        if (type == 1) {
            if (OtherSoundEnable != On_Off) {
                OtherSoundEnable = On_Off;
            }
            SetSoundVal(false, value);
        }
        else if (type == 2) {
            if (BackSoundEnable != On_Off) {
                BackSoundEnable = On_Off;
            }
            SetSoundVal(true, value);
        }
    }
	// 加载声音
	private Object LoadResSound(string path){
        if (IsLoadSoundMode) {
            if (SoundAssetBundle != null) {
                return SoundAssetBundle.Load(path);
            }
            return null;
        }
		return Resources.Load("sound/"+path);
	}
	// 加载声音
	private Object[] LoadAllResSound(string path,Type type){
        if (IsLoadSoundMode && SoundAssetBundle == null) {
            return null;
        }
		string entirpath=string.Empty;
		Object obj=null;
		// 假定声音文件命名是连续地
		// 例： key_1.mp3,key_2.mp3

		List<Object> multObjs=new List<Object>();
		// Tries suffixes 1 to 4 and stops at the first gap. For 1_2_0_5 with only files _1 and _2,
		// two clips come back; with no _1 the array is empty rather than null.
		for(int i=1;i<5;i++){
			entirpath=path+"_"+i;
			obj=LoadResSound(entirpath);
			if(obj!=null){
				multObjs.Add(obj);
			}
			else{
				break;
			}
		}
		return multObjs.ToArray();
	}

	// 播放声音
    public void PlaySound(string name, SoundType stype, Transform parent) {
        // 其他类型的音播放即检查 otherSoundenable 选项
        if (!otherSoundenable && stype != SoundType.backSound) {
            return;
        }
		// The cache key adds the type name, but the load uses the bare name, so one file requested
		// under two types is cached twice.
		string entirName=stype.ToString()+name;

		// 缓冲音频
		if(!AllAudio.ContainsKey(entirName)){
			Object sound=LoadResSound(name);
				
			if(sound!=null){
				AllAudio.Add(entirName,(AudioClip)sound);
			}
		}

        // With a parent, the source moves onto it at zero offset; without one, it stays where the
        // last call left it.
        if (parent != null) {
            targets[(int)stype].transform.parent = parent;
            targets[(int)stype].transform.localPosition = Vector3.zero;
        }
		if(AllAudio.ContainsKey(entirName)&&AllAudio[entirName]!=null){
			targets[(int)stype].clip=AllAudio[entirName];
			targets[(int)stype].Play();
		}
	}

    public void PlayChatSound(string name, SoundType stype,Transform parent) {
        // The prefixed name is both cache key and load path, so the type only chooses which source
        // plays it.
        string entirName = "2_"+name;
        if (!otherSoundenable && stype != SoundType.backSound) {
            return;
        }
        // 缓冲音频
        if (!AllAudio.ContainsKey(entirName)) {
            Object sound = LoadResSound(entirName);
            if (sound != null) {
                AllAudio.Add(entirName, (AudioClip)sound);
            }
        }
        if (parent != null) {
            targets[(int)stype].transform.parent = parent;
            targets[(int)stype].transform.localPosition = Vector3.zero;
        }
        if (AllAudio.ContainsKey(entirName) && AllAudio[entirName] != null) {
            targets[(int)stype].clip = AllAudio[entirName];
            targets[(int)stype].Play();
        }
    }

    public void PlaySound(string name, SoundType stype) {
        PlaySound(name, stype, null);
    }

    public void PlaySound(string name, SoundType stype, bool isloop) {
        // The loop flag stays on the source for later plays of that type, including calls that
        // take no loop argument.
        targets[(int)stype].loop = isloop;
        PlaySound(name, stype,null);
    }
    public void StopSound(SoundType stype) {
        targets[(int)stype].Stop();
    }
    // 根据soundFlg  soundIndex  pai  播放打牌声音
    // key 1_i_sex_i.mp3  
    public void playDapaiSound(byte pai, int soundIdx) {
        if (!otherSoundenable) {
            return;
        }
        // For pai 12 and soundIdx 1 the key is 1_1_0_12, and the variants loaded are 1_1_0_12_1
        // onward.
        string keySoundName = "1_" + soundIdx.ToString() + "_0_"+ pai.ToString();
        if (!AllPlayerSound.ContainsKey(keySoundName)) {
            Object[] sounds = LoadAllResSound(keySoundName, typeof(AudioClip));
            if (sounds != null&&sounds.Length>0) {
                AudioClip[] clips = new AudioClip[sounds.Length];
                for (int i = 0; i < sounds.Length; i++) {
                    clips[i] = (AudioClip)sounds[i];
                }
                AllPlayerSound.Add(keySoundName, clips);
            }
        }
        if (AllPlayerSound.ContainsKey(keySoundName) && AllPlayerSound[keySoundName] != null) {
            // Only non-empty arrays are cached, so the check always passes and the modulo gives an
            // index inside the array; both voice methods share the soundOperMan source, so a new
            // line cuts off the previous one.
            int rndIndex = AllPlayerSound[keySoundName].Length - 1;
            if (rndIndex > -1) {
                rndIndex = Random.Range(0, 100) % AllPlayerSound[keySoundName].Length;
            }
            if (AllPlayerSound[keySoundName][rndIndex] != null) {
                targets[(int)SoundType.soundOperMan].clip = AllPlayerSound[keySoundName][rndIndex];
                targets[(int)SoundType.soundOperMan].Play();
            }
        }
    }
    // key为1_i 与屏中文字索引对应，如果判定++1
    public void playOperSound(string name, int soundIdx) {
        if (!otherSoundenable){
            return;
        }
        // Same key pattern as playDapaiSound, with a name in place of the tile value; OperPaiSound
        // passes FTT member names.
        string keySoundName = "1_" + soundIdx.ToString() + "_0_" + name;
        if (!AllPlayerSound.ContainsKey(keySoundName)) {
            Object[] sounds = LoadAllResSound(keySoundName, typeof(AudioClip));
            if (sounds != null&&sounds.Length>0) {
                AudioClip[] clips = new AudioClip[sounds.Length];
                for (int i = 0; i < sounds.Length; i++) {
                    clips[i] = (AudioClip)sounds[i];
                }
                AllPlayerSound.Add(keySoundName, clips);
            }
        }
        if (AllPlayerSound.ContainsKey(keySoundName) && AllPlayerSound[keySoundName] != null) {
            int rndIndex = AllPlayerSound[keySoundName].Length - 1;
            if (rndIndex > -1) {
                rndIndex = Random.Range(0, 100) % AllPlayerSound[keySoundName].Length;
            }
            if (AllPlayerSound[keySoundName][rndIndex] != null) {
                targets[(int)SoundType.soundOperMan].clip = AllPlayerSound[keySoundName][rndIndex];
                targets[(int)SoundType.soundOperMan].Play();
            }
        }
    }
    /// <summary>
    /// Uses the player's SoundID as the voice index; operations with an empty case play nothing.
    /// </summary>
    public void OperPaiSound(byte playerIndex, PaiOper oper,byte pai) {
        switch (oper) { 
            case PaiOper.OPER_CHI_L:
            case PaiOper.OPER_CHI_M:
            case PaiOper.OPER_CHI_R:
                playOperSound(FTT.接.ToString(), Desk.Players[playerIndex].SoundID);
                break;
            case PaiOper.OPER_PENG:
                playOperSound(FTT.碰.ToString(), Desk.Players[playerIndex].SoundID);
                break;
            case PaiOper.OPER_MGANG:
            case PaiOper.OPER_BGANG:
            case PaiOper.OPER_AGANG:
                playOperSound(FTT.杠.ToString(), Desk.Players[playerIndex].SoundID);
                break;
            case PaiOper.OPER_PIZI:
                // OPER_PIZI picks by tile value: 5 plays 明王, 6 plays 三小, and any other value plays
                // 红中.
                if (pai == 5) {
                    playOperSound(FTT.明王.ToString(), Desk.Players[playerIndex].SoundID);
                }
                else if (pai == 6) {
                    playOperSound(FTT.三小.ToString(), Desk.Players[playerIndex].SoundID);
                }
                else {
                    playOperSound(FTT.红中.ToString(), Desk.Players[playerIndex].SoundID);
                }
                break;
            case PaiOper.OPER_LAIZIG:
                playOperSound(FTT.癞子杠.ToString(), Desk.Players[playerIndex].SoundID);
                break;
            case PaiOper.OPER_BUHUA:
                break;
            case PaiOper.OPER_TING:
                break;
            case PaiOper.OPER_JIABEI:
                break;
            case PaiOper.OPER_HU:
                // The choice between 点炮 and 自摸 rests only on whether PaiArr.CurrDachupai is set.
                if (PaiArr.CurrDachupai != null) {
                    playOperSound(FTT.点炮.ToString(), Desk.Players[playerIndex].SoundID);
                }
                else {
                    playOperSound(FTT.自摸.ToString(), Desk.Players[playerIndex].SoundID);
                }
                break;
            case PaiOper.OPER_ZHAHU:
                break;
            case PaiOper.OPER_HAIDILAO:
                break;
            case PaiOper.OPER_NULL:
                break;
		default:
			break;
		}
    }
    // 分 count 次渐变至 val
    public void SetSmoothSound(SoundType st, float val,int count) {
        // The target is capped at the last background volume whatever the type: with
        // currBackSoundVal 0.5, a request for 0.8 fades only to 0.5.
        if (currBackSoundVal < val) {
            val = currBackSoundVal;
        }
        StartCoroutine(setSmoothsound(st,val,count));
    }

    IEnumerator setSmoothsound(SoundType st, float val, int count) {
        float srcVal = targets[(int)st].volume;
        // Adds a fixed step once per frame: going from 0.2 to 0.5 over 10 frames adds 0.03 each
        // time. With a count of 0 or less the loop never runs, so dividing by zero has no effect.
        float tempVal = (val - srcVal)/count;
        while (count-->0) {
            targets[(int)st].volume += tempVal;
            yield return 1;
        }
    }
    // 整体声音控制
    public void SetSoundVal(float val) {
        AudioListener.volume = Mathf.Clamp01(val);
    }
    // 调整背景声音或其它声音
    public void SetSoundVal(bool isBack, float val) {
        if (isBack) {
            // Stored before clamping, so the ceiling in SetSmoothSound keeps the value as given.
            currBackSoundVal = val;
            targets[(int)SoundType.backSound].volume = Mathf.Clamp01(val);
        }
        else {
            for (int i = 0; i < targets.Length;i++ ) {
                if (i != (int)SoundType.backSound) {
                    targets[i].volume = Mathf.Clamp01(val);
                }
            }
        }
    }

    public bool OtherSoundEnable {
        get { return otherSoundenable; }
        set {
            // Only a flag: sounds already playing continue, later requests check it, and
            // background requests ignore it.
            otherSoundenable = value;
        }
    }
    // 背景音乐开关
    public bool BackSoundEnable {
        get { return backsoundenable; }
        set {
            // 终端玩家交互模块不要调用此函数
            // 背景音乐开关
            backsoundenable = value;
            // Turning it on restarts back1 from the start even if it was already playing; looping
            // depends on the source's own loop setting.
            if (backsoundenable) {
                PlaySound("back1", SoundType.backSound);
            }
            else {
                targets[(int)SoundType.backSound].Stop();
            }
        }
    }
    
    // 网络加载音效资源
    private void StartLoadSoundRes(string soundURL) {
        StartCoroutine(LoadSoundRes(soundURL));
    }
    private IEnumerator LoadSoundRes(string soundURL) {
        WWW www = new WWW(soundURL);
        // The background state is applied whether or not the download failed; on failure the
        // bundle stays null and every later load returns nothing.
        yield return www;
        if (www.error == null)
        {
            SoundAssetBundle = www.assetBundle;
        }
        BackSoundEnable = backsoundenable;
    }
}
