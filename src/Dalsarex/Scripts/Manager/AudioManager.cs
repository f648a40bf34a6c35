/*
 * Plays background music and sound effects for the game, with separate on/off switches read from
 * PlayerPrefs. Music uses up to two AudioSources: _bgm is the live track, and _bgmPreload holds a
 * next track that PlayPreloadBgm cross-fades in before FinishFade promotes it. Effects are spawned
 * from a PathologicalGames pool, which InitSFXPool must create before any PlayEffect call. Clips
 * come from a dictionary cache that InitClip4Race fills, or else are loaded on demand. Non-looping
 * effects are returned to the pool by a coroutine once their clip length plus delay has passed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class AudioManager : SingletonBase<AudioManager>
{
    /// <summary>
    /// Both flags are set only by InitAudioStatus and gate every play call; they do not stop audio
    /// that is already playing.
    /// </summary>
    public bool isBGMOn;
    public bool isSFXOn;

    private AudioSource _bgm;
    private AudioSource _bgmPreload;
    /// <summary>
    /// Never assigned here; pooled effect objects come from the "SFXGo" prefab loaded in
    /// InitSFXPool.
    /// </summary>
    private AudioSource _sfxPrefab;

    /// <summary>
    /// Lets PlayBgm skip a request for the track already playing; StopBgm clears it so the same
    /// name can start again.
    /// </summary>
    private string _curBgmName;

    /// <summary>
    /// The most recent effect played with isRabbit set, so that the next one can stop it and at
    /// most one such effect sounds at a time.
    /// </summary>
    private AudioSource _curRabbitSFX;

    /// <summary>
    /// Makes InitClip4Race load its clips once for the life of this manager, even across races.
    /// </summary>
    private bool _isClipLoaded;
    /// <summary>
    /// Clip cache keyed by effect name, filled by InitClip4Race and checked first by
    /// PlayEffect(string, ...).
    /// </summary>
    private Dictionary<string, AudioClip> _clipDict = new Dictionary<string, AudioClip>();

    /// <summary>
    /// Target volume used by DoPlayBGM's fade-in and by ResumeBgm.
    /// </summary>
    private float _bgmVolumn;

    private void Awake()
    {
        // Passing false reads only the stored preferences and leaves them unchanged.
        this.InitAudioStatus(false);
    }

    void OnDestroy()
    {
        // The music sources are separate instantiated objects, so they are destroyed here along
        // with the manager.
        if(_bgm != null)
        {
            _bgm.Stop();
            GameObject.Destroy(_bgm.gameObject);
        }

        if(_bgmPreload != null)
        {
            GameObject.Destroy(_bgmPreload.gameObject);
        }
    }

    public void InitAudioStatus(bool flag)
    {
        // With flag set and a matching publisher, a nonzero sound setting from the bridge
        // overwrites both stored preferences before they are read below.
        if (flag && GameManager.publisher == Publisher.QuaveLor)
        {
            int soundOn = BpBridge.getInstance().GetSoundOn();
            if (soundOn != 0)
            {
                PlayerPrefs.SetInt(GlobalConstant.PLAY_PREF_IS_BGM_ON, soundOn);
                PlayerPrefs.SetInt(GlobalConstant.PLAY_PREF_IS_SFX_ON, soundOn);
                PlayerPrefs.Save();
            }
        }


        int isBgmOn = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_IS_BGM_ON);
        // A stored value of 0 or 1 means on, and 0 is also what GetInt returns when the key was
        // never saved, so a fresh install starts with sound on; any other value means off.
        if (isBgmOn == 1 || isBgmOn == 0)
        {
            this.isBGMOn = true;
        }
        else
        {
            this.isBGMOn = false;
        }

        isBgmOn = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_IS_SFX_ON);
        if (isBgmOn == 1 || isBgmOn == 0)
        {
            this.isSFXOn = true;
        }
        else
        {
            this.isSFXOn = false;
        }
    }

    public void InitSFXPool()
    {
        // If the pool already exists the method returns early, so the prefab pool is only
        // registered once.
        if (!PathologicalGames.PoolManager.Pools.ContainsKey(DalsarexConstant.BP_SFX_POOL))
        {
            PathologicalGames.PoolManager.Pools.Create(DalsarexConstant.BP_SFX_POOL);
            // The pool survives scene loads, so effects spawned under it are not lost when a scene
            // changes.
            PathologicalGames.PoolManager.Pools[DalsarexConstant.BP_SFX_POOL].dontDestroyOnLoad = true;
        }
        else
        {
            return;
        }

        GameObject prefab = GameAssetManager.getInstance().LoadPrefab("Misc", "SFXGo") as GameObject;
        PathologicalGames.PrefabPool prefabPool = new PathologicalGames.PrefabPool(prefab.transform);
        // Ten sources are created up front; despawned ones above 25 are culled after 5 seconds.
        prefabPool.preloadAmount = 10;
        prefabPool.cullDespawned = true;
        prefabPool.cullAbove = 25;
        prefabPool.cullDelay = 5;

        PathologicalGames.PoolManager.Pools[DalsarexConstant.BP_SFX_POOL].CreatePrefabPool(prefabPool);
    }

    public void PreloadBgm(string bgmName)
    {
        if (!isBGMOn) return;

        // The preload source is created once and reused for each later preload.
        if (this._bgmPreload == null)
        {
            Object obj = GameAssetManager.getInstance().LoadPrefab("Misc", "BgmGo");
            GameObject go = Instantiate(obj) as GameObject;
            this._bgmPreload = go.GetComponent<AudioSource>();
        }

        this._bgmPreload.clip = GameAssetManager.getInstance().LoadPrefab("Sound", bgmName) as AudioClip;
        // The clip is loaded but not played; PlayPreloadBgm starts it and fades it in from this
        // zero volume.
        this._bgmPreload.volume = 0f;
    }

    public void InitClip4Race()
    {
        if (this._isClipLoaded)
        {
            return;
        }

        // 竞速游戏吃金币、冲刺、捡礼物音效
        for (int i = 1; i <= 5; i++)
        {

            string effectName = SoundConstant.EFFECT_GET_COIN + i;
            if (!this._clipDict.ContainsKey(effectName))
            {
                AudioClip clip = GameAssetManager.getInstance().LoadPrefab("Sound", effectName) as AudioClip;
                this._clipDict.Add(effectName, clip);
            }
        }

        for (int i = 1; i <= 10; i++)
        {
            string effectName = SoundConstant.EFFECT_PERFECT + i;
            if (!this._clipDict.ContainsKey(effectName))
            {
                AudioClip clip = GameAssetManager.getInstance().LoadPrefab("Sound", effectName) as AudioClip;
                this._clipDict.Add(effectName, clip);
            }
        }

        if (!this._clipDict.ContainsKey(SoundConstant.EFFECT_GET_CAKE))
        {
            AudioClip clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_GET_CAKE) as AudioClip;
            this._clipDict.Add(SoundConstant.EFFECT_GET_CAKE, clip);
        }

        if (!this._clipDict.ContainsKey(SoundConstant.EFFECT_GET_RACE_ITEM))
        {
            AudioClip clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_GET_RACE_ITEM) as AudioClip;
            this._clipDict.Add(SoundConstant.EFFECT_GET_RACE_ITEM, clip);
        }

        if (!this._clipDict.ContainsKey(SoundConstant.EFFECT_JUMP_1ST))
        {
            AudioClip clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_JUMP_1ST) as AudioClip;
            this._clipDict.Add(SoundConstant.EFFECT_JUMP_1ST, clip);
        }

        if (!this._clipDict.ContainsKey(SoundConstant.EFFECT_JUMP_2ND))
        {
            AudioClip clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_JUMP_2ND) as AudioClip;
            this._clipDict.Add(SoundConstant.EFFECT_JUMP_2ND, clip);
        }

        if (!this._clipDict.ContainsKey(SoundConstant.EFFECT_SPRINT))
        {
            AudioClip clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_SPRINT) as AudioClip;
            this._clipDict.Add(SoundConstant.EFFECT_SPRINT, clip);
        }

        if (!this._clipDict.ContainsKey(SoundConstant.EFFECT_DRIFT))
        {
            AudioClip clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_DRIFT) as AudioClip;
            this._clipDict.Add(SoundConstant.EFFECT_DRIFT, clip);
        }

        if (!this._clipDict.ContainsKey(SoundConstant.EFFECT_NITRO))
        {
            AudioClip clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_NITRO) as AudioClip;
            this._clipDict.Add(SoundConstant.EFFECT_NITRO, clip);
        }

        if (!this._clipDict.ContainsKey(SoundConstant.EFFECT_SCORE_BONUS))
        {
            AudioClip clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_SCORE_BONUS) as AudioClip;
            this._clipDict.Add(SoundConstant.EFFECT_SCORE_BONUS, clip);
        }

        if (!this._clipDict.ContainsKey(SoundConstant.EFFECT_TRAMPOLINE))
        {
            AudioClip clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_TRAMPOLINE) as AudioClip;
            this._clipDict.Add(SoundConstant.EFFECT_TRAMPOLINE, clip);
        }

        if (!this._clipDict.ContainsKey(SoundConstant.EFFECT_BOMB))
        {
            AudioClip clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_BOMB) as AudioClip;
            this._clipDict.Add(SoundConstant.EFFECT_BOMB, clip);
        }

        if (!this._clipDict.ContainsKey(SoundConstant.EFFECT_BARREL))
        {
            AudioClip clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_BARREL) as AudioClip;
            this._clipDict.Add(SoundConstant.EFFECT_BARREL, clip);
        }

        if (!this._clipDict.ContainsKey(SoundConstant.EFFECT_MARIO))
        {
            AudioClip clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_MARIO) as AudioClip;
            this._clipDict.Add(SoundConstant.EFFECT_MARIO, clip);
        }

        if (!this._clipDict.ContainsKey(SoundConstant.EFFECT_MARIO_LAND))
        {
            AudioClip clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_MARIO_LAND) as AudioClip;
            this._clipDict.Add(SoundConstant.EFFECT_MARIO_LAND, clip);
        }

        RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
        // The two car hit clips are cached only for scene resource ids 130 and 131.
        if (raceInfo.sceneResId == 130 || raceInfo.sceneResId == 131)
        {
            if (!this._clipDict.ContainsKey(SoundConstant.EFFECT_CAR_HIT))
            {
                AudioClip clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_CAR_HIT) as AudioClip;
                this._clipDict.Add(SoundConstant.EFFECT_CAR_HIT, clip);
            }

            if (!this._clipDict.ContainsKey(SoundConstant.EFFECT_CAR_CAM_HIT))
            {
                AudioClip clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_CAR_CAM_HIT) as AudioClip;
                this._clipDict.Add(SoundConstant.EFFECT_CAR_CAM_HIT, clip);
            }
        }

        this._isClipLoaded = true;
    }

    public void PlayPreloadBgm()
    {
        if (!isBGMOn) return;

        // Nothing happens unless PreloadBgm has prepared a source first.
        if (this._bgmPreload == null) return;

        // With a track playing, the old one fades out over 0.5 s while the new one fades to 0.5
        // over 0.6 s, and FinishFade swaps them once the fade-in completes.
        if(this._bgm != null)
        {
            this._bgm.DOFade(0f, 0.5f);

            this._bgmPreload.pitch = 1f;
            this._bgmPreload.volume = 0f;
            this._bgmPreload.Play();
            this._bgmPreload.DOFade(0.5f, 0.6f).OnComplete(FinishFade);
        }
        else
        {
            this._bgmPreload.pitch = 1f;
            this._bgmPreload.volume = 0f;
            this._bgmPreload.Play();
            // With no live track the preloaded source becomes the live one at once, so no
            // FinishFade call is needed.
            this._bgmPreload.DOFade(0.5f, 0.6f);

            this._bgm = this._bgmPreload;
            this._curBgmName = this._bgmPreload.clip.name;
            this._bgmPreload = null;
        }
    }

    /// <summary>
    /// Runs as the fade-in completion callback from PlayPreloadBgm and destroys the old music
    /// object.
    /// </summary>
    void FinishFade()
    {
        this._bgm.Stop();
        GameObject.Destroy(this._bgm.gameObject);

        this._bgm = this._bgmPreload;
        // The clip name is read before _bgmPreload is cleared, because it becomes unreachable
        // after the next line.
        this._curBgmName = this._bgmPreload.clip.name;
        this._bgmPreload = null;
    }

    public void PlayBgm(string bgmName, float volumn = 0.5f, bool isForcePlay = false)
    {
        if (!isBGMOn) return;

        if (!isForcePlay)
        {
            // For example, when "A" is playing, PlayBgm("A") returns early unless isForcePlay is
            // true.
            if (this._curBgmName == bgmName) return;
        }

        this._curBgmName = bgmName;
        this._bgmVolumn = volumn;
        if (this._bgm == null)
        {
            DoPlayBGM();
        }
        else
        {
            // Kills any running tween on the source, such as an unfinished fade-in, so it cannot
            // fight the fade-out whose completion loads the new track.
            this._bgm.DOKill();
            this._bgm.DOFade(0f, 0.5f).OnComplete(DoPlayBGM);
        }
    }

    public void PauseBgm()
    {
        if(this._bgm != null)
        {
            // Fades the volume to 0 without stopping playback, so ResumeBgm can fade back to
            // _bgmVolumn.
            this._bgm.DOFade(0f, 0.5f);
        }
    }

    public void ResumeBgm()
    {
        if(this._bgm != null)
        {
            this._bgm.DOFade(this._bgmVolumn, 0.5f);
        }
    }

    /// <summary>
    /// v is a target volume reached over 2 seconds; nothing happens while music is off or no track
    /// exists.
    /// </summary>
    public void TurnDownBgm(float v)
    {
        if (isBGMOn == false || this._bgm == null) return;
        this._bgm.DOFade(v, 2.0f);
    }

    public void StopBgm(bool isImmediately = false)
    {
        if (this._bgm == null) return;

        if (isImmediately)
        {
            // Either branch fades to 0 and then stops the source; only the fade time differs (0.1
            // s or 2 s).
            this._bgm.DOFade(0f, 0.1f).OnComplete(RealStopBgm);
            this._curBgmName = null;
        }
        else
        {
            this._bgm.DOFade(0f, 2.0f).OnComplete(RealStopBgm);
            this._curBgmName = null;
        }
    }

    /// <summary>
    /// Stops playback but keeps the source object, which DoPlayBGM reuses later.
    /// </summary>
    void RealStopBgm()
    {
        if (this._bgm != null)
        {
            this._bgm.Stop();
        }
    }

    public void DoPitchBgm(float v = 1)
    {
        if (this._bgm == null) return;
        this._bgm.DOPitch(v, 1.0f);
    }

    /// <summary>
    /// Called directly or after the fade-out in PlayBgm; it loads the clip named by _curBgmName and
    /// fades to _bgmVolumn over 0.5 s.
    /// </summary>
    void DoPlayBGM()
    {
        if (this._bgm == null)
        {
            Object obj = GameAssetManager.getInstance().LoadPrefab("Misc", "BgmGo");

            GameObject go = Instantiate(obj) as GameObject;
            this._bgm = go.GetComponent<AudioSource>();
            this._bgm.clip = GameAssetManager.getInstance().LoadPrefab("Sound", this._curBgmName) as AudioClip;
            // The new source starts silent so the fade below ramps it up from zero.
            this._bgm.volume = 0f;
            this._bgm.Play();
        }
        else
        {
            this._bgm.clip = GameAssetManager.getInstance().LoadPrefab("Sound", this._curBgmName) as AudioClip;
            // A reused source keeps its current volume, usually 0 after the previous fade-out, and
            // the fade below brings it back up.
            this._bgm.Play();
        }

        this._bgm.pitch = 1f;
        this._bgm.DOFade(this._bgmVolumn, 0.5f);
    }

    public void Play2DEffect(AudioOriginType originType)
    {
        // The enum value's name is used as the clip name.
        this.Play2DEffect(originType.ToString());
    }

    public AudioSource Play2DEffect(string effectName)
    {
        return this.PlayEffect(effectName, null, 1f);
    }

    public AudioSource Play2DEffect(string effectName, bool isLoop)
    {
        return PlayEffect(effectName, null, 1f, false, isLoop, 0f);
    }

    public AudioSource Play2DEffect(string effectName, bool isLoop, float delay)
    {
        return PlayEffect(effectName, null, 1f, false, isLoop, delay);
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    public AudioSource PlayEffect(string effectName, Transform parent, float volumn = 1f)
    {
        return PlayEffect(effectName, parent, volumn, false);
    }

    public AudioSource PlayEffect(AudioClip clip, Transform parent, float volumn = 1f)
    {
        return PlayEffect(clip, parent, volumn, false);
    }

    /// <summary>
    /// Looks the name up in the clip cache first and loads it from the "Sound" assets only when it
    /// is missing; null or empty names return null.
    /// </summary>
    public AudioSource PlayEffect(string effectName, Transform parent, float volumn, bool isRabbit, bool isLoop = false, float delay = 0)
    {
        if (!isSFXOn) return null;

        if (effectName == null || effectName.Length == 0) return null;

        AudioClip clip;
        if (this._clipDict.ContainsKey(effectName))
        {
            clip = this._clipDict[effectName];
        }
        else
        {
            clip = GameAssetManager.getInstance().LoadPrefab("Sound", effectName) as AudioClip;
        }

        return PlayEffect(clip, parent, volumn, isRabbit, isLoop, delay);
    }

    public AudioSource PlayEffect(AudioClip clip, Transform parent, float volumn, bool isRabbit, bool isLoop = false, float delay = 0)
    {
        if (!isSFXOn) return null;

        if (clip == null) return null;

        // A new isRabbit effect stops the previous one if it is still playing, so such effects
        // never overlap.
        if (isRabbit)
        {
            if (this._curRabbitSFX != null)
            {
                if (this._curRabbitSFX.isPlaying)
                {
                    this._curRabbitSFX.Stop();
                }
            }
        }

        // Expects InitSFXPool to have created the pool, since it is read here without a check.
        Transform t = PathologicalGames.PoolManager.Pools[DalsarexConstant.BP_SFX_POOL].Spawn("SFXGo");
        if (parent != null)
        {
            // With a parent, the source is moved onto it at zero local offset so the sound follows
            // that object; without one it stays where it spawned.
            t.parent = parent;
            t.localPosition = Vector3.zero;
        }

        AudioSource sa = t.GetComponent<AudioSource>();
        if (clip != null)
        {
            sa.clip = clip;
            sa.playOnAwake = false;
            sa.volume = volumn;
            if (delay == 0)
            {
                sa.Play();
            }
            else
            {
                sa.PlayDelayed(delay);
            }

            if (!isLoop)
            {
                sa.loop = false;
                // The object returns to the pool after clip length plus delay, e.g. a 1.2 s clip
                // with 0.5 s delay is despawned after 1.7 s.
                this.StartCoroutine(DespawnAudioSource(t, clip.length + delay));
            }
            else
            {
                // Looping sources are never despawned automatically; callers must pass them to
                // StopLoopEffect.
                sa.loop = true;
            }
        }

        sa.minDistance = 1f;

        if (isRabbit)
        {
            this._curRabbitSFX = sa;
        }

        return sa;
    }

    /// <summary>
    /// Clears the isRabbit reference before despawning, so a later isRabbit effect cannot stop this
    /// pooled source after it has been reused.
    /// </summary>
    IEnumerator DespawnAudioSource(Transform t, float delay)
    {
        yield return new WaitForSeconds(delay);

        if (this._curRabbitSFX != null)
        {
            if (this._curRabbitSFX.transform == t)
            {
                this._curRabbitSFX = null;
            }
        }

        RemoveSFX(t);
    }

    /// <summary>
    /// The required way to end a looping effect: it stops the source and returns it to the pool.
    /// </summary>
    public void StopLoopEffect(AudioSource audioSource)
    {
        if (audioSource == null) return;

        audioSource.Stop();
        RemoveSFX(audioSource.transform);
    }

    /// <summary>
    /// Only stops playback; the source stays spawned until its despawn coroutine runs, and a
    /// looping one stays spawned.
    /// </summary>
    public void StopEffect(AudioSource audioSource)
    {
        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }
    }

    /// <summary>
    /// Despawns, then puts the object back under the pool's transform at the origin, undoing any
    /// parent set by PlayEffect.
    /// </summary>
    void RemoveSFX(Transform t)
    {
        if (PathologicalGames.PoolManager.Pools.ContainsKey(DalsarexConstant.BP_SFX_POOL))
        {
            PathologicalGames.PoolManager.Pools[DalsarexConstant.BP_SFX_POOL].Despawn(t);
            t.parent = PathologicalGames.PoolManager.Pools[DalsarexConstant.BP_SFX_POOL].transform;
            t.position = Vector3.zero;
        }
    }

    /// <summary>
    /// Destroys only the preloaded music object; the live track is left alone.
    /// </summary>
    public void ClearRaceAudio()
    {
        if (this._bgmPreload == null) return;

        GameObject.Destroy(_bgmPreload.gameObject);
    }
}
