global using LevelType = GameplayController.LevelType;

using System;
using System.Collections.Generic;
using MadLevelManager;
using UnityEngine;

/// <summary>
/// The level's referee: what kind of level it is, whether it is played, paused or finished, the
/// mission it plays and what the player has gathered in it.
/// </summary>
public class GameplayController : MonoBehaviour
{
    public enum LevelType
    {
        GAMEPLAY,
        Boss,
        NOT_GAMEPLAY
    }

    public enum GameState
    {
        Play,
        Pause,
        Finish
    }

    public static GameplayController Instance { get; private set; }

    public LevelType levelType;
    public GameState gameState;
    public IMission curMission;

    public int coins;
    public int getIntels;
    public int getMelritecAmount;
    public int revivecount;

    private float playTime;

    /// <summary>
    /// Whole seconds played, pauses left out.
    /// </summary>
    public int totalGamePlay
    {
        get { return (int)playTime; }
    }

    public string totalTime
    {
        get { return TimeSpan.FromSeconds(totalGamePlay).ToString(@"mm\:ss"); }
    }

    /// <summary>
    /// The mission's three stars, by the level boolean they are saved under.
    /// </summary>
    public Dictionary<string, bool> getStars
    {
        get
        {
            return new Dictionary<string, bool>
            {
                { PlayerData.completeKey, gameState == GameState.Finish },
                { PlayerData.intelKey, getIntels >= curMission.targetIntels },
                { PlayerData.timeLimitKey, totalGamePlay <= curMission.targetTime }
            };
        }
    }

    public int getStarsCount
    {
        get
        {
            int count = 0;
            foreach (var star in getStars)
            {
                if (star.Value) count++;
            }
            return count;
        }
    }

    private void Awake()
    {
        Instance = this;
        curMission = LevelMissionController.GetMissionData(MadLevel.currentLevelName);
    }

    private void OnEnable()
    {
        BasePickable.coinE += OnCoin;
        BasePickable.collectibleE += OnCollectible;
        BasePickable.melriTecE += OnMelriTec;
        GameplayEventsManager.OnReviveE += OnRevive;
        GameplayEventsManager.OnPauseE += OnPause;
        GameplayEventsManager.OnFinishE += OnFinish;
    }

    private void OnDisable()
    {
        BasePickable.coinE -= OnCoin;
        BasePickable.collectibleE -= OnCollectible;
        BasePickable.melriTecE -= OnMelriTec;
        GameplayEventsManager.OnReviveE -= OnRevive;
        GameplayEventsManager.OnPauseE -= OnPause;
        GameplayEventsManager.OnFinishE -= OnFinish;
    }

    private void Update()
    {
        if (gameState == GameState.Play)
        {
            playTime += Time.deltaTime;
        }
    }

    public void PauseGame()
    {
        GameplayEventsManager.OnPause();
    }

    /// <summary>
    /// OnPause has no direction: each one switches between playing and paused.
    /// </summary>
    private void OnPause()
    {
        if (gameState == GameState.Finish)
        {
            return;
        }
        gameState = gameState == GameState.Play ? GameState.Pause : GameState.Play;
        Time.timeScale = gameState == GameState.Pause ? 0 : 1;
    }

    private void OnFinish()
    {
        gameState = GameState.Finish;
    }

    private void OnCoin(int value)
    {
        coins += value;
    }

    /// <summary>
    /// The HUD lights one intel icon per intel found.
    /// </summary>
    private void OnCollectible()
    {
        getIntels++;
        UIContext.Store("intel", getIntels);
    }

    private void OnMelriTec()
    {
        getMelritecAmount++;
    }

    private void OnRevive()
    {
        revivecount++;
    }
}
