/*
 * ChaseEvent is a static relay between the chase scene's scripts and its controller. While
 * enabled, ChaseGameController registers its state getter and game-over handler. Other scripts
 * call CurrentState, which returns None when no controller is registered, and GameOver, which does
 * nothing without a handler. The controller holds the game state, pauses by setting Time.timeScale
 * to 0 and showing the pause panel, and loads scenes by build index for replay and the main menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChaseEvent
{
    public delegate ChaseGameState CurState();
    public static event CurState currentState;
    public static ChaseGameState CurrentState()
    {
        if (currentState != null)
        {
            // With more than one subscriber, a multicast delegate returns the value of the last
            // one added.
            return currentState();
        }
        return ChaseGameState.None;
    }
    public delegate void SingleEvent();
    public static event SingleEvent onGameOverE;
    public static void GameOver()
    {
        if (onGameOverE != null)
        {
            onGameOverE();
        }
    }
}
public class ChaseGameController : MonoBehaviour
{
    [SerializeField]
    ChaseGameState gameState;
    [SerializeField]
    GameObject menu, pause, gameover;

    private void OnEnable()
    {
        ChaseEvent.currentState += curState;
        ChaseEvent.onGameOverE += GameOver;
    }
    private void OnDisable()
    {
        ChaseEvent.currentState -= curState;
        ChaseEvent.onGameOverE -= GameOver;
    }
    public ChaseGameState curState()
    {
        return gameState;
    }

    public void TogglePause()
    {
        // Only Play and Pause toggle; in any other state the call changes nothing.
        switch (gameState)
        {
            case ChaseGameState.Play:
                gameState = ChaseGameState.Pause;
                Time.timeScale = 0f;
                pause.SetActive(true);
                break;
            case ChaseGameState.Pause:
                gameState = ChaseGameState.Play;
                pause.SetActive(false);
                Time.timeScale = 1f;
                break;
        }
    }

    void GameOver()
    {
        // Repeated game-over events after the first are ignored.
        if (gameState != ChaseGameState.GameOver)
        {
            gameState = ChaseGameState.GameOver;
            gameover.SetActive(true);
        }
    }

    public void Replay()
    {
        // Time.timeScale persists across scene loads, so it is restored in case the game was left
        // paused.
        Time.timeScale = 1f;
        SceneManager.LoadScene(1);
    }

    public void Play()
    {
        gameState = ChaseGameState.Play;
        menu.SetActive(false);
    }

    public void GoToMain()
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene(0);
    }
}
