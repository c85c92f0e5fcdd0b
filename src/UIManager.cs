/*
 * Drives the game's menus, audio settings and a coin icon animation from UI events. Panels are
 * tracked as a stack in popedUI: changeUI swaps the top entry, pushUI stacks one on top, and popUI
 * and popLastUI hide and remove the top entry. Audio levels are written to exposed parameters of
 * one mixer, and the last values are kept so that unmuting can restore them. A coin pulse is
 * started by popCointUI and run step by step in FixedUpdate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using System;

public class UIManager : MonoBehaviour {

    public enum MenuStat
    {
        main,dynamit,pause,fail
    }

    public AudioMixerGroup sfxGroup, musicGroup;
    public AudioMixer sfxMixer;
    public MenuStat menuStat;
    public GameObject mainUI, gameUI, dynamitUI, pauseUI,exitUI,gameOverUI, reviveUI, tutorialUI;
    public Slider sfxUI;
    public GameObject popupUI;
    public Slider musicUI;
    public Image fateImg;
    public Sprite[] fateSprites;
    public RectTransform coinT;
    public Text popupText;

    private float lastSfxVolume, lastMusicVolume;

    private float sfxVolume = 1, musicVolume = 1;

    /// <summary>
    /// Stack of shown panels; the last entry is the topmost.
    /// </summary>
    public List<GameObject> popedUI = new List<GameObject>();

    private float popValue = 1;

    private int popDir = 1;

    void Start()
    {
    }
    public void showPopup(string _str)
    {
        // The popup is stacked over whatever panel is shown, so popping it reveals that panel
        // unchanged.
        pushUI(popupUI);
        popupText.text = _str;
    }
    public void activateUI(GameObject _ui)
    {
        _ui.SetActive(true);
    }

    public void deactivateUI(GameObject _ui)
    {
        _ui.SetActive(false);
    }

    public void changeUIStat(string _stat)
    {
        
        // Enum.Parse is case-sensitive and throws for any name outside MenuStat.
        MenuStat newStat = parseEnum(_stat);
        
        if(newStat == MenuStat.main)
        {
            changeUI(mainUI);
            
        }
        else if (newStat == MenuStat.fail)
        {
            changeUI(gameOverUI);
        }
        else if (newStat == MenuStat.dynamit)
        {
            changeUI( dynamitUI);
        }
        else if (newStat == MenuStat.pause)
        {
            changeUI(pauseUI);
        }
    }


    public void muteAudioes()
    {
        // Current levels are saved before muting so unmuteAudioes can put them back.
        sfxMixer.GetFloat("sfxVolume", out lastSfxVolume);
        sfxMixer.GetFloat("musicVolume", out lastMusicVolume);
        
        sfxMixer.SetFloat("sfxVolume", -80);
        sfxMixer.SetFloat("musicVolume", -80);
    }

    public void unmuteAudioes()
    {
        sfxMixer.SetFloat("sfxVolume", lastSfxVolume);
        sfxMixer.SetFloat("musicVolume", lastMusicVolume);
    }

    
    public void LoadScene(string _scene)
    {
        SceneManager.LoadScene(_scene);
    }


    public void changeUI(GameObject _ui)
    {
        // On an empty stack the panel is just pushed; otherwise it replaces the top entry rather
        // than stacking.
        if(popedUI.Count > 0)
        {
            popedUI[popedUI.Count - 1].SetActive(false);
            popedUI.RemoveAt(popedUI.Count - 1);

        }
        
        _ui.SetActive(true);
        popedUI.Add(_ui);
    }

    public void pushUI(GameObject _ui)
    {
        if(_ui != null)
        {

            _ui.SetActive(true);
            popedUI.Add(_ui);
        }
    }

    public void popUI(GameObject _ui)
    {
        if (_ui != null)
        {
            // The given panel is hidden, and then the top entry is hidden and removed whether or
            // not it is that panel.
            _ui.SetActive(false);

            if (popedUI.Count > 0)
            {
                popedUI[popedUI.Count - 1].SetActive(false);

                popedUI.RemoveAt(popedUI.Count - 1);
            }
        }
    }

    public void popLastUI()
    {
        if (popedUI.Count > 0)
        {
            popedUI[popedUI.Count - 1].SetActive(false);

            popedUI.RemoveAt(popedUI.Count - 1);
        }
    }
    

    public void setSfxVolume(Slider _slider)
    {
        // Storing into lastSfxVolume as well means a later unmute restores this slider value.
        lastSfxVolume = sfxVolume = _slider.value;
        // The slider value goes to the mixer unchanged, so the slider range is taken as decibels.
        sfxMixer.SetFloat("sfxVolume", _slider.value);
    }

    public void setMusicVolume(Slider _slider)
    {
        lastMusicVolume = musicVolume = _slider.value;
        sfxMixer.SetFloat("musicVolume", _slider.value);

    }

    public void popCointUI()
    {
        popValue = 1.1f;
        popDir = 1;
        coinT.localScale = Vector3.one * 1;

        // After half a second the direction flips, whether or not the scale has reached 2.
        Invoke("shrinkCoinT", 0.5f);
    }

    void shrinkCoinT()
    {
        popDir = -1;
    }

    private void FixedUpdate()
    {
        // popValue equal to 1 marks the animation as idle.
        if(popValue != 1)
        {
            // With a factor of 1.1, scale 1 grows to about 1.95 after seven steps and about 2.14
            // after eight. At that point x passes 2 and the direction flips.
            coinT.localScale *= popValue * popDir;

            if (coinT.localScale.x >= 2)
            {
                popDir = -1;
            }

            // Once popDir is -1 the factor is negative, so the next step takes x below 1 and this
            // branch resets the scale to one.
            if (coinT.localScale.x <= 1)
            {
                popValue = 1;
                coinT.localScale = Vector3.one * 1;
            }
        }
    }

    public void resetGame()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void playAgain()
    {
        // The static level index is cleared before the reload, so play restarts from level 0.
        LevelManager.levelIndex = 0;
        resetGame();
    }

    public void exitApp()
    {
        Application.Quit();
    }


    MenuStat parseEnum(string _stat)
    {
        return (MenuStat)Enum.Parse(typeof(MenuStat), _stat);
    }

    public void playShakeAnim(Animator _anim)
    {
        _anim.SetBool("shake", true);
    }

}
