/*
 * Plays sound effects and background music that are looked up by short keys such as "se00" or
 * "bgm03" in a table built by the constructor, with each clip's resource path mapped to a display
 * name. Sound effects share one AudioSource on a "SoundPlayer" object created by the constructor.
 * Music runs through up to two BGMPlayer instances at a time: the current track and the previous
 * one still fading out. A volume stored by SetVolume is handed to each BGMPlayer created later.
 * Update must be called every frame so both players can advance.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class SoundPlayer
{
    /// <summary>
    /// Pairs a Resources path with a display name; clip stays null until PlaySE first loads it, and
    /// is then cached here.
    /// </summary>
    private class AudioClipInfo
    {
        public string resourceName;
        public string name;
        public AudioClip clip;

        public AudioClipInfo(string resourceName, string name)
        {
            this.resourceName = resourceName;
            this.name = name;
        }
    }

    /// <summary>
    /// When a new track starts, curBGMPlayer moves into fadeOutBGMPlayer, so a fading track and a
    /// new track can overlap.
    /// </summary>
    private BGMPlayer curBGMPlayer;
    private BGMPlayer fadeOutBGMPlayer;

    private GameObject soundPlayerObj;
    private AudioSource audioSource;
    /// <summary>
    /// Kept so BGMPlayers created after SetVolume start at the same volume.
    /// </summary>
    private float m_volume = 1f;

    /// <summary>
    /// Keys are looked up with ContainsKey, so unknown keys are ignored rather than throwing.
    /// </summary>
    private Dictionary<string, AudioClipInfo> audioClips = new Dictionary<string, AudioClipInfo>();


    public SoundPlayer()
    {
        // Keys must be unique; Dictionary.Add throws on a duplicate key.
        audioClips.Add("se00", new AudioClipInfo("SE/decision3", "ボタンクリック"));
        audioClips.Add("se01", new AudioClipInfo("SE/C_Hit", "正解"));
        audioClips.Add("se02", new AudioClipInfo("SE/C_Wave2", "ミス"));
        audioClips.Add("se03", new AudioClipInfo("SE/cheer", "拍手"));
        audioClips.Add("se04", new AudioClipInfo("SE/onepoint09", "アチーブメント"));
        audioClips.Add("se05", new AudioClipInfo("SE/reflection", "チェック！"));
        audioClips.Add("se06", new AudioClipInfo("SE/cat-meowing-2", "にゃん♪"));
        audioClips.Add("se07", new AudioClipInfo("SE/catnouse", "フー！"));
        audioClips.Add("se08", new AudioClipInfo("SE/cat1a", "スタートにゃ"));
        audioClips.Add("se09", new AudioClipInfo("SE/cat11", "クリティカルにゃ♪"));
        audioClips.Add("se10", new AudioClipInfo("SE/atmstart", "クリアにゃ♪"));
        audioClips.Add("se11", new AudioClipInfo("SE/kettei46", "ハートぷるん♪"));
        audioClips.Add("se12", new AudioClipInfo("SE/break", "破壊"));

        audioClips.Add("bgm00", new AudioClipInfo("Bgm/pastel", "通常"));
        audioClips.Add("bgm01", new AudioClipInfo("Bgm/fuusui", "練習"));

        audioClips.Add("bgm02", new AudioClipInfo("Bgm/tyaya", "通常2"));
        audioClips.Add("bgm03", new AudioClipInfo("Bgm/kabuki", "練習2"));

        audioClips.Add("bgm04", new AudioClipInfo("Bgm/town14", "通常3"));
        audioClips.Add("bgm05", new AudioClipInfo("Bgm/battle36", "練習3"));

        audioClips.Add("bgm06", new AudioClipInfo("Bgm/ethnic21", "通常4"));
        audioClips.Add("bgm07", new AudioClipInfo("Bgm/ethnic31", "練習4"));

        // The field is always null at this point, so the object and AudioSource are always created
        // here.
        if (soundPlayerObj == null)
        {
            soundPlayerObj = new GameObject("SoundPlayer");
            audioSource = soundPlayerObj.AddComponent<AudioSource>();
            // Requires either Global.touch or a scene object named "Touch" to exist, because its
            // transform becomes the parent.
            GameObject touch = Global.touch;
            if (touch == null)
            {
                touch = GameObject.Find("Touch");
            }
            soundPlayerObj.transform.SetParent(touch.transform, false);
        }
    }

    /// <summary>
    /// Updates the shared SE source and both live music players, and stores the value for players
    /// created later.
    /// </summary>
    public void SetVolume(float volume)
    {
        this.m_volume = volume;
        if (audioSource != null)
        {
            audioSource.volume = volume;
        }
        if (curBGMPlayer != null)
        {
            curBGMPlayer.SetVolume(volume);
        }
        if (fadeOutBGMPlayer != null)
        {
            fadeOutBGMPlayer.SetVolume(volume);
        }
    }

    /// <summary>
    /// Returns true only when a clip was played. With bPlay false, it only loads the clip and
    /// returns false, which allows preloading.
    /// </summary>
    public bool PlaySE(string strSE, bool bPlay)
    {
        if (!audioClips.ContainsKey(strSE))
        {
            return false;
        }

        AudioClipInfo sec = audioClips[strSE];

        // Loads on the first request; later calls reuse the cached clip.
        if (sec.clip == null)
        {
            sec.clip = (AudioClip)Resources.Load(sec.resourceName);
        }

        if (!bPlay)
        {
            return false;
        }

        audioSource.PlayOneShot(sec.clip);

        return true;
    }

    public bool PlaySE(string strSE)
    {
        return PlaySE(strSE, true);
    }

    /// <summary>
    /// Does the same track switch as PlayBGM with a name, but does not start playback of the new
    /// track.
    /// </summary>
    public void LoadBGM(string bgmName, float fadeTime)
    {
        // Destroys any older fading track first, so no more than two players exist at once.
        if (this.fadeOutBGMPlayer != null)
        {
            this.fadeOutBGMPlayer.destory();
        }

        if (this.curBGMPlayer != null)
        {
            this.curBGMPlayer.stopBGM(fadeTime);
            this.fadeOutBGMPlayer = curBGMPlayer;
        }

        // An unknown key still replaces the current player with an empty BGMPlayer, so the old
        // track keeps fading out.
        if (!audioClips.ContainsKey(bgmName))
        {
            curBGMPlayer = new BGMPlayer();
            return;
        }

        this.curBGMPlayer = new BGMPlayer(audioClips[bgmName].resourceName);
        this.curBGMPlayer.SetVolume(m_volume);
    }

    /// <summary>
    /// Example: PlayBGM("bgm00",1) creates player A and plays it; PlayBGM("bgm01",1) then stops A
    /// with a 1 s fade, moves A to fadeOutBGMPlayer, and plays "Bgm/fuusui". A third call destroys
    /// A.
    /// </summary>
    public void PlayBGM(string bgmName, float fadeTime)
    {
        //空以外が来たらBGMの切り替え
        //BGMを読み込む
        if (bgmName.Length > 0)
        {
            if (this.fadeOutBGMPlayer != null)
            {
                this.fadeOutBGMPlayer.destory();
            }

            if (this.curBGMPlayer != null)
            {
                this.curBGMPlayer.stopBGM(fadeTime);
                this.fadeOutBGMPlayer = curBGMPlayer;
            }

            if (!audioClips.ContainsKey(bgmName))
            {
                curBGMPlayer = new BGMPlayer();
                return;
            }

            this.curBGMPlayer = new BGMPlayer(audioClips[bgmName].resourceName);
            this.curBGMPlayer.SetVolume(m_volume);
            this.curBGMPlayer.playBGM(fadeTime);

            return;
        }

        //空が来た場合は再生
        if (this.curBGMPlayer != null)
        {
            // With an empty name, this resumes the current player, for example one prepared by
            // LoadBGM.
            this.curBGMPlayer.playBGM(fadeTime);
        }
    }

    /// <summary>
    /// Resumes both players, including one that is still fading out.
    /// </summary>
    public void PlayBGM()
    {
        if (curBGMPlayer != null)
        {
            curBGMPlayer.playBGM();
        }

        if (fadeOutBGMPlayer != null)
        {
            fadeOutBGMPlayer.playBGM();
        }
    }

    public void PauseBGM()
    {
        if (curBGMPlayer != null)
        {
            curBGMPlayer.pauseBGM();
        }

        if (fadeOutBGMPlayer != null)
        {
            fadeOutBGMPlayer.pauseBGM();
        }
    }

    public void StopBGM(float fadeTime)
    {
        if (curBGMPlayer != null)
        {
            curBGMPlayer.stopBGM(fadeTime);
        }

        if (fadeOutBGMPlayer != null)
        {
            fadeOutBGMPlayer.stopBGM(fadeTime);
        }
    }


    /// <summary>
    /// Affects only the music players; the SE volume and m_volume are left unchanged.
    /// </summary>
    public void ChangeVolume(float change, float fadeTime)
    {
        if (curBGMPlayer != null)
        {
            curBGMPlayer.changeVolume(change, fadeTime);
        }

        if (fadeOutBGMPlayer != null)
        {
            fadeOutBGMPlayer.changeVolume(change, fadeTime);
        }
    }


    //Updateの中に入れる必要ある
    public void Update()
    {
        // Forwards the frame tick to both players.
        if (curBGMPlayer != null)
        {
            curBGMPlayer.update();
        }

        if (fadeOutBGMPlayer != null)
        {
            fadeOutBGMPlayer.update();
        }
    }

}
